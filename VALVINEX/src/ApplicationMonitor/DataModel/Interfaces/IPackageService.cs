/*
 * Manages packages: listing and reading, creating them from general data and object data, updating
 * them, deleting them, handling their deliveries and folder flags, and linking them to orders. The
 * last few calls return the distinct values used in package filter lists, such as supported OS,
 * architectures and reboot values.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNet.OData.Query;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage.Entities;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IPackageService
    {
        /// <summary>
        /// Uses OData query options for paging and sorting, with optional client and project
        /// filters that default to null.
        /// </summary>
        Task<PackageListResult> GetAll(ODataQueryOptions<PackageShortData> options, string uid, int? clientId = null, int? projectId = null);
        /// <summary>
        /// GetPackage, GetPackageData and GetPackageInfo all take a package id and user id, but
        /// return different shapes: a PackageDto or PackageData.
        /// </summary>
        Task<PackageDto> GetPackage(int id, int userId);
        Task<PackageData> GetPackageData(int id, int userId);
        /// <summary>
        /// A package can be created on its own or, when orderId is given, in connection with that
        /// order.
        /// </summary>
        Task<PackageDto> CreatePackage(PackageGeneralData generalData, ObjectData packageData, int? orderId, int userId);
        Task<Repository> PackageRepository(int id);
        /// <summary>
        /// The last delivery comes back as a folder structure, while creating and updating
        /// deliveries use the short and update DTOs.
        /// </summary>
        Task<PackageDeliveryFoldersStructureDto> GetLastDelivery(int id);
        Task<PackageDeliveryShortDto> CreateDelivery(int id, PackageDeliveryShortDto deliveryDto);
        Task<PackageDeliveryUpdateDto> UpdateDelivery(int id, int deliveryId, PackageDeliveryUpdateDto deliveryDto);
        Task<PackageDto> UpdatePackage(int id, PackageGeneralData generalData, PackageObject packageData, int userId);
        Task UpdatePackageFoldersFlags(int id, PackageFolderAttributeDto[] flags);
        /// <summary>
        /// The operational and delivery flags go along with the removal; SetPackageAsRemoving and
        /// GetRemovingStatus mark and read the state of a removal.
        /// </summary>
        Task<bool> RemovePackage(int id, int userId, bool operational, bool delivery);
        Task SetPackageAsRemoving(int id, int userId);
        /// <summary>
        /// Both template lookups may yield null, so callers must handle a missing template id.
        /// </summary>
        Task<int?> GetProjectPackageTemplateId(int id);
        Task<int?> GetPackageTemplateId(int id);
        Task<IEnumerable<OrderRelationItem>> GetLinks(int id);
        /// <summary>
        /// Builds PackageData from an existing order's data for the given user value.
        /// </summary>
        Task<PackageData> CopyOrderDataToPackage(int orderId, UserValue userValue);
        Task<List<PackageShortData>> SearchPackageForOrderLink(int orderId, string term, bool allowEmptyTerm);
        Task<PackageData> GetPackageInfo(int id, int userId);
        Task<OrderJobStatus> GetRemovingStatus(int id);
        Task<List<string>> GetPackagingTechnologiesAsync(int? projectId, int? organizationId, string uid);
        Task<List<string>> GetSupportedOsAsync(int? projectId, int? organizationId, string uid);
        Task<List<string>> GetArchitecturesAsync(int? projectId, int? organizationId, string uid);
        Task<List<string>> GetRebootValues(int? projectId, int? organizationId, string uid);
        Task<List<string>> GetUserAttributeValuesAsync(int? projectId, int? organizationId, string uid, string attributeName);
    }
}
