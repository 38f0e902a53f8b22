/*
 * Hosted background loop that, when enabled, reads the license in a fresh scope on each pass. When
 * the license is near expiry and the clock is inside a daily window, it creates a "license expires
 * soon" notification. nextNotificationCreateDate blocks repeats until NotificationsSleepHours have
 * passed.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace VALVINEX.Services
{
    internal class LicenseCheckService : BackgroundService
    {
        private readonly IServiceScopeFactory _serviceScopeFactory;
        private readonly IOptions<LicenseCheckServiceSettings> _settings;
        /// <summary>
        /// Starts at construction time, so the first in-window pass can already notify.
        /// </summary>
        private DateTime nextNotificationCreateDate = DateTime.Now;

        public LicenseCheckService(IServiceScopeFactory ServiceScopeFactory, IOptions<LicenseCheckServiceSettings> settings)
        {
            _serviceScopeFactory = ServiceScopeFactory;
            _settings = settings;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            // Missing settings or a false flag ends the service at once, without entering the
            // loop.
            if (_settings?.Value?.EnableLicenseChecking != true)
            {
                return;
            }
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    // A new scope per pass lets scoped services be resolved from this long-lived
                    // service and disposed each iteration.
                    using var scope = _serviceScopeFactory.CreateScope();
                    var service = scope.ServiceProvider.GetRequiredService<ILicenseService>();
                    var license = service.GetLicense();

                    // DaysLeft is nullable; with no value, the lifted comparison is false. With
                    // NotificationPeriodDays 14, DaysLeft 13 qualifies and 14 does not.
                    if (license.IsActive && license.DaysLeft < _settings.Value.NotificationPeriodDays)
                    {
                        DateTime now = DateTime.Now;
 
                        // With hour 9 and minutes 10, passes from 9:00 to 9:09 qualify. A
                        // CheckDelayMS longer than the window can let a day pass with no
                        // notification. Sleep hours 20 after 9:02 blocks until 5:02 the next day.
                        if (now.Hour == _settings.Value.CreateNotificationsHour && now.Minute < _settings.Value.CreateNotificationsMinutes && nextNotificationCreateDate < now)
                        {
                            var notificationService = scope.ServiceProvider.GetRequiredService<INotificationService>();
                            string messageText = CreateNotificationMessage(license.DaysLeft.Value);

                            await notificationService.CreateLicenseExpiresSoonNotificationAsync(messageText);
                            nextNotificationCreateDate = DateTime.Now.AddHours(_settings.Value.NotificationsSleepHours);
                         }
                    }

                    // Only OperationCanceledException is swallowed; any other exception ends
                    // ExecuteAsync.
                    await Task.Delay(_settings.Value.CheckDelayMS);
                }
                catch (OperationCanceledException)
                {
                    //Ignore
                }
            }
        }

        /// <summary>
        /// Zero or negative gives the "Tomorrow" text; 1 gives "In 1 day", and 5 gives "In 5 days".
        /// </summary>
        private string CreateNotificationMessage(int daysLeft)
        {
            if (daysLeft > 0)
            {
                string days = "days";
                if (daysLeft == 1)
                {
                    days = "day";
                }

                return $"In {daysLeft} {days} the access to the system with this license will be lost.";

            }
            else
            {
                return "Tomorrow, the access to the system with this license will be lost.";
            }
        }
    }

    /// <summary>
    /// CheckDelayMS is in milliseconds, and CreateNotificationsHour is compared with the local hour
    /// (0–23). CreateNotificationsMinutes is the window length from the start of that hour.
    /// </summary>
    public class LicenseCheckServiceSettings
    {
        public bool EnableLicenseChecking { get; set; }

        public int CheckDelayMS { get; set; }

        public int NotificationPeriodDays { get; set; }

        public int CreateNotificationsHour { get; set; }

        public int CreateNotificationsMinutes { get; set; }

        public int NotificationsSleepHours { get; set; }
    }
}
