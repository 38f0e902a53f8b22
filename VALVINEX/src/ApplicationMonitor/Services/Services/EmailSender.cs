/*
 * Sends notification mails: the instance method filters the recipients and checks the notification
 * flag and SMTP settings from ISystemSettingsService, then hands off to the static method, which
 * builds and sends the message and lets any failure throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Settings;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Sends HTML mails over SMTP with the stored settings, only while e-mail notifications are switched on; a mail that
    /// can't be sent is logged with its recipients.
    /// </summary>
    public class EmailSender
    {
        private readonly ISystemSettingsService _settingsService;
        private readonly ILogger<EmailSender> _logger;

        public EmailSender(ISystemSettingsService settingsService, ILogger<EmailSender> logger)
        {
            _settingsService = settingsService;
            _logger = logger;
        }

        public async Task SendAsync(IEnumerable<string> to, string subject, string body)
        {
            // Blank entries are dropped and exact duplicates merged; the comparison is ordinal, so
            // two addresses that differ only in case both stay.
            var recipients = to.Where(t => !string.IsNullOrWhiteSpace(t)).Distinct().ToList();
            // The recipient check comes first, so no settings are read when there's nobody to
            // mail.
            if (recipients.Count == 0 || !await _settingsService.GetEmailNotificationsFlagAsync())
                return;

            var settings = await _settingsService.GetSmtpSettingsAsync();
            // Missing settings and an empty host both end here.
            if (string.IsNullOrEmpty(settings?.Host))
            {
                _logger.LogWarning("No SMTP server is set; the mail \"{0}\" is not sent.", subject);
                return;
            }

            // Failures are logged rather than thrown, so a caller's work isn't undone by a mail
            // that couldn't go out.
            try
            {
                await SendAsync(settings, recipients, subject, body);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "The mail \"{0}\" to {1} is not sent.", subject, string.Join(", ", recipients));
            }
        }

        /// <summary>
        /// Throws on any failure, e.g. a malformed sender or recipient address or an SMTP error,
        /// and leaves handling to the caller.
        /// </summary>
        public static async Task SendAsync(SmtpSettings settings, IEnumerable<string> to, string subject, string body)
        {
            using var message = new MailMessage { From = new MailAddress(settings.SenderEmail), Subject = subject, Body = body, IsBodyHtml = true };
            foreach (var address in to)
                message.To.Add(address);
            using var client = new SmtpClient(settings.Host, settings.Port) { EnableSsl = settings.EnableSsl };
            // Credentials are set only when a user name is stored; otherwise the client is left
            // without them.
            if (!string.IsNullOrEmpty(settings.UserName))
                client.Credentials = new NetworkCredential(settings.UserName, settings.Password);
            await client.SendMailAsync(message);
        }
    }
}
