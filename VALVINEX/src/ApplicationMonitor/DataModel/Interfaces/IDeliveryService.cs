/*
 * Declares the asynchronous contract for reading one package delivery and for downloading or
 * deleting a single file in it, where a file is addressed by the delivery id plus its relative
 * path.
 */
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IDeliveryService
    {
        Task<FileDataDto> DownloadDeliveryFileAsync(int deliveryId, string relativePath);
        Task DeleteFileAsync(int deliveryId, string relativePath);
        Task<PackageDeliveryDto> GetDeliveryAsync(int deliveryId);
    }
}
