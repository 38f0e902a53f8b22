/*
 * Reads and writes system-wide settings: date and time formats, SMTP settings and their test, the
 * email notification flag, the server base URL, API enablement, and API tokens. Most calls are
 * asynchronous, but the base URL getter and setter are synchronous.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface ISystemSettingsService
    {
        /// <summary>
        /// The FormatType argument selects which family of formats is listed, read or set.
        /// </summary>
        Task<List<DateFormatDto>> GetFormatsAsync(FormatType type);
        Task<DateFormatDto> GetSelectedFormatAsync(FormatType type);
        Task SetFormatAsync(DateFormatDto dto, FormatType type);
        Task<SmtpSettings> GetSmtpSettingsAsync();
        Task SetSmtpSettingsAsync(SmtpSettings settings);
        /// <summary>
        /// Tests the SMTP settings passed in and returns a result DTO rather than throwing.
        /// </summary>
        Task<TestSmtpResultDto> TestSmtpSettingsAsync(SmtpSettings settings);
        Task<bool> GetEmailNotificationsFlagAsync();
        Task SetEmailNotificationsFlagAsync(bool enabled);
        string GetServerBaseUrl();
        void SetServerBaseUrl(string url);
        Task<bool> GetEnabledApiAsync();
        Task SetEnabledApiAsync(bool enabled);
        /// <summary>
        /// API tokens are read, updated and deleted by id, and only these calls take a cancellation
        /// token.
        /// </summary>
        Task<List<ApiTokenDto>> GetApiTokens(CancellationToken cancellationToken);
        Task<ApiTokenDto> GetApiToken(int id, CancellationToken cancellationToken);
        Task<ApiTokenDto> CreateApiToken(ApiTokenDto dto, CancellationToken cancellationToken);
        Task<ApiTokenDto> UpdateApiToken(int id, ApiTokenDto dto, CancellationToken cancellationToken);
        Task DeleteApiToken(int id, CancellationToken cancellationToken);
        /// <summary>
        /// Returns a list of ids, so more than one token can match a name, or none.
        /// </summary>
        Task<List<int>> GetApiTokenIdsByName(string name, CancellationToken cancellationToken);
    }
}
