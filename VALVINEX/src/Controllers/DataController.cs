/*
 * Returns a named dictionary through one authenticated GET endpoint open to the Administrator,
 * Engineer and Customer roles. It passes the route segment to the injected storage service and
 * awaits its result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// ASP.NET replaces the [controller] token with "Data", so the lookup answers at
    /// api/Data/domain/{domain}.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(Roles="Administrator,Engineer,Customer")]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class DataController : ControllerBase
    {
        private readonly IStorageService StorageService;

        public DataController(IStorageService storageService)
        {
            StorageService = storageService;
        }

        /// <summary>
        /// Retrieves dictionary
        /// </summary>
        /// <param name="domain">Name of the dictionary</param>
        [HttpGet]
        [Route("domain/{domain}")]
        public async Task<IEnumerable<DictionaryDto>> GetDictionary(string domain)
        {
            // The domain segment is passed on as given, so the storage service decides what an
            // unknown or empty name returns.
            return await StorageService.GetDictionary(
                domain);
        }
    }
}
