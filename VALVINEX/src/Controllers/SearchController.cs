/*
 * Exposes search to authenticated users, gated by the configured ApplicationData:DatabaseType
 * value. When that value is "Sqlite", isenabled reports false and Search throws instead of
 * querying. Otherwise Search forwards the caller's "id" claim, the query parameters and defaulted
 * paging values to the search service.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Model.ErrorAnalysis;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using VALVINEX.Utils;
using System.Security.Claims;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Search;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;

namespace VALVINEX.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    [ApiExplorerSettings(IgnoreApi = true)]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class SearchController : Controller
    {
        private readonly ISearchService searchService;
        private readonly IConfiguration _configuration;

        public SearchController(ISearchService searchService, IConfiguration configuration)
        {
            this.searchService = searchService;
            _configuration = configuration;
        }
        
        /// <summary>
        /// The comparison is exact and case-sensitive, so a value such as "sqlite", or a missing
        /// key, counts as enabled.
        /// </summary>
        [HttpGet("isenabled")]
        public bool IsSearchEnabled() => _configuration["ApplicationData:DatabaseType"] != "Sqlite";
        
        public async Task<SearchResult> Search(string phrase, string scope, int? companyId, int? projectId, int? offset, int? limit)
        {
            // Repeats the isenabled check, so callers that skip that endpoint still cannot search
            // on Sqlite.
            if (_configuration["ApplicationData:DatabaseType"] == "Sqlite")
            {
                throw new BusinesException("Search feature is not enabled for SqlLite DB type");
            }
            
            // If the "id" claim is absent, FindFirstValue yields null, and that null is passed on
            // unchanged.
            var userId = HttpContext.User.FindFirstValue("id");
            // Omitted paging parameters default to offset 0 and limit 20; a request with only a
            // phrase searches from offset 0 with limit 20.
            return await searchService.Search(userId, phrase, scope, companyId, projectId, offset ?? 0, limit ?? 20);
        }
    }
}
