/*
 * Hosts the application monitor in memory for integration tests. The static constructor points the
 * app at a per-run temp folder through environment variables before any host is built. SignInAsync
 * makes sure the admin user exists, logs in with an MD5 of the password, and returns a client
 * carrying the bearer token. Db, MailOnAsync, ClosedPort and Json help tests arrange data and
 * requests, and the Licensed factory replaces the licence service with ActiveLicenseService.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.AspNetCore.TestHost;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    /// <summary>
    /// One test host over a fresh SQLite file, started through Program.Main, with the Supervisor "admin" that --AddUser makes.
    /// </summary>
    public class AppFixture : WebApplicationFactory<Program>
    {
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "valvinex-tests-" + Guid.NewGuid().ToString("N"));

        static AppFixture()
        {
            Directory.CreateDirectory(DataFolder);
            // In ASP.NET Core's environment-variable configuration a double underscore stands for
            // the ':' section separator, so this sets ConnectionStrings:Sqlite, and the lines
            // below set keys in the same way.
            Environment.SetEnvironmentVariable("ConnectionStrings__Sqlite", "Data Source=" + Path.Combine(DataFolder, "test.db"));
            // Licence checking is off for the default host; only the Licensed factory brings an
            // active licence back in.
            Environment.SetEnvironmentVariable("LicenseCheckServiceSettings__EnableLicenseChecking", "false");
            Environment.SetEnvironmentVariable("Logging__PathFormat", Path.Combine(DataFolder, "log-{Date}.txt"));
            // Makes .NET file watchers poll for changes instead of relying on the operating
            // system's change notifications.
            Environment.SetEnvironmentVariable("DOTNET_USE_POLLING_FILE_WATCHER", "1");
        }

        /// <summary>
        /// Applied when the host is built, which WebApplicationFactory does once, on first use;
        /// setting it after a client or Services has been used does not affect that host.
        /// </summary>
        public Action<IServiceCollection> TestServices { get; set; }

        protected override void ConfigureWebHost(IWebHostBuilder builder)
        {
            // The content root is the test output folder, so the host's content files are looked
            // up there.
            builder.UseContentRoot(AppContext.BaseDirectory);
            builder.ConfigureServices(services => TestServices?.Invoke(services));
        }

        public static string Md5(string text)
        {
            using var md5 = MD5.Create();
            // Gives lowercase hex of the ASCII bytes, 32 characters, e.g. for "secret".
            // Encoding.ASCII turns characters outside ASCII into '?', so such passwords all hash
            // alike.
            return string.Concat(md5.ComputeHash(Encoding.ASCII.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        private WebApplicationFactory<Program> _licensed;
        /// <summary>
        /// Set only when adding the admin succeeded, so a failed attempt is retried on the next
        /// sign-in as admin.
        /// </summary>
        private bool _adminAdded;

        /// <summary>
        /// The same program whose test host registers its own active licence, so tests begin behind the licence check.
        /// </summary>
        public WebApplicationFactory<Program> Licensed => _licensed ??= WithWebHostBuilder(b =>
            b.ConfigureTestServices(s => s.AddSingleton<ILicenseService, ActiveLicenseService>()));

        public async Task<HttpClient> SignInAsync(string login = "admin", string password = "secret", bool licensed = false)
        {
            if (login == "admin" && !_adminAdded)
                _adminAdded = Program.Main(new[] { "--AddUser", "admin", "secret" }) == 0;
            // Each call makes a new client, so the token set below belongs to this client alone.
            var client = licensed ? Licensed.CreateClient() : CreateClient();
            var response = await client.PostAsync("api/User/login", Json(new { login, password = Md5(password) }));
            response.EnsureSuccessStatusCode();
            // The login response must be JSON with a token property; without one, this line
            // throws.
            var token = JObject.Parse(await response.Content.ReadAsStringAsync())["token"].ToString();
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return client;
        }

        /// <summary>
        /// Runs the action on the test host's database and saves what it changed.
        /// </summary>
        public T Db<T>(Func<AppDbContext, T> action)
        {
            using var scope = Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            var result = action(context);
            // Changes are saved after the action and before the scope is disposed, so the action
            // must return a materialised result: a query still bound to the context fails once the
            // scope ends.
            context.SaveChanges();
            return result;
        }

        /// <summary>
        /// Runs the action with e-mail notifications on, sent to the SMTP server on 127.0.0.1 at the port.
        /// </summary>
        public static async Task MailOnAsync(HttpClient admin, int port, Func<Task> action)
        {
            (await admin.PutAsync("api/SystemSettings/smtp", Json(new { host = "127.0.0.1", port, senderEmail = "valvinex@test.local" }))).EnsureSuccessStatusCode();
            (await admin.PutAsync("api/SystemSettings/enableemailnotifications", null)).EnsureSuccessStatusCode();
            try
            {
                await action();
            }
            finally
            {
                // Notifications are switched off again even when the action throws; the SMTP
                // settings stay as set.
                await admin.DeleteAsync("api/SystemSettings/enableemailnotifications");
            }
        }

        public static int ClosedPort()
        {
            // Binding to port 0 makes the system pick a free port; stopping the listener right
            // away leaves nothing listening on it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Property names of the object are sent exactly as written, so the anonymous objects above
        /// produce the lowercase names the API is called with.
        /// </summary>
        public static StringContent Json(object body) => new StringContent(JToken.FromObject(body).ToString(), Encoding.UTF8, "application/json");
    }

    /// <summary>
    /// Every licence query answers active with orders and packages enabled and module flags 3.
    /// SetLicense ignores its key and user and returns that same licence, and RemoveLicense does
    /// nothing.
    /// </summary>
    public class ActiveLicenseService : ILicenseService
    {
        public LicenseDto GetLicense() => new LicenseDto { IsActive = true, IsOrderEnabled = true, IsPackageEnabled = true, ModuleFlags = 3 };
        public bool IsOrderEnabled() => true;
        public bool IsPackageEnabled() => true;
        public LicenseDto SetLicense(string licenseKey, int userId) => GetLicense();
        public void RemoveLicense() { }
    }
}
