/*
 * Returns a stored file resource by its key with its bytes and name, using
 * application/octet-stream when no content type is stored; an unknown id raises
 * NotFoundEntityException.
 */
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class FileService : IFileService
    {
        private readonly AppDbContext _context;

        public FileService(AppDbContext context)
        {
            _context = context;
        }

        public async Task<FileResourceDto> GetFileResource(int id)
        {
            // FindAsync looks up by primary key and can return an entity the context already
            // tracks without querying.
            var file = await _context.FileResources.FindAsync(id) ?? throw new NotFoundEntityException("File not found");
            return new FileResourceDto { File = file.Data, ContentType = file.ContentType ?? "application/octet-stream", Name = file.Name };
        }
    }
}
