/*
 * Serves the user-attribute template endpoints under api/UserAttributesTemplate, and the
 * class-level attribute requires the Administrator role for every action. Each action forwards to
 * the injected IStorageService, which holds the template data. Templates are listed as ListItem
 * entries, created from a DTO in the body, and later addressed by the integer templateId in the
 * route.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(Roles = "Administrator")]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    [ApiExplorerSettings(IgnoreApi = false)]

    public class UserAttributesTemplateController : ControllerBase
    {
        private readonly IStorageService _storageService;

        public UserAttributesTemplateController(IStorageService storageService)
        {
            _storageService = storageService;
        }

        /// <summary>
        /// Unlike the other actions, the listing is synchronous, because the service returns the
        /// enumerable directly.
        /// </summary>
        [HttpGet]
        public IEnumerable<ListItem> GetUserTemplates()
        {
            return _storageService.GetUserTemplates();
        }

        [HttpPost]
        public async Task CreateUserTemplate(CreateUserAttributesTemplateDto createUserAttributesTemplateDto)
        {
            await _storageService.CreateUserTemplateAsync(createUserAttributesTemplateDto);
        }

        /// <summary>
        /// templateId is bound from the route, so GET api/UserAttributesTemplate/5/attributes
        /// returns the attributes of template 5.
        /// </summary>
        [HttpGet("{templateId}/attributes")]
        public async Task<IEnumerable<AttTemplateDto>> GetUserTemplateAttributes(int templateId)
        {
            return await _storageService.GetUserTemplateAttributesAsync(templateId);
        }

        [HttpDelete("{templateId}")]
        public async Task RemoveTemplate(int templateId)
        {
            await _storageService.RemoveTemplateAsync(templateId);
        }
    }
}
