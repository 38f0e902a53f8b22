/*
 * Exposes company lookups and per-company package and order lists under api/Company, and leaves
 * the actual querying to the injected company, package and order services. Most actions read the
 * caller's "id" claim and pass it on with the route and query values, so the services can filter
 * by the requesting user. SearchAllCompany is limited to administrators and passes no user id. The
 * two list actions take OData query options and wrap the service result in a PageResult that
 * carries a next-page link and the total count.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Package;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNet.OData;
using Microsoft.AspNet.OData.Extensions;
using Microsoft.AspNet.OData.Query;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading.Tasks;

namespace VALVINEX.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class CompanyController : ControllerBase
    {
        private readonly ICompanyService _companyService;
        private readonly IPackageService _packageService;
        private readonly IOrderService _orderService;

        public CompanyController(ICompanyService companyService, IPackageService packageService, IOrderService orderService)
        {
            _companyService = companyService;
            _packageService = packageService;
            _orderService = orderService;
        }

        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("search")]
        public async Task<IEnumerable<ListItem>> SearchCompany(string term)
        {
            // FindFirstValue returns null when the token has no "id" claim, and that null is
            // passed on to the service unchanged.
            string userId = HttpContext.User.FindFirstValue("id");

            return await _companyService.SearchCompany(term, userId);
        }

        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}/exists")]
        public async Task<bool> ExistsCompany(int id, string companyName)
        {
            string userId = HttpContext.User.FindFirstValue("id");

            // companyName is bound from the query string, so it is null when the caller omits it.
            return await _companyService.ValidateCompanyFromNavigationRow(id, userId, companyName);
        }

        [HttpGet]
        [Authorize(Roles = "Administrator")]
        [Route("all/search")]
        public async Task<IEnumerable<ListItem>> SearchAllCompany(string term)
        {
            return await _companyService.SearchAllCompany(term);
        }

        [HttpGet]
        [Route("{id}/packages")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<PageResult<PackageShortData>> GetPackages(int id, ODataQueryOptions<PackageShortData> options)
        {
            // Turning on count, order-by and filter lets $count, $orderby and $filter pass OData
            // validation for this request; this must happen before the options reach the service.
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;

            string userId = HttpContext.User.FindFirstValue("id");

            var response = await _packageService.GetAll(options, userId, id);

            // With $top=20 the page size given to GetNextPageLink is 20; with no $top it is 0.
            return new PageResult<PackageShortData>(
                response.Packages,
                Request.GetNextPageLink(options?.Top?.Value ?? default),
                response.TotalCount);
        }

        [HttpGet]
        [Route("{id}/orders")]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        public async Task<PageResult<OrderListItem>> GetOrders(int id, ODataQueryOptions<OrderListItem> options)
        {
            options.Context.DefaultQuerySettings.EnableCount = true;
            options.Context.DefaultQuerySettings.EnableOrderBy = true;
            options.Context.DefaultQuerySettings.EnableFilter = true;

            string userId = HttpContext.User.FindFirstValue("id");

            // The false argument is passed as is; its meaning is defined inside the order service.
            var response = await _orderService.GetOrders(options, userId, false, id);

            return new PageResult<OrderListItem>(
                response.Orders,
                Request.GetNextPageLink(options?.Top?.Value ?? default),
                response.TotalCount);
        }
    }
}
