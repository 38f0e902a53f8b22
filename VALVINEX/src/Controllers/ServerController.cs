/*
 * Answers a GET at api/Server/info with the server's compatibility version and the running
 * application's informational version. A Content-Security-Policy header forbids any content
 * loading.
 */
using System.Reflection;
using System.Security.Claims;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// The [controller] token resolves to "Server", so the route prefix is api/Server.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class ServerController : ControllerBase
    {
        /// <summary>
        /// No Authorize attribute here, so clients can check compatibility before signing in.
        /// </summary>
        [HttpGet("info")]
        public ServerInfoDto GetServerInfo()
        {
            // The ?. chain yields a null ServerVersion when there is no entry assembly or it lacks
            // an AssemblyInformationalVersionAttribute.
            return new ServerInfoDto
            {
                CompatibilityVersion = ServerVersion.CompatibilityVersion,
                ServerVersion = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion
            };
        }

    }
}
