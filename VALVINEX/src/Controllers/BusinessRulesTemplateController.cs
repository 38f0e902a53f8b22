/*
 * Exposes business rule templates over HTTP to administrators: listing them, creating one, reading
 * one by id, deleting one, and applying chosen templates to a project. Each action passes its
 * route values or request data straight to the shared business rule service and returns what it
 * gives back, keeping no state and making no checks of its own.
 */
using System.Threading.Tasks;
using System.Collections.Generic;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules.Templates;
using Microsoft.AspNetCore.Mvc;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    /// <summary>
    /// Routes sit under api/BusinessRulesTemplate, so the list and create actions share the bare
    /// base path and differ only by HTTP verb.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize(Roles = "Administrator")]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class BusinessRulesTemplateController : ControllerBase
    {
        private readonly IBusinessRuleService _businessRuleService;

        public BusinessRulesTemplateController(IBusinessRuleService businessRuleService)
        {
            _businessRuleService = businessRuleService;
        }

        [HttpGet]
        public async Task<IEnumerable<ListItem>> GetBusinessRuleTemplates()
        {
            return await _businessRuleService.GetTemplateListAsync();
        }

        [HttpPost]
        public async Task CreateBusinessRuleTemplate(CreateBusinessRuleTemplateDto dto)
        {
            await _businessRuleService.CreateTemplateAsync(dto);
        }

        /// <summary>
        /// The path ends in "rules", but the action returns the single template matched by
        /// templateId.
        /// </summary>
        [HttpGet]
        [Route("{templateId}/rules")]
        public async Task<BusinessRuleTemplateDto> GetBusinessRuleTemplate(int templateId)
        {
            return await _businessRuleService.GetTemplateAsync(templateId);
        }

        [HttpDelete]
        [Route("{templateId}")]
        public async Task RemoveBusinessRuleTemplate(int templateId)
        {
            await _businessRuleService.RemoveTemplateAsync(templateId);
        }

        /// <summary>
        /// Several template ids can be applied in one call. The project comes from the route and
        /// the template ids from the request.
        /// </summary>
        [HttpPost]
        [Route("project/{projectId}/apply")]
        public async Task<ApplyBusinessRulesTemplateResult> ApplyBusinessRulesFromTemplateAsync(int projectId, int[] businessRuleTemplateIds)
        {
            return await _businessRuleService.ApplyBusinessRulesFromTemplateAsync(projectId, businessRuleTemplateIds);
        }
    }
}
