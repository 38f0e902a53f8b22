/*
 * Serves the files of one package delivery out of its project repository's storage. Every public
 * method first loads the delivery through FindAsync, which treats a delivery of a removed package
 * as missing. It then opens the storage of the delivery's repository through OpenAsync and
 * disposes it when the method returns. Files are addressed relative to the delivery's Path, and
 * reads and deletes accept only a relative path that appears in the storage's listing of that
 * Path.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.StaticFiles;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Services.Utils;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class DeliveryService : IDeliveryService
    {
        private readonly AppDbContext _context;

        public DeliveryService(AppDbContext context)
        {
            _context = context;
        }

        public async Task<PackageDeliveryDto> GetDeliveryAsync(int deliveryId)
        {
            var delivery = await FindAsync(deliveryId);
            using var storage = await OpenAsync(delivery);
            return new PackageDeliveryDto
            {
                Id = delivery.Id, PackageId = delivery.PackageId, Number = delivery.Number, Comment = delivery.Comment,
                Created = delivery.Created, Modified = delivery.Modified, Files = storage.ListFiles(delivery.Path)
            };
        }

        public async Task<FileDataDto> DownloadDeliveryFileAsync(int deliveryId, string relativePath)
        {
            var delivery = await FindAsync(deliveryId);
            using var storage = await OpenAsync(delivery);
            // The path must match an entry of the listing exactly, so a path that isn't listed for
            // this delivery is refused before it is joined onto delivery.Path.
            if (!storage.ListFiles(delivery.Path).Contains(relativePath))
                throw new NotFoundEntityException("File is not found");
            var fileName = System.IO.Path.GetFileName(relativePath);
            // The type comes from the file name's extension, e.g. report.pdf gives
            // application/pdf; an extension the provider doesn't know falls back to a generic
            // binary type.
            if (!new FileExtensionContentTypeProvider().TryGetContentType(fileName, out var contentType))
                contentType = "application/octet-stream";
            return new FileDataDto { Data = storage.ReadFile($"{delivery.Path}/{relativePath}"), ContentType = contentType, FileName = fileName };
        }

        public async Task DeleteFileAsync(int deliveryId, string relativePath)
        {
            var delivery = await FindAsync(deliveryId);
            using var storage = await OpenAsync(delivery);
            // Same listing check as in DownloadDeliveryFileAsync, so only a file listed for this
            // delivery is deleted.
            if (!storage.ListFiles(delivery.Path).Contains(relativePath))
                throw new NotFoundEntityException("File is not found");
            storage.DeleteFile($"{delivery.Path}/{relativePath}");
        }

        private async Task<PackageDelivery> FindAsync(int id)
        {
            return await _context.PackageDeliveries.FirstOrDefaultAsync(d => d.Id == id && !d.Package.IsRemoved)
                ?? throw new NotFoundEntityException("Delivery is not found");
        }

        private async Task<IRepositoryStorage> OpenAsync(PackageDelivery delivery)
        {
            return RepositoryStorage.Open(await _context.Set<ProjectRepository>().FindAsync(delivery.RepositoryId)
                ?? throw new NotFoundEntityException("Repository is not found"));
        }
    }
}
