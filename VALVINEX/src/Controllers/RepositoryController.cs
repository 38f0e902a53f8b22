/*
 * Serves one authenticated GET endpoint that passes a numeric id to the injected project service
 * and returns the repository list item it yields. The controller keeps no state of its own beyond
 * that service reference, so each request is independent.
 */
using System.Security.Claims;
using System.Threading.Tasks;
using System.Web;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Project;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Model.ErrorAnalysis;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class RepositoryController
    {
        private readonly IProjectService _projectService;

        public RepositoryController(IProjectService projectService)
        {
            _projectService = projectService;
        }

        /// <summary>
        /// Answers GET api/Repository/{id}. A segment that does not bind to an int fails model
        /// binding rather than reaching the service. Callers must hold at least one of the
        /// Administrator, Engineer or Customer roles.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "Administrator,Engineer,Customer")]
        [Route("{id}")]
        public async Task<RepositoryListItem> GetOperationalShare(int id)
        {
            return await _projectService.GetRepository(id);
        }
    }
}
