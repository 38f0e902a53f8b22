/*
 * Reads and writes application-wide settings, each kept in a single row of SystemSettings or
 * SmtpSettings, and manages named API tokens. Reads use untracked queries, while setters load the
 * tracked row, apply the change and save. Every method therefore expects exactly one settings row,
 * and Single or SingleAsync throws otherwise. Date and time formats are limited to fixed lists
 * that both the choice list and the setter use. API tokens are JWTs signed with the configured
 * authentication secret, issuer and audience, and afterwards only their name can change.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.IdentityModel.Tokens;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.Common;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Keeps the system settings in the single SystemSettings and SmtpSettings rows and the public API tokens in ApiTokens.
    /// </summary>
    public class SystemSettingsService : ISystemSettingsService
    {
        /// <summary>
        /// Date patterns that are offered and accepted. SetFormatAsync rejects anything not listed,
        /// using exact, case-sensitive equality.
        /// </summary>
        private static readonly string[] DateFormats = { "dd.MM.yyyy", "dd/MM/yyyy", "MM/dd/yyyy", "yyyy-MM-dd" };
        /// <summary>
        /// "HH:mm" is the 24-hour clock and "hh:mm tt" the 12-hour clock with an AM/PM designator.
        /// </summary>
        private static readonly string[] TimeFormats = { "HH:mm", "hh:mm tt" };

        private readonly AppDbContext _context;
        private readonly IConfiguration _configuration;
        private readonly IHttpContextAccessor _httpContextAccessor;

        public SystemSettingsService(AppDbContext context, IConfiguration configuration, IHttpContextAccessor httpContextAccessor)
        {
            _context = context;
            _configuration = configuration;
            _httpContextAccessor = httpContextAccessor;
        }

        /// <summary>
        /// The returned row is not tracked, so changes made to it are never saved; writes go
        /// through UpdateSettingsAsync.
        /// </summary>
        private Task<SystemSettings> SettingsAsync() => _context.SystemSettings.AsNoTracking().SingleAsync();

        /// <summary>
        /// Loads the row with tracking so that the callback's assignments are detected and written
        /// by SaveChangesAsync.
        /// </summary>
        private async Task UpdateSettingsAsync(Action<SystemSettings> update)
        {
            update(await _context.SystemSettings.SingleAsync());
            await _context.SaveChangesAsync();
        }

        public Task<List<DateFormatDto>> GetFormatsAsync(FormatType type)
        {
            // Any type other than DateFormat is treated as a time format.
            var formats = type == FormatType.DateFormat ? DateFormats : TimeFormats;
            // The lists are static, so a completed task is returned without touching the database.
            return Task.FromResult(formats.Select(f => new DateFormatDto { Format = f }).ToList());
        }

        public async Task<DateFormatDto> GetSelectedFormatAsync(FormatType type)
        {
            var settings = await SettingsAsync();
            return new DateFormatDto { Format = type == FormatType.DateFormat ? settings.DateFormat : settings.TimeFormat };
        }

        public async Task SetFormatAsync(DateFormatDto dto, FormatType type)
        {
            var formats = type == FormatType.DateFormat ? DateFormats : TimeFormats;
            // For example, "yyyy/MM/dd" is not in DateFormats and throws before the settings row
            // is read.
            if (!formats.Contains(dto.Format))
                throw new BusinesException($"Unknown format \"{dto.Format}\"");
            await UpdateSettingsAsync(s =>
            {
                if (type == FormatType.DateFormat)
                    s.DateFormat = dto.Format;
                else
                    s.TimeFormat = dto.Format;
            });
        }

        public Task<SmtpSettings> GetSmtpSettingsAsync() => _context.SmtpSettings.AsNoTracking().SingleAsync();

        public async Task SetSmtpSettingsAsync(SmtpSettings settings)
        {
            // The incoming object takes the stored row's Id, so Update overwrites that row instead
            // of inserting. The read is untracked, so attaching the incoming instance does not
            // clash with a tracked one, and every column is replaced with the incoming values.
            settings.Id = (await GetSmtpSettingsAsync()).Id;
            _context.SmtpSettings.Update(settings);
            await _context.SaveChangesAsync();
        }

        public async Task<TestSmtpResultDto> TestSmtpSettingsAsync(SmtpSettings settings)
        {
            try
            {
                // Uses the settings under test rather than the stored ones, and sends the test
                // message to the sender's own address.
                await EmailSender.SendAsync(settings, new[] { settings.SenderEmail }, "VALVINEX test message", "The SMTP settings work.");
                return new TestSmtpResultDto { Success = true, Message = "The test message has been sent." };
            }
            catch (Exception e)
            {
                // Failures are returned as data instead of thrown; the inner exception's message
                // is used when there is one.
                return new TestSmtpResultDto { Success = false, Message = e.InnerException?.Message ?? e.Message };
            }
        }

        public async Task<bool> GetEmailNotificationsFlagAsync() => (await SettingsAsync()).EnableEmailNotifications;

        public Task SetEmailNotificationsFlagAsync(bool enabled) => UpdateSettingsAsync(s => s.EnableEmailNotifications = enabled);

        /// <summary>
        /// Synchronous because the link builders in the mail code call it directly. The value may
        /// be null, which those callers handle with ?..
        /// </summary>
        public string GetServerBaseUrl() => _context.SystemSettings.AsNoTracking().Single().ServerBaseUrl;

        public void SetServerBaseUrl(string url)
        {
            // The row is loaded with tracking so the assignment is saved.
            _context.SystemSettings.Single().ServerBaseUrl = url;
            _context.SaveChanges();
        }

        public async Task<bool> GetEnabledApiAsync() => (await SettingsAsync()).EnableApi;

        public Task SetEnabledApiAsync(bool enabled) => UpdateSettingsAsync(s => s.EnableApi = enabled);

        private static ApiTokenDto ToDto(ApiToken token) => new ApiTokenDto { Id = token.Id, Name = token.Name, Token = token.Token };

        /// <summary>
        /// A missing id throws NotFoundEntityException, so get, update and delete all fail the same
        /// way.
        /// </summary>
        private async Task<ApiToken> FindTokenAsync(int id, CancellationToken cancellationToken) =>
            await _context.ApiTokens.FirstOrDefaultAsync(t => t.Id == id, cancellationToken) ?? throw new NotFoundEntityException("API token is not found");

        /// <summary>
        /// Ordered by id in the database and mapped to DTOs in memory.
        /// </summary>
        public async Task<List<ApiTokenDto>> GetApiTokens(CancellationToken cancellationToken) =>
            (await _context.ApiTokens.OrderBy(t => t.Id).ToListAsync(cancellationToken)).Select(ToDto).ToList();

        public async Task<ApiTokenDto> GetApiToken(int id, CancellationToken cancellationToken) => ToDto(await FindTokenAsync(id, cancellationToken));

        /// <summary>
        /// The token is a long-lived JWT with the Integration role and the creating user's login as "id", the actor of orders made through the public API.
        /// </summary>
        public async Task<ApiTokenDto> CreateApiToken(ApiTokenDto dto, CancellationToken cancellationToken)
        {
            // The "id" claim copies the current user's "id" claim, so this needs an HttpContext
            // with a signed-in user; a missing claim makes FindFirstValue return null, which the
            // Claim constructor rejects. The Jti claim makes each token distinct.
            var claims = new[]
            {
                new Claim(ClaimTypes.Role, "Integration"),
                new Claim("id", _httpContextAccessor.HttpContext.User.FindFirstValue("id")),
                new Claim(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString())
            };
            var tokenHandler = new JwtSecurityTokenHandler();
            var descriptor = new SecurityTokenDescriptor
            {
                Subject = new ClaimsIdentity(claims),
                Expires = DateTime.UtcNow.AddYears(100),
                SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.ASCII.GetBytes(_configuration["Authentication:Secret"])), SecurityAlgorithms.HmacSha256Signature),
                Issuer = _configuration["Authentication:Issuer"],
                Audience = _configuration["Authentication:Audience"]
            };
            // The full token string is stored, so GetApiToken can return it again later.
            var token = new ApiToken { Name = dto.Name, Token = tokenHandler.WriteToken(tokenHandler.CreateToken(descriptor)) };
            _context.ApiTokens.Add(token);
            await _context.SaveChangesAsync(cancellationToken);
            return ToDto(token);
        }

        public async Task<ApiTokenDto> UpdateApiToken(int id, ApiTokenDto dto, CancellationToken cancellationToken)
        {
            // An Id of 0 in the body means it was not given and is accepted; for example, route id
            // 5 with body id 7 throws.
            if (dto.Id != 0 && dto.Id != id)
                throw new BusinesException("The token id does not match the route");
            var token = await FindTokenAsync(id, cancellationToken);
            // Only the name changes; the signed token string stays the same.
            token.Name = dto.Name;
            await _context.SaveChangesAsync(cancellationToken);
            return ToDto(token);
        }

        public async Task DeleteApiToken(int id, CancellationToken cancellationToken)
        {
            _context.ApiTokens.Remove(await FindTokenAsync(id, cancellationToken));
            await _context.SaveChangesAsync(cancellationToken);
        }

        /// <summary>
        /// Names are not unique, so every matching id is returned.
        /// </summary>
        public Task<List<int>> GetApiTokenIdsByName(string name, CancellationToken cancellationToken) =>
            _context.ApiTokens.Where(t => t.Name == name).Select(t => t.Id).ToListAsync(cancellationToken);
    }
}
