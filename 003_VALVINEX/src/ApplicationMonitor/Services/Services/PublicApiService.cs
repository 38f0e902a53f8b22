using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNet.OData.Query;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.PublicApi;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class PublicApiService
    {
        public Task CheckApiIsEnabledAndTokenExists(string apiKey, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<PublicApiProjectListItem>> GetProjects(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<PublicApiUserListItem>> GetUsers(CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<PublicApiUserListItem>> GetProjectUsers(int projectId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<PublicApiOrderTypeDto>> GetOrderTypes(int projectId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<PublicApiAttributeTemplateDto>> GetAttributes(int orderTypeId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<PublicApiOrderStatusDto>> GetStatuses(int orderTypeId)
        {
            throw new NotImplementedException();
        }

        public Task<IEnumerable<PublicApiOrderListItem>> GetOrders(int projectId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PublicApiOrderDto> GetOrder(string orderIdOrRecordId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PublicApiOrderDto> UpdateOrder(string orderIdOrRecordId, dynamic data, string apiKey, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PublicApiOrderDto> CreateOrder(int orderTypeId, dynamic data, int actorId, string apiKey, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public Task<PublicApiOrderSlaDto> GetOrderSlaAsync(string orderIdOrRecordId, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }

        public IQueryable<PublicApiOrderListItem> GetOrdersQuery(int projectId, ODataQueryOptions<PublicApiOrderListItem> options)
        {
            throw new NotImplementedException();
        }
    }
}
