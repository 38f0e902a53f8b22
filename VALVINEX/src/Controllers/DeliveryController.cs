/*
 * Exposes delivery files and delivery records over HTTP under api/Delivery. Each action passes its
 * request straight to the injected delivery service and turns the result into a file download, an
 * empty success response or the delivery object serialized by the framework. The controller keeps
 * no state beyond the service reference, so requests do not depend on one another.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// Контроллер взаимодействия с сервисом <see cref="IDeliveryService"/> работающий
    /// с помощью REST API
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(Roles = "Administrator,Engineer,Customer")]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class DeliveryController
        : ControllerBase
    {
        /// <summary>
        /// Set once by the constructor from dependency injection and shared by all three actions.
        /// </summary>
        private readonly IDeliveryService _deliveryService;

        /// <summary>
        /// Инициализирует контроллер
        /// </summary>
        /// <param name="deliveryService">Сервис поставки пакетов</param>
        public DeliveryController(IDeliveryService deliveryService)
        {
            _deliveryService = deliveryService;
        }

        /// <summary>
        /// Загружает файл, относящийся к поставке
        /// </summary>
        /// <param name="deliveryId">Идентификатор поставки</param>
        /// <param name="relativePath">Относительный путь к файлу</param>
        /// <returns>Файл пакета</returns>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{deliveryId}/file")]
        public async Task<IActionResult> DownloadDeliveryFile(int deliveryId,
            string relativePath)
        {
            // deliveryId comes from the route segment. relativePath is not in the route template,
            // so it is bound from the query string, e.g. GET
            // api/Delivery/7/file?relativePath=docs/a.txt.
            var packageFile = await _deliveryService.DownloadDeliveryFileAsync(deliveryId, relativePath);

            // Passing a file name makes the response a download under that name. The content type
            // is taken from the service result, not inferred here.
            return File(packageFile.Data, packageFile.ContentType, packageFile.FileName);
        }

        /// <summary>
        /// Удаяет файл из репозитория поставки
        /// </summary>
        /// <param name="deliveryId">Идентификатор поставки</param>
        /// <param name="relativePath">Относительный путь к файлу</param>
        [HttpDelete]
        [Authorize(Roles = "Administrator,Engineer")]
        [Route("{deliveryId}/file")]
        public async Task DeleteFile(
            int deliveryId,
            string relativePath)
        {
            // The method-level role list is checked together with the class-level one. A Customer
            // passes the class check but is refused here, so only Administrator or Engineer reach
            // this call.
            await _deliveryService.DeleteFileAsync(deliveryId, relativePath);
        }

        /// <summary>
        ///  Загрузка передачи заказа
        /// </summary>
        /// <param name="deliveryId">Идентификатор передачи заказа</param>
        /// <returns></returns>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{deliveryId}")]
        public async Task<PackageDeliveryDto> GetDelivery(int deliveryId)
        {
            // The DTO is returned as the service produced it, and the framework serializes it into
            // the response body.
            return await _deliveryService.GetDeliveryAsync(deliveryId);
        }
    }
}
