/*
 * Drives subscriptions, in-app notifications and notification mail through the HTTP API with
 * several signed-in clients: an administrator who sets things up and engineers who read their own
 * notifications. OrderAsync builds one project with a Task order type and an applied Open -> Work
 * workflow on first use and keeps its ids in static fields, then creates a fresh order on every
 * call. UserAsync adds an engineer who can sign in with "pw", by default as a project member. Mail
 * tests start a local SmtpListener, wrap the triggering calls in AppFixture.MailOnAsync with its
 * port, and inspect the captured messages.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using VALVINEX.Services;
using Xunit;

namespace VALVINEX.Tests
{
    [Collection("app")]
    public class NotificationTests
    {
        /// <summary>
        /// Static, because xUnit creates a new class instance for each test; the ids outlive it, so
        /// the project is built once. They stay 0 until OrderAsync first runs, and tests of the
        /// collection run one after another.
        /// </summary>
        private static int _project, _type, _work;
        private readonly AppFixture _app;

        public NotificationTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Takes the client as a parameter because each test acts as several different users.
        /// </summary>
        private static async Task<HttpResponseMessage> Send(HttpClient client, string method, string url, object body = null) =>
            await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = body == null ? null : AppFixture.Json(body) });

        private static async Task<JToken> Call(HttpClient client, string method, string url, object body = null)
        {
            var response = await Send(client, method, url, body);
            var text = await response.Content.ReadAsStringAsync();
            // The response body is the assertion message, so a failing call shows the server's
            // error text.
            Assert.True(response.IsSuccessStatusCode, text);
            return text.Length == 0 ? null : JToken.Parse(text);
        }

        /// <summary>
        /// An order of a project whose order type has a Priority and the workflow Open -> Work.
        /// </summary>
        private async Task<int> OrderAsync(HttpClient admin)
        {
            // Setup runs only on the first call; later calls just create another order in the same
            // project.
            if (_project == 0)
            {
                _project = (int)(await Call(admin, "POST", "api/Project", new { name = "Notify " + Guid.NewGuid(), shortName = "NTF", companyName = "Notify " + Guid.NewGuid() }))["id"];
                _type = (int)(await Call(admin, "POST", $"api/Project/{_project}/type", new { name = "Task" }))["id"];
                // Priority is a String attribute, so orders can carry "Low" and tests can later
                // change it to "High".
                await Call(admin, "POST", $"api/Project/type/{_type}/attribute", new { name = "Priority", type = "String" });
                var open = await Call(admin, "POST", $"api/Project/type/{_type}/status", new { name = "Open", isInitial = true });
                _work = (int)(await Call(admin, "POST", $"api/Project/type/{_type}/status", new { name = "Work" }))["id"];
                // Open -> Work is the only transition, so every status change in these tests moves
                // to _work.
                await Call(admin, "POST", $"api/Project/status/{open["id"]}/transition", new { name = "Start", toStatusId = _work });
                // The workflow takes effect only once applied; an empty array is the body sent to
                // the apply route.
                await Call(admin, "PUT", $"api/Project/type/{_type}/workflow/apply", Array.Empty<object>());
            }
            // Title and Priority are passed as the order's attribute values keyed by attribute
            // name.
            return (int)(await Call(admin, "POST", $"api/Order?type={_type}", new { order = new { Title = "Fix it", Priority = "Low" } }))["id"];
        }

        /// <summary>
        /// An engineer with the password "pw", a member of the project when asked.
        /// </summary>
        private static async Task<(int Id, string Email)> UserAsync(HttpClient admin, bool member = true)
        {
            // A Guid-based address makes every user unique, so a search by email matches exactly
            // one person.
            var email = $"n{Guid.NewGuid():N}@test.local";
            // The Engineer role id is looked up by name in the roles list.
            var role = JArray.Parse(await admin.GetStringAsync("api/User/roles")).First(r => (string)r["name"] == "Engineer")["id"];
            // The password goes through AppFixture.Md5, while sign-in later uses the plain "pw".
            var id = (int)(await Call(admin, "POST", "api/User", new { email, fullName = "Name " + email, password = AppFixture.Md5("pw"), roleId = role }))["id"];
            // Non-members let a test check that subscriptions are limited to project members.
            if (member)
                await Call(admin, "POST", $"api/Project/{_project}/user", new { user = new { id } });
            return (id, email);
        }

        [Fact]
        public async Task OrderSubscribersAreFoundAddedListedAndRemoved()
        {
            var admin = await _app.SignInAsync(licensed: true);
            var order = await OrderAsync(admin);
            var (userId, email) = await UserAsync(admin);
            // The upper-cased email still finds the user, so the available-subscriber search
            // ignores case.
            Assert.Equal(userId, (int)(await Call(admin, "GET", $"api/Order/{order}/subscriber/findavailable?term={email.ToUpper()}")).Single()["id"]);
            var subscription = await Call(admin, "POST", $"api/Order/{order}/subscriber", new { userId });
            Assert.Equal(email, (string)(await Call(admin, "GET", $"api/Order/{order}/subscribers")).Single()["email"]);
            // Once subscribed, the user no longer shows among available subscribers.
            Assert.Empty(await Call(admin, "GET", $"api/Order/{order}/subscriber/findavailable?term={email}"));

            // The current-user routes act on the signed-in admin; before subscribing, the GET
            // answers with an empty body, which Call turns into null.
            Assert.Null(await Call(admin, "GET", $"api/Order/{order}/subscriber/current"));
            await Call(admin, "POST", $"api/Order/{order}/subscriber/current");
            Assert.Equal("admin", (string)(await Call(admin, "GET", $"api/Order/{order}/subscriber/current"))["email"]);
            await Call(admin, "DELETE", $"api/Order/{order}/subscriber/current");
            // Removing by subscription id undoes the engineer's subscription made above.
            await Call(admin, "DELETE", $"api/Order/{order}/subscriber/{subscription["id"]}");
            Assert.Empty(await Call(admin, "GET", $"api/Order/{order}/subscribers"));
        }

        [Fact]
        public async Task PackageSubscribersAreListedAndNotifiedOfItsChange()
        {
            var admin = await _app.SignInAsync(licensed: true);
            await OrderAsync(admin);
            // The package belongs to the shared project; OrderAsync was called only so that the
            // project exists.
            var package = (int)(await Call(admin, "POST", "api/Package", new { general = new { projectId = _project, name = "Pkg" }, package = new { Name = "Pkg", Type = "MSI", CreateDate = "2026-01-01" } }))["id"];
            var (userId, email) = await UserAsync(admin);
            Assert.Equal(userId, (int)(await Call(admin, "GET", $"api/Package/{package}/subscriber/findavailable?term={email}")).Single()["id"]);
            var subscription = await Call(admin, "POST", $"api/Package/{package}/subscriber", new { userId });
            await Call(admin, "POST", $"api/Package/{package}/subscriber/current");
            Assert.Equal("admin", (string)(await Call(admin, "GET", $"api/Package/{package}/subscriber/current"))["email"]);
            // Two subscribers: the engineer, and the admin added through the current-user route.
            Assert.Equal(2, (await Call(admin, "GET", $"api/Package/{package}/subscribers")).Count());

            // Changing a general field of the package is the change the engineer is expected to be
            // notified of.
            await Call(admin, "PUT", $"api/Package/{package}", new { general = new { reboot = "Yes" } });
            var note = (await Call(await _app.SignInAsync(email, "pw"), "GET", "api/Notification")).Single();
            // The note must carry the package id and subject 2.
            Assert.Equal((package, 2), ((int)note["entityId"], (int)note["subject"]));
            await Call(admin, "DELETE", $"api/Package/{package}/subscriber/current");
            await Call(admin, "DELETE", $"api/Package/{package}/subscriber/{subscription["id"]}");
            Assert.Empty(await Call(admin, "GET", $"api/Package/{package}/subscribers"));
        }

        [Fact]
        public async Task OrderChangeNotifiesSubscribersInAppAndByMailAsTheirSettingsSay()
        {
            using var smtp = new SmtpListener();
            var admin = await _app.SignInAsync(licensed: true);
            var order = await OrderAsync(admin);
            var (quietId, quietEmail) = await UserAsync(admin);
            var (userId, email) = await UserAsync(admin);
            // The quiet user turns order mail off but keeps package mail on, so only the mail
            // channel for orders is silenced.
            await Call(admin, "PUT", $"api/User/{quietId}/emailnotificationssettings", new { orderNotificationsEnabled = false, packageNotificationsEnabled = true });
            foreach (var id in new[] { quietId, userId })
                await Call(admin, "POST", $"api/Order/{order}/subscriber", new { userId = id });
            await AppFixture.MailOnAsync(admin, smtp.Port, async () =>
            {
                // Moving the order to Work is the change that must produce both the notification
                // and the mail.
                await Call(admin, "POST", $"api/Order/{order}/status/{_work}");
                var user = await _app.SignInAsync(email, "pw");
                var note = (await Call(user, "GET", "api/Notification")).Single();
                Assert.Equal((order, "StatusChanged Status Open -> Work"), ((int)note["entityId"], (string)note["text"]));
                Assert.Equal(1, (int)await Call(user, "GET", "api/Notification/unread"));
                // Quoted-printable soft breaks (an = at a line end) are joined, together with a
                // dot that SMTP dot-stuffing may add at the start of the continued line, before
                // looking for the HTML-encoded arrow.
                Assert.Contains("Open &rarr; Work", Regex.Replace(smtp.WaitFor(email, "Subject: Order").Data, @"=\r?\n\.?", ""));
                // The quiet user must get no mail, but the next check shows the in-app
                // notification still arrives.
                Assert.DoesNotContain(smtp.Mails, m => m.To.Contains(quietEmail));
                Assert.Single(await Call(await _app.SignInAsync(quietEmail, "pw"), "GET", "api/Notification"));
            });
        }

        [Fact]
        public async Task AnAddressThatCantBeMailedStopsNoOtherSubscribersMail()
        {
            using var smtp = new SmtpListener();
            var admin = await _app.SignInAsync(licensed: true);
            var order = await OrderAsync(admin);
            var (badId, _) = await UserAsync(admin);
            var (userId, email) = await UserAsync(admin);
            // Writing the email straight into the database gives one subscriber a value that is
            // not a mailable address, without going through the User API.
            _app.Db(c => c.Persons.Find(badId).Email = "bob");
            foreach (var id in new[] { badId, userId })
                await Call(admin, "POST", $"api/Order/{order}/subscriber", new { userId = id });
            // Both users are subscribed; waiting for the valid user's mail is the whole assertion,
            // so mail to that address must still be sent.
            await AppFixture.MailOnAsync(admin, smtp.Port, async () =>
            {
                await Call(admin, "PUT", $"api/Order/{order}", new { order = new { Priority = "High" } });
                smtp.WaitFor(email, "Subject: Order");
            });
        }

        [Fact]
        public async Task RemovedOrderNotifiesItsSubscribers()
        {
            var admin = await _app.SignInAsync(licensed: true);
            var order = await OrderAsync(admin);
            var (userId, email) = await UserAsync(admin);
            await Call(admin, "POST", $"api/Order/{order}/subscriber", new { userId });
            await Call(admin, "DELETE", $"api/Order/{order}");
            var user = await _app.SignInAsync(email, "pw");
            JToken notes = null;
            // The removal notification appears asynchronously, so the list is polled up to 50
            // times at 100 ms, about 5 seconds, before asserting.
            for (var i = 0; i < 50 && !(notes = await Call(user, "GET", "api/Notification")).Any(); i++)
                await Task.Delay(100);
            Assert.Equal((order, "Removed"), ((int)notes.Single()["entityId"], (string)notes.Single()["text"]));
        }

        [Fact]
        public async Task NotificationsAreCountedAndMarkedReadOneSeveralAndAll()
        {
            var admin = await _app.SignInAsync(licensed: true);
            var order = await OrderAsync(admin);
            var (userId, email) = await UserAsync(admin);
            await Call(admin, "POST", $"api/Order/{order}/subscriber", new { userId });
            // A priority edit, a note and a status move each give the subscriber one notification,
            // three in all.
            await Call(admin, "PUT", $"api/Order/{order}", new { order = new { Priority = "High" } });
            await Call(admin, "POST", $"api/Order/{order}/message/note", new { text = "Look" });
            await Call(admin, "POST", $"api/Order/{order}/status/{_work}");
            var user = await _app.SignInAsync(email, "pw");
            var ids = (await Call(user, "GET", "api/Notification")).Select(n => (int)n["id"]).ToArray();
            Assert.Equal((3, 3), (ids.Length, (int)await Call(user, "GET", "api/Notification/unread")));

            // Three ways to mark notifications read: one id in the route, a list of ids in the
            // body, and all; after the first two, only the third id is left.
            await Call(user, "DELETE", $"api/Notification/{ids[0]}");
            await Call(user, "DELETE", "api/Notification", new[] { ids[1] });
            Assert.Equal(ids[2], (int)(await Call(user, "GET", "api/Notification")).Single()["id"]);
            await Call(user, "DELETE", "api/Notification/all");
            Assert.Equal(0, (int)await Call(user, "GET", "api/Notification/unread"));
        }

        [Fact]
        public async Task SubscriptionsStayWithinVisibleOrdersMembersAndOwnNotifications()
        {
            var admin = await _app.SignInAsync(licensed: true);
            var order = await OrderAsync(admin);
            // The stranger is not a project member but holds a licence, so the refusals below come
            // from membership, not licensing.
            var (strangerId, strangerEmail) = await UserAsync(admin, member: false);
            var stranger = await _app.SignInAsync(strangerEmail, "pw", licensed: true);
            // Neither the stranger subscribing itself nor the admin subscribing the stranger is
            // allowed; both answer 404, as does removing subscription 0.
            Assert.Equal(HttpStatusCode.NotFound, (await Send(stranger, "POST", $"api/Order/{order}/subscriber/current")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Send(admin, "POST", $"api/Order/{order}/subscriber", new { userId = strangerId })).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Send(admin, "DELETE", $"api/Order/{order}/subscriber/0")).StatusCode);

            var (userId, email) = await UserAsync(admin);
            await Call(admin, "POST", $"api/Order/{order}/subscriber", new { userId });
            await Call(admin, "POST", $"api/Order/{order}/message/note", new { text = "Mine" });
            var note = (await Call(await _app.SignInAsync(email, "pw"), "GET", "api/Notification")).Single();
            // The stranger's DELETE of another user's notification succeeds as a request, but the
            // next check shows the notification is still there.
            await Call(stranger, "DELETE", $"api/Notification/{note["id"]}");
            Assert.Single(await Call(await _app.SignInAsync(email, "pw"), "GET", "api/Notification"));
        }

        [Fact]
        public async Task LicenceAboutToExpireNotifiesUsersInItsTimeWindow()
        {
            var admin = await _app.SignInAsync();
            // A second host swaps in a licence service that always reports 3 days left, and turns
            // licence checking on with a 50 ms delay and a 30-day notification period.
            // CreateNotificationsHour is set to the current hour, so the run falls inside the time
            // window.
            using var host = _app.WithWebHostBuilder(b => b.ConfigureTestServices(s =>
            {
                s.AddSingleton<ILicenseService, ExpiringLicenseService>();
                s.Configure<LicenseCheckServiceSettings>(o =>
                {
                    (o.EnableLicenseChecking, o.CheckDelayMS, o.NotificationPeriodDays) = (true, 50, 30);
                    (o.CreateNotificationsHour, o.CreateNotificationsMinutes, o.NotificationsSleepHours) = (DateTime.Now.Hour, 60, 20);
                });
            }));
            // Creating a client starts the host and, with it, the licence check; the client itself
            // is not used.
            host.CreateClient();
            const string text = "In 3 days the access to the system with this license will be lost.";
            // Polls up to about 5 seconds for the expiry text, whose 3 days match DaysLeft of the
            // stub.
            for (var i = 0; i < 50 && !(await Call(admin, "GET", "api/Notification")).Any(n => (string)n["text"] == text); i++)
                await Task.Delay(100);
            // Exactly one such notification must exist, with subject 0.
            Assert.Single(await Call(admin, "GET", "api/Notification"), n => (string)n["text"] == text && (int)n["subject"] == 0);
        }

        /// <summary>
        /// Stub licence that is active with 3 days left and has order and package features off;
        /// SetLicense only returns the same licence, and RemoveLicense does nothing.
        /// </summary>
        private class ExpiringLicenseService : ILicenseService
        {
            public LicenseDto GetLicense() => new LicenseDto { IsActive = true, DaysLeft = 3 };
            public bool IsOrderEnabled() => false;
            public bool IsPackageEnabled() => false;
            public LicenseDto SetLicense(string licenseKey, int userId) => GetLicense();
            public void RemoveLicense() { }
        }
    }
}
