/*
 * Drives the system settings API end to end as the signed-in admin from the shared fixture. It
 * covers date and time formats, SMTP settings and the SMTP test endpoint, the email notification
 * switch, the base URL, the public API switch and integration tokens. The mail tests each start
 * their own SmtpListener on a free loopback port, store it as the SMTP host, then check whether
 * mail arrives there. All classes share one app and one database, so each test writes the settings
 * it reads back, and token names carry a GUID so they can't clash with other rows.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.Services.Services;
using Xunit;

namespace VALVINEX.Tests
{
    [Collection("app")]
    public class SystemSettingsTests
    {
        private readonly AppFixture _app;

        public SystemSettingsTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Prefixes the controller route and parses whatever JSON comes back: an object, an array
        /// or a bare boolean.
        /// </summary>
        private static async Task<JToken> GetAsync(HttpClient client, string url) => JToken.Parse(await client.GetStringAsync("api/SystemSettings/" + url));

        /// <summary>
        /// The anonymous object becomes the SMTP settings body. The property name port comes from
        /// the parameter, and the sender address is also where the test mail later goes.
        /// </summary>
        private static object Smtp(int port) => new { host = "127.0.0.1", port, senderEmail = "valvinex@test.local" };

        [Fact]
        public async Task DateAndTimeFormatsAreListedSelectedAndReadableByAnyone()
        {
            var client = await _app.SignInAsync();
            // The listings must contain the formats that are selected below.
            Assert.Contains("yyyy-MM-dd", (await GetAsync(client, "dateFormats")).Select(f => (string)f["format"]));
            Assert.Contains("hh:mm tt", (await GetAsync(client, "timeFormats")).Select(f => (string)f["format"]));
            (await client.PutAsync("api/SystemSettings/dateFormat", AppFixture.Json(new { format = "yyyy-MM-dd" }))).EnsureSuccessStatusCode();
            (await client.PutAsync("api/SystemSettings/timeFormat", AppFixture.Json(new { format = "hh:mm tt" }))).EnsureSuccessStatusCode();
            // An unsigned client shows that anyone may read the formats, while writes need a
            // sign-in.
            var anonymous = _app.CreateClient();
            Assert.Equal("yyyy-MM-dd", (string)(await GetAsync(anonymous, "dateFormat"))["format"]);
            Assert.Equal("hh:mm tt", (string)(await GetAsync(anonymous, "timeFormat"))["format"]);
            // "HH:mm" is not among the listed date formats, so it is rejected with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PutAsync("api/SystemSettings/dateFormat", AppFixture.Json(new { format = "HH:mm" }))).StatusCode);
            // An anonymous write is turned away with 401 rather than being stored.
            Assert.Equal(HttpStatusCode.Unauthorized, (await anonymous.PutAsync("api/SystemSettings/dateFormat", AppFixture.Json(new { format = "yyyy-MM-dd" }))).StatusCode);
        }

        [Fact]
        public async Task EmailSenderUsesStoredSmtpSettingsOnlyWhileNotificationsAreOn()
        {
            // The using releases the listener's port when the test ends.
            using var smtp = new SmtpListener();
            var client = await _app.SignInAsync();
            (await client.PutAsync("api/SystemSettings/smtp", AppFixture.Json(Smtp(smtp.Port)))).EnsureSuccessStatusCode();
            // The stored port is read back to prove the settings were saved.
            Assert.Equal(smtp.Port, (int)(await GetAsync(client, "smtp"))["port"]);
            // EmailSender is resolved from the app's own services, so it sees the settings just
            // stored through the API.
            using var scope = _app.Services.CreateScope();
            var sender = scope.ServiceProvider.GetRequiredService<EmailSender>();

            (await client.PutAsync("api/SystemSettings/enableemailnotifications", null)).EnsureSuccessStatusCode();
            Assert.True((bool)await GetAsync(client, "enableemailnotifications"));
            await sender.SendAsync(new[] { "on@test.local" }, "Subject on", "<p>Body on</p>");
            // WaitFor throws if no mail to this address arrives within about five seconds; the
            // body text appears in the raw DATA.
            Assert.Contains("Body on", smtp.WaitFor("on@test.local").Data);

            (await client.DeleteAsync("api/SystemSettings/enableemailnotifications")).EnsureSuccessStatusCode();
            Assert.False((bool)await GetAsync(client, "enableemailnotifications"));
            // With notifications off, SendAsync still completes without error.
            await sender.SendAsync(new[] { "off@test.local" }, "Subject off", "Body off");
            Assert.DoesNotContain(smtp.Mails, m => m.To.Contains("off@test.local"));
        }

        [Fact]
        public async Task SmtpTestSendsAMailOrReportsTheFailure()
        {
            using var smtp = new SmtpListener();
            var client = await _app.SignInAsync();
            // The test endpoint takes its settings from the request body rather than from the
            // stored ones.
            var ok = await client.PutAsync("api/SystemSettings/smtp/test", AppFixture.Json(Smtp(smtp.Port)));
            Assert.True((bool)JObject.Parse(await ok.Content.ReadAsStringAsync())["success"]);
            // The test mail is addressed to the sender address given in the body.
            smtp.WaitFor("valvinex@test.local");

            // ClosedPort comes from the fixture. A failed connection is reported as 200 with
            // success false, not as an error status.
            var refused = await client.PutAsync("api/SystemSettings/smtp/test", AppFixture.Json(Smtp(AppFixture.ClosedPort())));
            Assert.Equal(HttpStatusCode.OK, refused.StatusCode);
            Assert.False((bool)JObject.Parse(await refused.Content.ReadAsStringAsync())["success"]);
        }

        [Fact]
        public async Task ServerBaseUrlIsStored()
        {
            var client = await _app.SignInAsync();
            (await client.PutAsync("api/SystemSettings/baseUrl?url=" + Uri.EscapeDataString("http://127.0.0.1:5000/"), null)).EnsureSuccessStatusCode();
            // The base URL comes back as a plain string, not as JSON.
            Assert.Equal("http://127.0.0.1:5000/", await client.GetStringAsync("api/SystemSettings/baseUrl"));
        }

        [Fact]
        public async Task PublicApiIsSwitchedOnAndOff()
        {
            var client = await _app.SignInAsync();
            (await client.PutAsync("api/SystemSettings/api", null)).EnsureSuccessStatusCode();
            Assert.True((bool)await GetAsync(client, "api"));
            (await client.DeleteAsync("api/SystemSettings/api")).EnsureSuccessStatusCode();
            Assert.False((bool)await GetAsync(client, "api"));
        }

        [Fact]
        public async Task ApiTokensAreCreatedListedFoundUpdatedAndDeleted()
        {
            var client = await _app.SignInAsync();
            // The GUID makes the name unique, so the search below can match only this token even
            // in the shared database.
            var name = "token-" + Guid.NewGuid();
            var created = JObject.Parse(await (await client.PostAsync("api/SystemSettings/token", AppFixture.Json(new { name }))).Content.ReadAsStringAsync());
            var id = (int)created["id"];
            // ReadJwtToken only parses the token; no signature is checked here.
            var jwt = new JwtSecurityTokenHandler().ReadJwtToken((string)created["token"]);
            // The token must carry the Integration role and the creating user's login as its id
            // claim.
            Assert.Equal("Integration", jwt.Claims.Single(c => c.Type == "role").Value);
            Assert.Equal("admin", jwt.Claims.Single(c => c.Type == "id").Value);

            Assert.Contains((await GetAsync(client, "tokens")), t => (int)t["id"] == id);
            Assert.Equal(name, (string)(await GetAsync(client, $"token/{id}"))["name"]);
            // The search returns bare ids, not token objects.
            Assert.Equal(new[] { id }, (await GetAsync(client, "tokens/search?name=" + name)).Select(t => (int)t));
            var renamed = await client.PutAsync($"api/SystemSettings/token/{id}", AppFixture.Json(new { id, name = name + "-2" }));
            Assert.Equal(name + "-2", (string)JObject.Parse(await renamed.Content.ReadAsStringAsync())["name"]);
            // An id in the body that differs from the id in the route is rejected with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await client.PutAsync($"api/SystemSettings/token/{id}", AppFixture.Json(new { id = id + 1, name }))).StatusCode);

            var integration = _app.CreateClient();
            integration.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)created["token"]);
            // The integration token is accepted, but its role may not read this setting, so the
            // answer is 403 and not 401.
            Assert.Equal(HttpStatusCode.Forbidden, (await integration.GetAsync("api/SystemSettings/api")).StatusCode);

            (await client.DeleteAsync($"api/SystemSettings/token/{id}")).EnsureSuccessStatusCode();
            // After deletion, the token is gone and looking it up gives 404.
            Assert.Equal(HttpStatusCode.NotFound, (await client.GetAsync($"api/SystemSettings/token/{id}")).StatusCode);
            // Searching under the new name also comes back empty, so the renamed row was removed.
            Assert.Empty(await GetAsync(client, "tokens/search?name=" + name + "-2"));
        }
    }
}
