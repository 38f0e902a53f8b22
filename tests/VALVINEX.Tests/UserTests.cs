/*
 * Exercises the user API end to end against the application fixture: accounts, profiles, role
 * changes, project membership, blocking and removal, saved table configurations, account mails and
 * the refusals on bad requests. Each test creates its own users through CreateUserAsync with a
 * GUID-based address, so tests that share the fixture's database never collide on email. Requests
 * go through HttpClients from the fixture, signed in either with the no-argument SignInAsync (the
 * admin client here) or as a created user with password "pw". JSON answers are read with
 * Newtonsoft's JObject and JArray. Where setup needs rows directly, a scoped AppDbContext writes
 * them, and mail checks run inside MailOnAsync with a local SmtpListener.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;
using static VALVINEX.Tests.AppFixture;

namespace VALVINEX.Tests
{
    /// <summary>
    /// xUnit runs the tests of classes in the "app" collection one after another, not in parallel,
    /// and the class gets the AppFixture through its constructor.
    /// </summary>
    [Collection("app")]
    public class UserTests
    {
        /// <summary>
        /// The running application, used by every test to make clients, sign in and resolve
        /// services.
        /// </summary>
        private readonly AppFixture _app;

        public UserTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Role ids are looked up by name from the roles list rather than hard-coded. First throws
        /// if no role has that name, so a misspelt role fails the test during setup.
        /// </summary>
        private static async Task<int> RoleIdAsync(HttpClient admin, string role) =>
            (int)JArray.Parse(await admin.GetStringAsync("api/User/roles")).First(r => (string)r["name"] == role)["id"];

        /// <summary>
        /// Creates a user with the password "pw" through the API.
        /// </summary>
        private static async Task<(int Id, string Email)> CreateUserAsync(HttpClient admin, string role = "Engineer")
        {
            // The "N" format gives the GUID as 32 hex digits without hyphens, so each call yields
            // an address unique to that call, and repeated runs never hit the duplicate-user
            // check.
            var email = $"u{Guid.NewGuid():N}@test.local";
            // The password goes through Md5, as LoginAsync does with the plain password, which is
            // why later sign-ins with "pw" succeed.
            var response = await admin.PostAsync("api/User", Json(new { email, fullName = "Name " + email, password = Md5("pw"), roleId = await RoleIdAsync(admin, role) }));
            // Fails setup on a non-success status, before any attempt to read an id from an error
            // body.
            response.EnsureSuccessStatusCode();
            // The id comes from the created user in the response body, and the tuple lets callers
            // write a.Id and a.Email.
            return ((int)JObject.Parse(await response.Content.ReadAsStringAsync())["id"], email);
        }

        /// <summary>
        /// Wraps the text in double quotes so the body is a bare JSON string literal for endpoints
        /// that take a string, not an object. The text is not escaped, so it must contain no quotes
        /// or backslashes.
        /// </summary>
        private static StringContent JsonString(string text) => new StringContent($"\"{text}\"", Encoding.UTF8, "application/json");

        /// <summary>
        /// Uses a fresh unauthenticated client and returns the response unchecked, so tests can
        /// inspect the refusal status and message. Tests use SignInAsync instead where sign-in must
        /// succeed.
        /// </summary>
        private Task<HttpResponseMessage> LoginAsync(string login, string password) =>
            _app.CreateClient().PostAsync("api/User/login", Json(new { login, password = Md5(password) }));

        /// <summary>
        /// Awaits the request, throws on any non-success status, then parses the body as any JSON
        /// token, object or array.
        /// </summary>
        private static async Task<JToken> ReadAsync(Task<HttpResponseMessage> request) =>
            JToken.Parse(await (await request).EnsureSuccessStatusCode().Content.ReadAsStringAsync());

        /// <summary>
        /// The quoted-printable body of a received mail, with soft breaks and SMTP dot-stuffing undone.
        /// </summary>
        private static string Body(string data) => Regex.Replace(data, @"=\r?\n\.?", "").Replace("=3D", "=");

        /// <summary>
        /// A new Engineer signs in and sees its own id, permissions and email. The admin's filtered
        /// listing, case-insensitive search and exact lookup by email all find it.
        /// </summary>
        [Fact]
        public async Task CreatedUserSignsInAndIsListedSearchedAndFound()
        {
            // The client from the no-argument sign-in manages users throughout these tests and is
            // called admin.
            var admin = await _app.SignInAsync();
            var (id, email) = await CreateUserAsync(admin);
            var user = await _app.SignInAsync(email, "pw");
            var info = JObject.Parse(await user.GetStringAsync("api/User/info"));
            Assert.Equal(id, (int)info["id"]);
            // permissions holds role names, so an Engineer has exactly the one entry "Engineer".
            Assert.Equal(new[] { "Engineer" }, info["permissions"].Values<string>());
            Assert.Equal(email, (string)JObject.Parse(await user.GetStringAsync("api/User/value"))["email"]);

            // The filter matches the new user and the user with id 1, so the count must be exactly
            // 2. Sorting by id descending puts the new user first, because its id is the higher
            // one.
            var page = JObject.Parse(await admin.GetStringAsync($"api/User/users?$filter=email eq '{email}' or id eq 1&$orderby=id desc&$count=true"));
            Assert.Equal(2, (int)page["count"]);
            // items[0] is therefore the new user, and its role field holds the role name, not the
            // role id.
            Assert.Equal("Engineer", (string)page["items"][0]["role"]);
            // The search term is the upper-cased address, yet the user is still found, so search
            // ignores case.
            Assert.Contains(JArray.Parse(await user.GetStringAsync("api/User/search?term=" + email.ToUpper())), u => (int)u["id"] == id);
            Assert.Equal(id, (int)JObject.Parse(await user.GetStringAsync("api/User/find?email=" + email))["id"]);
        }

        /// <summary>
        /// A Customer edits its own name, phone and mail settings. Only the admin changes its role.
        /// </summary>
        [Fact]
        public async Task UserUpdatesOwnProfileAndNotificationSettingsAdminTheRole()
        {
            var admin = await _app.SignInAsync();
            var (id, email) = await CreateUserAsync(admin, "Customer");
            var user = await _app.SignInAsync(email, "pw");
            // The PUT returns the updated user, so the new fullName is checked from its response.
            Assert.Equal("Renamed", (string)(await ReadAsync(user.PutAsync($"api/User/{id}", Json(new { fullName = "Renamed", phone = "123" }))))["fullName"]);
            (await user.PutAsync($"api/User/{id}/emailnotificationssettings", Json(new { orderNotificationsEnabled = false, packageNotificationsEnabled = true }))).EnsureSuccessStatusCode();
            var info = JObject.Parse(await user.GetStringAsync("api/User/info"));
            Assert.Equal("123", (string)info["phone"]);
            // The settings saved by the previous PUT come back nested in info under
            // emailNotificationsSettings.
            Assert.False((bool)info["emailNotificationsSettings"]["orderNotificationsEnabled"]);

            var engineer = await RoleIdAsync(admin, "Engineer");
            (await admin.PutAsync($"api/User/{id}", Json(new { roleId = engineer }))).EnsureSuccessStatusCode();
            // A fresh sign-in is made after the role change, and the new role shows up in the
            // permissions of that session.
            Assert.Contains("Engineer", (await ReadAsync((await _app.SignInAsync(email, "pw")).GetAsync("api/User/info")))["permissions"].Values<string>());
        }

        /// <summary>
        /// The projects route returns only projects that list the user as a member, and asking for
        /// another user's projects is refused.
        /// </summary>
        [Fact]
        public async Task UserProjectsAreTheProjectsTheUserIsMemberOf()
        {
            // Only the id and email are kept. The admin client is not needed further.
            var (id, email) = await CreateUserAsync(await _app.SignInAsync());
            // The scope owns the AppDbContext and disposes it at the end of the block.
            using (var scope = _app.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
                // The email in the company and project names keeps rows from different runs apart.
                // Both projects share this one company.
                var company = new Company { Name = "C " + email };
                // Only this project has the user as a member, linked through PersonId.
                context.Projects.Add(new Project { Name = "P " + email, ShortName = "P", Company = company, Members = { new ProjectMember { PersonId = id } } });
                // A second project without the user, which must not be returned.
                context.Projects.Add(new Project { Name = "Other " + email, ShortName = "O", Company = company });
                context.SaveChanges();
            }
            var user = await _app.SignInAsync(email, "pw");
            var projects = JArray.Parse(await user.GetStringAsync($"api/User/{id}/projects"));
            // Single fails if the member-less project is returned as well.
            Assert.Equal("P " + email, (string)projects.Single()["name"]);
            // Another user's projects (id 1) are answered with 404, not 403.
            Assert.Equal(HttpStatusCode.NotFound, (await user.GetAsync("api/User/1/projects")).StatusCode);
        }

        [Fact]
        public async Task BlockedUserCannotSignInUntilUnblockedAndRemovedUsersAreGone()
        {
            var admin = await _app.SignInAsync();
            // Two users, so both the single-id and the batch routes for blocking and removal can
            // be tried.
            var a = await CreateUserAsync(admin);
            var b = await CreateUserAsync(admin);
            (await admin.PutAsync($"api/User/block/{a.Id}", null)).EnsureSuccessStatusCode();
            // A blocked user's login is refused with a message that names the block. Only the body
            // text is checked here.
            Assert.Contains("User is blocked", await (await LoginAsync(a.Email, "pw")).Content.ReadAsStringAsync());
            (await admin.PutAsync($"api/User/unblock/{a.Id}", null)).EnsureSuccessStatusCode();
            (await LoginAsync(a.Email, "pw")).EnsureSuccessStatusCode();
            (await admin.PostAsync("api/User/users/block", Json(new[] { a.Id, b.Id }))).EnsureSuccessStatusCode();
            // The batch block takes an array of ids and covers b as well. The refused login shows
            // as 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await LoginAsync(b.Email, "pw")).StatusCode);
            (await admin.PostAsync("api/User/users/unblock", Json(new[] { a.Id, b.Id }))).EnsureSuccessStatusCode();
            (await LoginAsync(b.Email, "pw")).EnsureSuccessStatusCode();

            (await admin.DeleteAsync($"api/User/{a.Id}")).EnsureSuccessStatusCode();
            (await admin.PostAsync("api/User/users/remove", Json(new[] { b.Id }))).EnsureSuccessStatusCode();
            // Users removed singly (a) or through the batch remove route (b) can no longer sign
            // in.
            Assert.Equal(HttpStatusCode.BadRequest, (await LoginAsync(a.Email, "pw")).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, (await LoginAsync(b.Email, "pw")).StatusCode);
            // A filter on both ids counts 0, so removed users are gone from the listing too.
            Assert.Equal(0, (int)JObject.Parse(await admin.GetStringAsync($"api/User/users?$filter=id eq {a.Id} or id eq {b.Id}&$count=true"))["count"]);
        }

        [Fact]
        public async Task TableConfigsAreSavedListedSearchedReadAndDeleted()
        {
            // The test signs in as a brand-new user, so the configs listed below are only the two
            // this user saves.
            var user = await _app.SignInAsync((await CreateUserAsync(await _app.SignInAsync())).Email, "pw");
            // config is sent as a JSON string inside the body, not as a nested object, and the
            // created config's id is kept.
            var id = (int)(await ReadAsync(user.PostAsync("api/User/tableconfig", Json(new { name = "Open orders", type = "Order", config = "{\"columns\":[\"id\"]}" }))))["id"];
            (await user.PostAsync("api/User/tableconfig", Json(new { name = "All packages", type = "Package", config = "{}" }))).EnsureSuccessStatusCode();
            // The stored string comes back exactly as sent.
            Assert.Equal("{\"columns\":[\"id\"]}", (string)JObject.Parse(await user.GetStringAsync($"api/User/tableconfig/{id}"))["config"]);
            // Listing by configType=Order returns only the Order config, not the Package one.
            Assert.Equal(new[] { "Open orders" }, JArray.Parse(await user.GetStringAsync("api/User/tableconfiglist?configType=Order")).Select(c => (string)c["name"]));
            // The term "PACK" matches "All packages" despite the different case.
            Assert.Single(JArray.Parse(await user.GetStringAsync("api/User/tableconfig/search?configType=Package&term=PACK")));
            // Search stays within the given type: "orders" appears only in the name of the Order
            // config, so no Package config matches.
            Assert.Empty(JArray.Parse(await user.GetStringAsync("api/User/tableconfig/search?configType=Package&term=orders")));
            (await user.DeleteAsync($"api/User/tableconfig/{id}")).EnsureSuccessStatusCode();
            Assert.Empty(JArray.Parse(await user.GetStringAsync("api/User/tableconfiglist?configType=Order")));
        }

        [Fact]
        public async Task AccountMailsArriveAndForgottenPasswordIsResetWithTheMailedToken()
        {
            // The listener's Port is passed to MailOnAsync, and the listener is disposed when the
            // test ends.
            using var smtp = new SmtpListener();
            var admin = await _app.SignInAsync();
            await AppFixture.MailOnAsync(admin, smtp.Port, async () =>
            {
                var (id, email) = await CreateUserAsync(admin);
                // Each WaitFor pairs the recipient with the Subject header that the mail must
                // carry.
                smtp.WaitFor(email, "Subject: User created");
                (await admin.PutAsync($"api/User/{id}", Json(new { phone = "555-0199" }))).EnsureSuccessStatusCode();
                // The change mail includes the new phone. Body undoes quoted-printable soft
                // breaks, so a number split across a line still matches.
                Assert.Contains("555-0199", Body(smtp.WaitFor(email, "Subject: User changed").Data));
                var user = await _app.SignInAsync(email, "pw");
                (await user.PutAsync($"api/User/{id}/password", Json(new { oldPassword = Md5("pw"), newPassword = Md5("pw2") }))).EnsureSuccessStatusCode();
                smtp.WaitFor(email, "Subject: Change password");
                // Clearing the mails already received means the next "Change password" match can
                // only be the reset mail, not the mail sent for the password change just above.
                smtp.Mails.Clear();

                (await _app.CreateClient().PostAsync("api/User/forgotPassword", JsonString(email))).EnsureSuccessStatusCode();
                // The token is read from the token= parameter in the mail. The character class
                // takes word characters, hyphens and the dots between JWT segments.
                var token = Regex.Match(Body(smtp.WaitFor(email, "Subject: Change password").Data), @"token=([\w\-\.]+)").Groups[1].Value;
                // The token is parsed without validation, only to read its claims and expiry.
                var jwt = new JwtSecurityToken(token);
                Assert.Equal("ResetPassword", jwt.Claims.Single(c => c.Type == "role").Value);
                // The token must expire between now and one hour from now.
                Assert.InRange(jwt.ValidTo, DateTime.UtcNow, DateTime.UtcNow.AddHours(1));
                var reset = _app.CreateClient();
                // This client authenticates only with the reset token.
                reset.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                // The reset token does not open ordinary endpoints: info answers 403.
                Assert.Equal(HttpStatusCode.Forbidden, (await reset.GetAsync("api/User/info")).StatusCode);
                // The token cannot reset another user's password: id 1 answers 404.
                Assert.Equal(HttpStatusCode.NotFound, (await reset.PutAsync("api/User/1/resetPassword", JsonString(Md5("pw3")))).StatusCode);
                (await reset.PutAsync($"api/User/{id}/resetPassword", JsonString(Md5("pw3")))).EnsureSuccessStatusCode();
                // Signing in with "pw3" confirms that the reset took effect.
                await _app.SignInAsync(email, "pw3");

                (await admin.DeleteAsync($"api/User/{id}")).EnsureSuccessStatusCode();
                smtp.WaitFor(email, "Subject: User removed");
            });
        }

        [Fact]
        public async Task RefusesDuplicatesWrongPasswordForeignChangesAndSelfRemoval()
        {
            var admin = await _app.SignInAsync();
            var (id, email) = await CreateUserAsync(admin);
            var other = await CreateUserAsync(admin);
            var user = await _app.SignInAsync(email, "pw");
            // A second create with an existing email is refused with a message naming the
            // duplicate.
            var duplicate = await admin.PostAsync("api/User", Json(new { email, fullName = "x", password = Md5("x"), roleId = await RoleIdAsync(admin, "Engineer") }));
            Assert.Contains("User already exists", await duplicate.Content.ReadAsStringAsync());
            // A user may not take another user's email through its own profile, and this is
            // answered with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await user.PutAsync($"api/User/{id}", Json(new { email = other.Email }))).StatusCode);
            var wrong = await user.PutAsync($"api/User/{id}/password", Json(new { oldPassword = Md5("bad"), newPassword = Md5("x") }));
            // A wrong oldPassword is refused with a message naming it.
            Assert.Contains("Wrong password", await wrong.Content.ReadAsStringAsync());
            // Changing another user's password answers 404, even without an oldPassword.
            Assert.Equal(HttpStatusCode.NotFound, (await user.PutAsync($"api/User/{other.Id}/password", Json(new { newPassword = Md5("x") }))).StatusCode);
            // A user raising its own role to Administrator through the profile PUT also gets 404.
            Assert.Equal(HttpStatusCode.NotFound, (await user.PutAsync($"api/User/{id}", Json(new { roleId = await RoleIdAsync(admin, "Administrator") }))).StatusCode);

            var config = (int)(await ReadAsync(user.PostAsync("api/User/tableconfig", Json(new { name = "mine", type = "Order", config = "{}" }))))["id"];
            var stranger = await _app.SignInAsync(other.Email, "pw");
            // Another user can neither read nor delete this config, and both attempts answer 404.
            Assert.Equal(HttpStatusCode.NotFound, (await stranger.GetAsync($"api/User/tableconfig/{config}")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await stranger.DeleteAsync($"api/User/tableconfig/{config}")).StatusCode);

            // The admin's own id comes from info, so that self-removal and self-blocking can be
            // tried.
            var adminId = (int)JObject.Parse(await admin.GetStringAsync("api/User/info"))["id"];
            Assert.Contains("You cannot remove yourself", await (await admin.DeleteAsync($"api/User/{adminId}")).Content.ReadAsStringAsync());
            Assert.Contains("You cannot block yourself", await (await admin.PutAsync($"api/User/block/{adminId}", null)).Content.ReadAsStringAsync());
        }
    }
}
