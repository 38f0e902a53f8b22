/*
 * Checks the program's command-line modes and the running app through one shared AppFixture. The
 * collection definition makes every class marked [Collection("app")] share that fixture and run
 * one after another, so data made by one test, such as users and settings, stays visible to the
 * others. Tests call Program.Main directly with switches and check the exit codes. They then read
 * the results back over HTTP, with clients from the fixture, or through a scoped AppDbContext.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    /// <summary>
    /// xUnit creates AppFixture once for all classes in this collection and disposes it after the
    /// last one.
    /// </summary>
    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture>
    {
    }

    [Collection("app")]
    public class StartupTests
    {
        private readonly AppFixture _app;

        /// <summary>
        /// xUnit injects the shared fixture instance here.
        /// </summary>
        public StartupTests(AppFixture app)
        {
            _app = app;
        }

        [Fact]
        public async Task InitDbMigratesAndSeedsRoles()
        {
            // Exit code 0 means success. The roles endpoint must then list exactly these four
            // roles, in this order.
            Assert.Equal(0, Program.Main(new[] { "--InitDB" }));
            var roles = await (await _app.SignInAsync()).GetStringAsync("api/User/roles");
            Assert.Equal(new[] { "Supervisor", "Administrator", "Engineer", "Customer" }, JArray.Parse(roles).Select(r => (string)r["name"]));
        }

        [Fact]
        public void AddUserAddsOneSupervisorAndNeedsBothArguments()
        {
            // Running the same user twice still returns 0, and the Single check below shows the
            // second run adds no second role link.
            Assert.Equal(0, Program.Main(new[] { "--AddUser", "twice", "pw" }));
            Assert.Equal(0, Program.Main(new[] { "--AddUser", "twice", "pw" }));
            // Leaving out the password makes Main return 1.
            Assert.Equal(1, Program.Main(new[] { "--AddUser", "twice" }));
            // The scope owns the context and disposes it when the test ends.
            using var scope = _app.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            // Single fails if the login has no role link or more than one.
            Assert.Equal("Supervisor", context.PersonRoles.Where(pr => pr.Person.Logon.Login == "twice").Select(pr => pr.Role.RoleName).Single());
        }

        [Fact]
        public async Task ServesServerInfoAndSwagger()
        {
            // The client from CreateClient carries no sign-in, so these endpoints must answer
            // anonymous requests.
            var client = _app.CreateClient();
            var info = JObject.Parse(await client.GetStringAsync("api/Server/info"));
            Assert.Equal("2.2.0.0", (string)info["compatibilityVersion"]);
            Assert.False(string.IsNullOrEmpty((string)info["serverVersion"]));
            Assert.Contains("/api/v1/projects", await client.GetStringAsync("swagger/v1/swagger.json"));
            Assert.Equal(HttpStatusCode.OK, (await client.GetAsync("swagger/index.html")).StatusCode);
        }

        [Fact]
        public void ServiceModeTakesContentRootFromBinaries()
        {
            // Build composes the host without running it, which is enough to inspect its
            // environment.
            using var host = Program.CreateWebHostBuilder(new[] { "--Service" }).Build();
            // Trailing slashes are trimmed because one path may end with a separator while the
            // other does not.
            Assert.Equal(AppContext.BaseDirectory.TrimEnd('/'), host.Services.GetRequiredService<IHostEnvironment>().ContentRootPath.TrimEnd('/'));
        }

        [Fact]
        public async Task LoginRenewAndInfo()
        {
            var client = await _app.SignInAsync();
            var info = JObject.Parse(await client.GetStringAsync("api/User/info"));
            Assert.Equal("admin", (string)info["email"]);
            // Permissions are expected to include the user's role name.
            Assert.Contains("Supervisor", info["permissions"].Values<string>());
            Assert.False(string.IsNullOrEmpty((string)JObject.Parse(await client.GetStringAsync("api/User/renew"))["token"]));

            // The fixture's Md5 helper hashes the password before it is sent. A wrong password
            // yields 400 with a message, not 401.
            var wrong = await _app.CreateClient().PostAsync("api/User/login", AppFixture.Json(new { login = "admin", password = AppFixture.Md5("nope") }));
            Assert.Equal(HttpStatusCode.BadRequest, wrong.StatusCode);
            Assert.Equal("Wrong user name or password", (string)JObject.Parse(await wrong.Content.ReadAsStringAsync())["message"]);
            // A fresh client has no token, so the info endpoint refuses it with 401.
            Assert.Equal(HttpStatusCode.Unauthorized, (await _app.CreateClient().GetAsync("api/User/info")).StatusCode);
        }

        [Fact]
        public async Task LicenceStandInRefusesEveryKeyAndModulesAnswerForbidden()
        {
            var client = await _app.SignInAsync();
            // The default signed-in client sees no active licence.
            Assert.False((bool)JObject.Parse(await client.GetStringAsync("api/License"))["isActive"]);
            var set = await client.PostAsync("api/License", AppFixture.Json(new { licenseKey = "AAAA-BBBB-CCCC" }));
            Assert.Equal(HttpStatusCode.BadRequest, set.StatusCode);
            Assert.Contains("License key is invalid", await set.Content.ReadAsStringAsync());
            // Deleting succeeds even though no key was ever accepted.
            Assert.Equal(HttpStatusCode.OK, (await client.DeleteAsync("api/License")).StatusCode);
            // Forbidden, and not NotFound, for Order/1 shows that the licence check alone decides
            // these answers.
            foreach (var url in new[] { "api/Order/1", "api/Dashboard/completed", "api/Package" })
                Assert.Equal(HttpStatusCode.Forbidden, (await client.GetAsync(url)).StatusCode);
            // Only a refusal with 403 fails here; any other status from the licensed client
            // passes.
            Assert.NotEqual(HttpStatusCode.Forbidden, (await (await _app.SignInAsync(licensed: true)).GetAsync("api/Package")).StatusCode);
        }
    }
}
