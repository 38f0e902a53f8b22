/*
 * Covers the whole order lifecycle: reading, creating, updating, status changes and removal, plus
 * links between orders, file artifacts, messages, searches and the distinct values used to fill
 * filter lists. Calls identify the actor either by string uid or by int userId depending on the
 * method, so callers may need both forms at hand.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.OData.Query;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Common;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface IOrderService
    {
        Task<int> GetOrderTemplateId(int orderId);
        /// <summary>
        /// The removed flag chooses whether the read targets an order already marked as removed.
        /// </summary>
        Task<OrderData> GetOrder(int id, bool removed, int userId);
        Task<OrderListItem> GetOrderItem(int id, string uid);
        /// <summary>
        /// The files flag travels with the removal request, and the bool result reports the
        /// outcome; GetRemovingStatus reads the progress of a removal afterwards as an
        /// OrderJobStatus.
        /// </summary>
        Task<bool> RemoveOrder(int id, int userId, bool files);
        Task<OrderJobStatus> GetRemovingStatus(int id);
        Task<OrderInfo> GetOrderInfo(int id, string uid);
        /// <summary>
        /// The new order gets an integer type and initial ObjectData, and it may have a parent
        /// order when parent is not null.
        /// </summary>
        Task<TabOrder> CreateOrder(int type, string uid, ObjectData orderData, int? parent);
        Task<ObjectData> UpdateOrder(int id, OrderObject order, int userId);
        /// <summary>
        /// OData query options drive paging and sorting, while the optional uid, removed, company
        /// and project arguments default to null.
        /// </summary>
        Task<OrderListResult> GetOrders(ODataQueryOptions<OrderListItem> options, string uid = null, bool? removed = null, int? companyId = null, int? projectId = null);
        Task<OrderInfo> ChangeStatus(int id, int status, string uid);
        Task<IEnumerable<OrderRelationItem>> GetOrderLinks(int id);
        /// <summary>
        /// A link has a from order, a to order and an OrderLinkType; updating a link restates all
        /// three.
        /// </summary>
        Task<OrderRelationItem> CreateLink(int from, int to, OrderLinkType type, int userId);
        Task<OrderRelationItem> UpdateLink(int linkId, int from, int to, OrderLinkType type, int userId);
        Task RemoveLink(int linkId, int userId);
        Task<IEnumerable<OrderListItem>> SearchOrderForLink(int orderId, OrderLinkType type, string term, string uid);
        /// <summary>
        /// Returns an IQueryable inside a task, so the caller can still compose a query over the
        /// artifacts.
        /// </summary>
        Task<IQueryable<ArtifactListItem>> GetOrderArtifacts(int orderId, string uid);
        /// <summary>
        /// The artifact's file content arrives as FileStreamData, and the upload can be cancelled
        /// through the token.
        /// </summary>
        Task<ArtifactDto> CreateArtifact(int orderId, ArtifactDto dto, FileStreamData fileData, int userId, CancellationToken cancellationToken);
        /// <summary>
        /// The restricted flag is passed along with the update, and the same flag appears on
        /// message update and removal.
        /// </summary>
        Task<ArtifactDto> UpdateArtifact(int artifactId, ArtifactDto dto, int userId, bool restricted);
        Task DeleteArtifact(int artifactId, int userId);
        Task<FileDataDto> DownloadArtifact(int artifactId);
        /// <summary>
        /// Returns the ids of every artifact on the order that matches the name, so the array may
        /// hold zero or more ids.
        /// </summary>
        Task<int[]> FindArtifactsByName(int orderId, string name);
        /// <summary>
        /// With the message type left null, the call is not narrowed to one MessageType.
        /// </summary>
        Task<IEnumerable<MessageDto>> GetMessages(int orderId, MessageType? type = null);
        Task<MessageDto> CreateMessage(MessageDto message, int userId);
        Task<MessageDto> UpdateMessage(MessageDto message, int userId, bool restricted);
        Task RemoveMessage(int messageId, int userId, bool restricted);
        /// <summary>
        /// allowEmptyTerm decides whether an empty search term is accepted for the given order
        /// type.
        /// </summary>
        Task<List<OrderListItem>> SearchOrder(int orderTypeId, string term, bool allowEmptyTerm);
        Task<OrderListResult> SearchOrderByProject(ODataQueryOptions<OrderListItem> options, int projectId, string term, string uid, int? orderTypeId);
        Task<int> GetOrderTypeId(int orderId);
        /// <summary>
        /// Last numbers are looked up per project for both orders and packages.
        /// </summary>
        Task<int> GetOrderLastNumberAsync(int projectId);
        Task<int> GetPackageLastNumberAsync(int projectId);
        /// <summary>
        /// These lookups take an optional project or organization plus the caller's uid and return
        /// string values for filter lists; the last one reads a user attribute by name.
        /// </summary>
        Task<List<string>> GetOrderStatusesAsync(int? projectId, int? organizationId, string uid);
        Task<List<string>> GetOrderTypesAsync(int? projectId, int? organizationId, string uid);
        Task<List<string>> GetPackagingTechnologiesAsync(int? projectId, int? organizationId, string uid);
        Task<List<string>> GetComplexitiesAsync(int? projectId, int? organizationId, string uid);
        Task<List<string>> GetPriorities(int? projectId, int? organizationId, string uid);
        Task<List<string>> GetUserAttributeValuesAsync(int? projectId, int? organizationId, string uid, string attributeName);
        /// <summary>
        /// Fetches list items for the given order ids in one call, with the caller identified by
        /// login.
        /// </summary>
        Task<List<OrderListItem>> GetOrdersItemsAsync(int[] orderIds, string login, CancellationToken cancellationToken);
    }
}
