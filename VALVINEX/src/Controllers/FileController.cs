/*
 * Serves a stored file by its numeric identifier. The action fetches the resource from the file
 * service and returns its bytes as a download, using the stored content type and name.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using VALVINEX.Utils;
using System.Threading.Tasks;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// Контроллер взаимодействия с сервисом <see cref="IFileService"/> работающий
    /// с помощью REST API
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class FileController
        : ControllerBase
    {
        private readonly IFileService FileService;
        private readonly IConfiguration Configuration;
        /// <summary>
        /// Инициализирует контроллер
        /// </summary>
        /// <param name="fileService">Сервис файлов</param>
        public FileController(IFileService fileService, IConfiguration configuration)
        {
            FileService = fileService;
            Configuration = configuration;
        }

        /// <summary>
        /// Получает файл по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор файла</param>
        [HttpGet]
        [Route("{id}")]
        public async Task<FileContentResult> GetFile(int id)
        {
            // The id comes from the route, e.g. GET api/File/12.
            var file = await FileService.GetFileResource(id);

            // This overload produces a FileContentResult, so the resource's File member holds the
            // whole content in memory as a byte array. The name becomes the download file name.
            return File(file.File, file.ContentType, file.Name);
        }
    }
}
