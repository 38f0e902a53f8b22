/*
 * Runs the search endpoints on two copies of the program. The nested PostgreSqlFixture builds a
 * PostgreSQL-backed copy where search works, and the shared default AppFixture runs the copy where
 * search is refused. The PostgreSQL fixture overrides the database settings, creates its
 * Supervisor user on demand and drops its own database when disposed. The main test seeds a
 * project with two orders and a package through the fixture's DbContext, then queries over HTTP
 * with different scopes, pages and project filters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.User;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    [Collection("app")]
    public class SearchTests : IClassFixture<SearchTests.PostgreSqlFixture>
    {
        /// <summary>
        /// The program on PostgreSQL (127.0.0.1, a database of its own, dropped at the end) with a Supervisor "pgadmin".
        /// </summary>
        public class PostgreSqlFixture : AppFixture
        {
            /// <summary>
            /// The GUID gives each fixture instance a database of its own, which DisposeAsync drops
            /// at the end.
            /// </summary>
            private readonly string _connection = $"Host=127.0.0.1;Port=5432;Database=valvinex_tests_{Guid.NewGuid():N};Username=valvinex;Password=valvinex";

            protected override void ConfigureWebHost(IWebHostBuilder builder)
            {
                // The base settings go first, so the in-memory source added after them wins for
                // the two keys it sets.
                base.ConfigureWebHost(builder);
                builder.ConfigureAppConfiguration(c => c.AddInMemoryCollection(new Dictionary<string, string>
                {
                    ["ApplicationData:DatabaseType"] = "PostgreSQL",
                    ["ConnectionStrings:PostgreSQL"] = _connection
                }));
            }

            public async Task<HttpClient> AdminAsync()
            {
                using (var scope = Services.CreateScope())
                {
                    var users = scope.ServiceProvider.GetRequiredService<IUserService>();
                    var role = (await users.GetRoles()).First(r => r.Name == "Supervisor");
                    // The user is created only when missing, so later calls on the shared fixture
                    // reuse the same account.
                    if (!users.IsUserExist("pgadmin"))
                        await users.CreateUser(new UserData { Email = "pgadmin", FullName = "pgadmin", Password = Md5("secret"), RoleId = role.Id });
                }
                return await SignInAsync("pgadmin");
            }

            public override async ValueTask DisposeAsync()
            {
                await base.DisposeAsync();
                // A separate context is built from the same connection string, so the drop does
                // not depend on the app's own services.
                using var context = new NpgsqlAppDbContext(new DbContextOptionsBuilder<NpgsqlAppDbContext>().UseNpgsql(_connection).Options);
                await context.Database.EnsureDeletedAsync();
            }
        }

        private readonly AppFixture _app;
        private readonly PostgreSqlFixture _pg;

        public SearchTests(AppFixture app, PostgreSqlFixture pg)
        {
            _app = app;
            _pg = pg;
        }

        [Fact]
        public async Task SearchFindsOrdersPackagesAndProjectsNarrowedAndPagedOnPostgreSql()
        {
            var client = await _pg.AdminAsync();
            using (var scope = _pg.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
                var project = new Project { Name = "Haystack", ShortName = "HS", Company = new Company { Name = "C" }, CreateDate = DateTime.Now };
                var title = new AttTemplate { Name = "Title", ObjTemplate = new ObjTemplate() };
                var status = new OrderStatus { Name = "New" };
                // The type shares the Title attribute's template, so the order values below point
                // at an attribute of this type.
                var type = new OrderType { Project = project, Name = "T", ObjTemplate = title.ObjTemplate, Statuses = { status } };
                TabOrder Order(int number, string text) => new TabOrder { Number = number, Project = project, OrderType = type, Status = status, Created = DateTime.Now,
                    Values = { new OrderAttributeValue { Attribute = title, Value = $"\"{text}\"" } } };
                var admin = await scope.ServiceProvider.GetRequiredService<IUserService>().GetUserIdAsync("pgadmin");
                context.AddRange(Order(1, "Find the Needle"), Order(2, "Nothing"), new Package { Number = 1, Name = "needle kit", Project = project, CreatedById = admin, Created = DateTime.Now });
                await context.SaveChangesAsync();
            }

            // The phrase is upper case while the data holds "Needle" and "needle", so each match
            // also shows that search ignores case.
            async Task<JToken> Search(string query) => JToken.Parse(await client.GetStringAsync("api/Search?phrase=NEEDLE" + query));
            var all = await Search("");
            // "Nothing" does not match, and the order is listed ahead of the package.
            Assert.Equal((2, "order,package"), ((int)all["totalCount"], string.Join(",", all["items"].Select(i => (string)i["type"]))));
            Assert.Equal("needle kit", (string)(await Search("&scope=packages"))["items"].Single()["name"]);
            var page = await Search("&offset=1&limit=1");
            // With offset 1 and limit 1, totalCount stays 2, so it counts all matches, not just
            // the page; skipping the order leaves the package.
            Assert.Equal((2, "package"), ((int)page["totalCount"], (string)page["items"].Single()["type"]));
            // Narrowing to a different project id leaves no matches.
            Assert.Equal(0, (int)(await Search($"&projectId={(int)all["items"][0]["projectId"] + 1}"))["totalCount"]);
            // "hays" matches the start of the project name when the scope is projects.
            Assert.Equal("Haystack", (string)JToken.Parse(await client.GetStringAsync("api/Search?phrase=hays&scope=projects"))["items"].Single()["project"]);
            Assert.Equal("true", await client.GetStringAsync("api/Search/isenabled"));
        }

        [Fact]
        public async Task SearchIsRefusedOnSqlite()
        {
            var client = await _app.SignInAsync();
            // On the default fixture, search reports itself off and answers a query with 400.
            Assert.Equal("false", await client.GetStringAsync("api/Search/isenabled"));
            Assert.Equal(HttpStatusCode.BadRequest, (await client.GetAsync("api/Search?phrase=x")).StatusCode);
        }
    }
}
