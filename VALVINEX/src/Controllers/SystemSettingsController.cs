/*
 * Exposes system-wide settings over HTTP under api/SystemSettings, with every action a thin
 * pass-through to the injected ISystemSettingsService, which holds the state and does the work.
 * Date and time formats share one pair of service methods and are told apart only by the
 * FormatType argument. On/off settings are treated as a resource: PUT on a route sets the flag
 * true and DELETE on the same route sets it false, so those requests need no body. The format list
 * and selected-format reads have no role requirement of their own, while every other action
 * requires the Administrator role.
 */
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using VALVINEX.Utils;

namespace VALVINEX.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [AddHeader("Content-Security-Policy", "default-src 'none'")]
    public class SystemSettingsController : ControllerBase
    {
        /// <summary>
        /// This is the controller's only field, supplied through constructor injection, so the
        /// controller keeps no settings of its own between requests.
        /// </summary>
        private readonly ISystemSettingsService _systemSettingsService;

        public SystemSettingsController(ISystemSettingsService systemSettingsService)
        {
            _systemSettingsService = systemSettingsService;
        }

        /// <summary>
        /// The plural route returns all selectable date formats; the singular dateFormat route
        /// below returns the one currently chosen.
        /// </summary>
        [HttpGet]
        [Route("dateFormats")]
        public async Task<List<DateFormatDto>> GetDateFormatsAsync()
        {
            return await _systemSettingsService.GetFormatsAsync(FormatType.DateFormat);
        }

        [HttpGet]
        [Route("timeFormats")]
        public async Task<List<DateFormatDto>> GetTimeFormatsAsync()
        {
            return await _systemSettingsService.GetFormatsAsync(FormatType.TimeFormat);
        }

        [HttpGet]
        [Route("dateFormat")]
        public async Task<DateFormatDto> GetSystemDateFormatAsync()
        {
            return await _systemSettingsService.GetSelectedFormatAsync(FormatType.DateFormat);
        }

        [HttpGet]
        [Route("timeFormat")]
        public async Task<DateFormatDto> GetSystemTimeFormatAsync()
        {
            return await _systemSettingsService.GetSelectedFormatAsync(FormatType.TimeFormat);
        }

        /// <summary>
        /// Because of [ApiController], the complex DateFormatDto parameter is bound from the JSON
        /// request body.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPut]
        [Route("timeFormat")]
        public async Task SetSystemTimeFormat(DateFormatDto dto)
        {
            await _systemSettingsService.SetFormatAsync(dto, FormatType.TimeFormat);
        }

        [Authorize(Roles = "Administrator")]
        [HttpPut]
        [Route("dateFormat")]
        public async Task SetSystemDateFormat(DateFormatDto dto)
        {
            await _systemSettingsService.SetFormatAsync(dto, FormatType.DateFormat);
        }

        /// <summary>
        /// The SmtpSettings entity type itself is serialized into the response, not a separate DTO.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpGet]
        [Route("smtp")]
        public async Task<SmtpSettings> GetSmtpSettings()
        {
            return await _systemSettingsService.GetSmtpSettingsAsync();
        }

        [Authorize(Roles = "Administrator")]
        [HttpPut]
        [Route("smtp")]
        public async Task SetSmtpSettings(SmtpSettings settings)
        {
            await _systemSettingsService.SetSmtpSettingsAsync(settings);
        }

        /// <summary>
        /// Tests the settings supplied in the request body and returns the service's
        /// TestSmtpResultDto; whether those settings are also stored is left to the service.
        /// </summary>
        [Authorize(Roles = "Administrator")]
        [HttpPut]
        [Route("smtp/test")]
        public async Task<TestSmtpResultDto> TestSmtpSettings(SmtpSettings settings)
        {
            return await _systemSettingsService.TestSmtpSettingsAsync(settings);
        }

        [HttpGet]
        [Authorize(Roles = "Administrator")]
        [Route("enableemailnotifications")]
        public async Task<bool> GetEmailNotificationsFlagAsync()
        {
            return await _systemSettingsService.GetEmailNotificationsFlagAsync();
        }

        /// <summary>
        /// PUT on this route turns notifications on and the DELETE action below on the same route
        /// turns them off, so the HTTP verb alone carries the new value.
        /// </summary>
        [HttpPut]
        [Authorize(Roles = "Administrator")]
        [Route("enableemailnotifications")]
        public async Task EnableEmailNotificationsFlagAsync()
        {
            await _systemSettingsService.SetEmailNotificationsFlagAsync(true);
        }

        [HttpDelete]
        [Authorize(Roles = "Administrator")]
        [Route("enableemailnotifications")]
        public async Task DisableEmailNotificationsFlagAsync()
        {
            await _systemSettingsService.SetEmailNotificationsFlagAsync(false);
        }

        /// <summary>
        /// This action is synchronous, unlike most of the others, because the service exposes a
        /// plain getter and setter for the base URL.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "Administrator")]
        [Route("baseUrl")]
        public string GetBaseUrl()
        {
            return _systemSettingsService.GetServerBaseUrl();
        }

        /// <summary>
        /// url is a simple type, so [ApiController] binds it from the query string rather than the
        /// body, e.g. PUT api/SystemSettings/baseUrl?url=...
        /// </summary>
        [HttpPut]
        [Authorize(Roles = "Administrator")]
        [Route("baseUrl")]
        public void SetGetBaseUrl(string url)
        {
            _systemSettingsService.SetServerBaseUrl(url);
        }

        [HttpGet]
        [Authorize(Roles = "Administrator")]
        [Route("api")]
        public async Task<bool> GetEnabledApiAsync()
        {
            return await _systemSettingsService.GetEnabledApiAsync();
        }

        /// <summary>
        /// The API switch follows the same verb pattern as the notification flag: PUT enables it
        /// and DELETE disables it.
        /// </summary>
        [HttpPut]
        [Authorize(Roles = "Administrator")]
        [Route("api")]
        public async Task EnableApiAsync()
        {
            await _systemSettingsService.SetEnabledApiAsync(true);
        }

        [HttpDelete]
        [Authorize(Roles = "Administrator")]
        [Route("api")]
        public async Task DisableApiAsync()
        {
            await _systemSettingsService.SetEnabledApiAsync(false);
        }

        /// <summary>
        /// ASP.NET Core binds the CancellationToken to the request-aborted token, so the service
        /// can stop work when the client disconnects.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "Administrator")]
        [Route("tokens")]
        public async Task<List<ApiTokenDto>> GetApiTokens(CancellationToken cancellationToken)
        {
            return await _systemSettingsService.GetApiTokens(cancellationToken);
        }
        
        /// <summary>
        /// id is taken from the route segment; what happens for an unknown id is decided by the
        /// service.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "Administrator")]
        [Route("token/{id}")]
        public async Task<ApiTokenDto> GetApiToken(int id, CancellationToken cancellationToken)
        {
            return await _systemSettingsService.GetApiToken(id, cancellationToken);
        }

        [HttpPost]
        [Authorize(Roles = "Administrator")]
        [Route("token")]
        public async Task<ApiTokenDto> CreateApiToken(ApiTokenDto dto, CancellationToken cancellationToken)
        {
            return await _systemSettingsService.CreateApiToken(dto, cancellationToken);
        }

        /// <summary>
        /// The route id and the body dto are passed to the service separately, and the service
        /// decides how the two relate.
        /// </summary>
        [HttpPut]
        [Authorize(Roles = "Administrator")]
        [Route("token/{id}")]
        public async Task<ApiTokenDto> UpdateApiToken(int id, ApiTokenDto dto, CancellationToken cancellationToken)
        {
            return await _systemSettingsService.UpdateApiToken(id, dto, cancellationToken);
        }

        [HttpDelete]
        [Authorize(Roles = "Administrator")]
        [Route("token/{id}")]
        public async Task DeleteApiToken(int id, CancellationToken cancellationToken)
        {
            await _systemSettingsService.DeleteApiToken(id, cancellationToken);
        }

        /// <summary>
        /// Returns only the ids of matching tokens, not full DTOs; name comes from the query
        /// string, e.g. GET api/SystemSettings/tokens/search?name=ci.
        /// </summary>
        [HttpGet]
        [Authorize(Roles = "Administrator")]
        [Route("tokens/search")]
        public async Task<List<int>> GetApiTokenIdsByName(string name, CancellationToken cancellationToken)
        {
            return await _systemSettingsService.GetApiTokenIdsByName(name, cancellationToken);
        }
    }
}
