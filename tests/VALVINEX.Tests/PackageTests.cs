/*
 * Exercises the package endpoints end to end against the shared application fixture: creation and
 * numbering, folders, history, value lookups, partial updates, deliveries, background removal,
 * order links and refused requests. Every test first calls ClientAsync, which signs in and stores
 * the HttpClient in _client. On its first call only, ClientAsync also seeds the database through
 * AppDbContext. Send and Call then issue requests on that client, with Call requiring success and
 * parsing the JSON body, while CreateAsync builds the create body around the seeded project.
 * Because _seed is static, all tests share one seeded company, project, order and pair of
 * repository folders.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    /// <summary>
    /// A company with a project whose package template has Title (required), Author (user) and Notes (hidden), whose
    /// folder template is Source/Scripts and Docs, with share repositories (operational and delivery) in temporary
    /// folders, and an order of the project with a Title.
    /// </summary>
    [Collection("app")]
    public class PackageTests
    {
        /// <summary>
        /// Static because xUnit builds a new instance for every test; the default tuple, whose
        /// Project is 0, marks that nothing has been seeded yet.
        /// </summary>
        private static (int Company, int Project, int Order, string Operational, string Delivery) _seed;
        private readonly AppFixture _app;
        /// <summary>
        /// Set by ClientAsync and read by Send, so a test must call ClientAsync before any request;
        /// signing in again replaces the client for all later calls.
        /// </summary>
        private HttpClient _client;

        public PackageTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs in with licensed: true before seeding, so if sign-in throws, _seed stays empty and
        /// the next test tries again.
        /// </summary>
        private async Task<HttpClient> ClientAsync(string login = "admin", string password = "secret")
        {
            _client = await _app.SignInAsync(login, password, licensed: true);
            if (_seed.Project == 0)
                _seed = Seed();
            return _client;
        }

        /// <summary>
        /// Saves twice because the first SaveChanges assigns the ids of the package template and
        /// the project. The folders, repositories and order type need that project id as ProjectId,
        /// and PackageTemplateId needs the template id. The second save persists that tracked
        /// assignment together with everything else.
        /// </summary>
        private (int, int, int, string, string) Seed()
        {
            using var scope = _app.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            var template = new ObjTemplate();
            template.Attributes.Add(new AttTemplate { Name = "Title", DisplayName = "Title", IsRequired = true });
            template.Attributes.Add(new AttTemplate { Name = "Author", Type = AttributeType.User });
            template.Attributes.Add(new AttTemplate { Name = "Notes", IsHidden = true, DefaultValue = "none" });
            var company = new Company { Name = "Packages " + Guid.NewGuid() };
            var project = new Project { Name = "P", ShortName = "P", PackagePrefix = "PKG", Company = company, CreateDate = DateTime.UtcNow };
            context.AddRange(template, project);
            context.SaveChanges();
            project.PackageTemplateId = template.Id;
            // Scripts is added as a child of Source, which the tests see as the folder name
            // Source/Scripts.
            var source = new PackageFolder { ProjectId = project.Id, Name = "Source" };
            source.Folders.Add(new PackageFolder { ProjectId = project.Id, Name = "Scripts" });
            context.AddRange(source, new PackageFolder { ProjectId = project.Id, Name = "Docs" });
            // Each call creates a new empty folder named by a GUID under AppFixture.DataFolder, so
            // each seeding gets its own operational and delivery trees.
            string Folder() => Directory.CreateDirectory(Path.Combine(AppFixture.DataFolder, Guid.NewGuid().ToString("N"))).FullName;
            var operational = new NetworkShareRepository { ProjectId = project.Id, Type = RepositoryType.Operational, Name = "op", Path = Folder() };
            var delivery = new NetworkShareRepository { ProjectId = project.Id, Type = RepositoryType.Delivery, Name = "del", Path = Folder() };
            var orderTemplate = new ObjTemplate();
            var title = new AttTemplate { Name = "Title", ObjTemplate = orderTemplate };
            var status = new OrderStatus { Name = "New" };
            var type = new OrderType { ProjectId = project.Id, Name = "T", ObjTemplate = orderTemplate, Statuses = { status } };
            var order = new TabOrder { Number = 1, ProjectId = project.Id, OrderType = type, Status = status, Created = DateTime.UtcNow, CreatedById = 1 };
            // Stored as a JSON string literal with its quotes; the from-order test expects it back
            // as the plain text From order.
            order.Values.Add(new OrderAttributeValue { Attribute = title, Value = "\"From order\"" });
            context.AddRange(operational, delivery, order);
            context.SaveChanges();
            return (company.Id, project.Id, order.Id, operational.Path, delivery.Path);
        }

        private async Task<HttpResponseMessage> Send(string method, string url, object body = null)
        {
            // Calls without a body send no content at all rather than an empty JSON body.
            return await _client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = body == null ? null : AppFixture.Json(body) });
        }

        private async Task<JToken> Call(string method, string url, object body = null)
        {
            var response = await Send(method, url, body);
            // The response text is the assertion message, so a failed call shows the server's
            // error.
            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            var text = await response.Content.ReadAsStringAsync();
            // An empty body, as from most DELETE calls, yields null instead of a parse error.
            return text.Length == 0 ? null : JToken.Parse(text);
        }

        /// <summary>
        /// Fills every general field so the lookup test can find MSI, Win11, x64 and No. values
        /// replaces the attribute section, which otherwise holds only the required Title. query
        /// carries extras such as ?order=.
        /// </summary>
        private async Task<JToken> CreateAsync(string name = "Pkg", object values = null, string query = "")
        {
            return await Call("POST", "api/Package" + query, new
            {
                general = new { projectId = _seed.Project, name, packagingTechnology = "MSI", supportedOs = "Win11", architecture = "x64", reboot = "No" },
                package = values ?? new { Title = "T1" }
            });
        }

        [Fact]
        public async Task PackageIsCreatedNumberedWithFoldersAndRead()
        {
            await ClientAsync();
            var package = await CreateAsync();
            var id = (int)package["id"];
            // Notes is not sent but comes back with its template default none; creation returns it
            // although it is hidden.
            Assert.Equal(("T1", "none"), ((string)package["package"]["Title"], (string)package["package"]["Notes"]));
            // Nested template folders are reported by their path joined with a slash, listed as
            // Docs, Source, Source/Scripts.
            Assert.Equal(new[] { "Docs", "Source", "Source/Scripts" }, package["folders"].Select(f => (string)f["name"]));
            // The working folder is named from the project's PackagePrefix and the package number,
            // and is created in the operational repository with the whole template tree.
            var path = Path.Combine(_seed.Operational, $"PKG{package["number"]}");
            Assert.True(Directory.Exists(Path.Combine(path, "Source", "Scripts")));
            // Numbers run per project, so the next package gets the first number plus one.
            Assert.Equal((int)package["number"] + 1, (int)(await CreateAsync())["number"]);

            Assert.Equal("Pkg", (string)(await Call("GET", $"api/Package/{id}/data"))["general"]["name"]);
            // The info view leaves out the hidden Notes attribute, which the data view still
            // carries.
            Assert.Null((await Call("GET", $"api/Package/{id}/info"))["package"]["Notes"]);
            Assert.Equal(path, (string)(await Call("GET", $"api/Package/{id}/repository"))["path"]);
            // base is keyed by project id and returns only Title, the template's one required
            // attribute; attributes is keyed by package id and returns all three.
            Assert.Equal(new[] { "Title" }, (await Call("GET", $"api/Package/{_seed.Project}/base")).Select(a => (string)a["name"]));
            Assert.Equal(3, (await Call("GET", $"api/Package/{id}/attributes")).Count());
        }

        [Fact]
        public async Task PackageOfAProjectMadeThroughTheApiHasItsNameAndTechnologyAsNameAndTypeWhicheverIsChanged()
        {
            await ClientAsync();
            var unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            // A project made through the API gets its own package template, whose Name and Type
            // attributes mirror the general name and packaging technology.
            var project = await Call("POST", "api/Project", new { name = "P" + unique, shortName = "S" + unique, packagePrefix = "X" + unique, companyName = "C" + unique });
            var package = await Call("POST", "api/Package", new { general = new { projectId = (int)project["id"], name = "Viewer", packagingTechnology = "MSIX" }, package = new { } });
            Assert.Equal(("Viewer", "MSIX"), ((string)package["package"]["Name"], (string)package["package"]["Type"]));

            package = await Call("PUT", $"api/Package/{package["id"]}", new { general = new { name = "Chromium", packagingTechnology = "APPX" } });
            // Changing the general section updates the mirrored attributes.
            Assert.Equal(("Chromium", "APPX"), ((string)package["package"]["Name"], (string)package["package"]["Type"]));
            package = await Call("PUT", $"api/Package/{package["id"]}", new { package = new { Name = "Edge" } });
            // Changing only the Name attribute updates the general name, while the technology
            // stays APPX.
            Assert.Equal(("Edge", "APPX"), ((string)package["general"]["name"], (string)package["general"]["packagingTechnology"]));
        }

        [Fact]
        public async Task PackageCreationChangesAndRemovalAreKeptInHistory()
        {
            await ClientAsync();
            var package = await CreateAsync();
            var id = (int)package["id"];
            // Name is sent unchanged as Pkg, so only Reboot and Title should produce history
            // entries.
            await Call("PUT", $"api/Package/{id}", new { general = new { name = "Pkg", reboot = "Yes" }, package = new { Title = "T2" } });
            // Removes only the operational folder; removal runs in the background and is polled
            // below.
            await Call("DELETE", $"api/Package/{id}?operational=true&delivery=false");
            // Polls rstatus up to 100 times, 100 ms apart, for about ten seconds, until it reads
            // Completed. On timeout the loop just ends and the history assertion decides the test.
            for (var i = 0; i < 100 && (await Call("GET", $"api/Package/{id}/rstatus"))["status"].ToObject<RemovingStatus>() != RemovingStatus.Completed; i++)
                await Task.Delay(100);
            // History comes back newest first. The Created entry carries the package number as its
            // new value, and Removed has neither a name nor a value.
            var expected = new[] { (HistoryAction.Removed, null, null), (HistoryAction.AttributeChanged, "Title", "T2"), (HistoryAction.AttributeChanged, "Reboot", "Yes"), (HistoryAction.Created, null, (string)package["number"]) };
            Assert.Equal(expected, (await Call("GET", $"api/History/{id}?type=2"))["items"].Select(h => ((HistoryAction)(int)h["action"], (string)h["name"], (string)h["newValue"])));
        }

        [Fact]
        public async Task PackagesAreListedAndTheirValuesCollected()
        {
            await ClientAsync();
            // Author is a user attribute sent as an object with id, name and email; the authors
            // lookup later returns its name.
            var package = await CreateAsync("Listed", new { Title = "T", Author = new { id = 1, name = "Ann", email = "a@x" } });
            // OData filter on project and name with $count, so the result holds the items plus a
            // total of exactly one.
            var list = await Call("GET", $"api/Package?$filter=ProjectId eq {_seed.Project} and Name eq 'Listed'&$count=true");
            Assert.Equal(((int)package["id"], 1), ((int)list["items"].Single()["id"], (int)list["count"]));
            // client is keyed by company id and returns that company's packages.
            Assert.Contains((int)package["id"], (await Call("GET", $"api/Package/client/{_seed.Company}")).Select(p => (int)p["id"]));
            Assert.Contains(_seed.Project, (await Call("GET", "api/Package/projects")).Select(p => (int)p["id"]));

            // Each lookup below is scoped by company and project and returns values used in their
            // packages, here the ones CreateAsync fills in.
            var filter = $"?organizationId={_seed.Company}&projectId={_seed.Project}";
            Assert.Contains("MSI", (await Call("GET", "api/Package/packagingTechnologies" + filter)).Values<string>());
            Assert.Contains("Win11", (await Call("GET", "api/Package/supportedOs" + filter)).Values<string>());
            Assert.Contains("x64", (await Call("GET", "api/Package/architectures" + filter)).Values<string>());
            Assert.Contains("No", (await Call("GET", "api/Package/rebootes" + filter)).Values<string>());
            Assert.Contains("Ann", (await Call("GET", "api/Package/authors" + filter)).Values<string>());
        }

        [Fact]
        public async Task PackageIsUpdatedOnlyInTheFieldsSentAndItsFolderFlagsSet()
        {
            await ClientAsync();
            var id = (int)(await CreateAsync())["id"];
            // Partial update: only reboot and Notes are sent, and the name and Title from creation
            // must survive.
            var package = await Call("PUT", $"api/Package/{id}", new { general = new { reboot = "Yes" }, package = new { Notes = "n" } });
            Assert.Equal(("Pkg", "Yes", "T1", "n"), ((string)package["general"]["name"], (string)package["general"]["reboot"],
                (string)package["package"]["Title"], (string)package["package"]["Notes"]));

            package = await Call("PUT", $"api/Package/{id}/foldersflags", new[] { new { name = "Docs", isDelivered = false } });
            // foldersflags addresses folders by name; Docs is now excluded from delivery.
            Assert.False((bool)package["folders"].First(f => (string)f["name"] == "Docs")["isDelivered"]);
        }

        [Fact]
        public async Task DeliveriesCopyTheDeliveredFoldersAndTheirFilesAreReadAndDeleted()
        {
            await ClientAsync();
            var package = await CreateAsync();
            var id = (int)package["id"];
            var root = Path.Combine(_seed.Operational, $"PKG{package["number"]}");
            // One file in a delivered folder and one in Docs, which is excluded below, so only
            // a.txt should reach the delivery.
            File.WriteAllText(Path.Combine(root, "Source", "a.txt"), "A");
            File.WriteAllText(Path.Combine(root, "Docs", "b.txt"), "B");
            await Call("PUT", $"api/Package/{id}/foldersflags", new[] { new { name = "Docs", isDelivered = false } });

            var delivery = await Call("POST", $"api/Package/{id}/delivery", new { comment = "first" });
            // Delivery files are listed by their path relative to the package folder, joined with
            // a forward slash.
            Assert.Equal(new[] { "Source/a.txt" }, (await Call("GET", $"api/Delivery/{delivery["id"]}"))["files"].Values<string>());
            var folders = await Call("GET", $"api/Package/{id}/lastdelivery");
            // lastdelivery groups the same files by folder, giving the folder name and bare file
            // names.
            Assert.Equal(("Source", "a.txt"), ((string)folders["folders"][0]["name"], (string)folders["folders"][0]["files"][0]));
            // Uses Send rather than Call because the body is file text, not JSON; the .txt file
            // comes back as text/plain.
            var file = await Send("GET", $"api/Delivery/{delivery["id"]}/file?relativePath=Source/a.txt");
            Assert.Equal(("A", "text/plain"), (await file.Content.ReadAsStringAsync(), file.Content.Headers.ContentType.MediaType));

            await Call("DELETE", $"api/Delivery/{delivery["id"]}/file?relativePath=Source/a.txt");
            // After the delivered file is deleted, the delivery lists no files.
            Assert.Empty((await Call("GET", $"api/Delivery/{delivery["id"]}"))["files"]);
            // Updating the delivery with a new comment copies the delivered folders again, so
            // a.txt is listed once more.
            Assert.Equal("again", (string)(await Call("PUT", $"api/Package/{id}/delivery/{delivery["id"]}", new { comment = "again" }))["comment"]);
            Assert.Equal(new[] { "Source/a.txt" }, (await Call("GET", $"api/Delivery/{delivery["id"]}"))["files"].Values<string>());
        }

        [Fact]
        public async Task PackageIsRemovedInTheBackgroundWithItsFiles()
        {
            await ClientAsync();
            var package = await CreateAsync();
            var id = (int)package["id"];
            // A delivery is made first so that the delivery repository also holds a package folder
            // to remove.
            await Call("POST", $"api/Package/{id}/delivery", new { });
            // Marking for removal only queues it; nothing is deleted until the DELETE below.
            await Call("PUT", $"api/Package/{id}/removing");
            Assert.Equal(RemovingStatus.Queued, (await Call("GET", $"api/Package/{id}/rstatus"))["status"].ToObject<RemovingStatus>());

            // operational and delivery are both true, so both package folders must go; the call
            // answers true.
            Assert.True((bool)await Call("DELETE", $"api/Package/{id}?operational=true&delivery=true"));
            for (var i = 0; i < 100 && (await Call("GET", $"api/Package/{id}/rstatus"))["status"].ToObject<RemovingStatus>() != RemovingStatus.Completed; i++)
                await Task.Delay(100);
            Assert.False(Directory.Exists(Path.Combine(_seed.Operational, $"PKG{package["number"]}")));
            Assert.False(Directory.Exists(Path.Combine(_seed.Delivery, $"PKG{package["number"]}")));
            // Once removal has completed, the package record itself is gone too.
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", $"api/Package/{id}")).StatusCode);
        }

        [Fact]
        public async Task PackagesAreMadeFromOrdersLinkedAndSearched()
        {
            await ClientAsync();
            // Builds package values from the seeded order without saving them: Title comes from
            // the order's Title attribute and Author is the signed-in user.
            var data = await Call("GET", $"api/Package/from/order/{_seed.Order}");
            Assert.Equal(("From order", "admin"), ((string)data["package"]["Title"], (string)data["package"]["Author"]["name"]));

            // The values taken from the order are sent unchanged, and ?order= links the new
            // package to that order.
            var id = (int)(await CreateAsync("Linked", data["package"], $"?order={_seed.Order}"))["id"];
            // The link is reported with the order's id as toId.
            Assert.Equal(_seed.Order, (int)(await Call("GET", $"api/Package/{id}/links")).Single()["toId"]);
            var unlinked = (int)(await CreateAsync("Unlinked"))["id"];
            // The term matches inside the name, so nlinked finds Unlinked but neither Linked nor
            // the packages named Pkg.
            Assert.Equal(new[] { unlinked }, (await Call("GET", $"api/Package/order/{_seed.Order}/search?term=nlinked")).Select(p => (int)p["id"]));
            // Without a term the search returns nothing.
            Assert.Empty(await Call("GET", $"api/Package/order/{_seed.Order}/search"));
        }

        [Fact]
        public async Task WrongRequestsAreRefused()
        {
            await ClientAsync();
            // Refused for lacking the required Title.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", "api/Package", new { general = new { projectId = _seed.Project, name = "x" }, package = new { } })).StatusCode);
            // Refused for Size, which the package template does not define.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", "api/Package", new { general = new { projectId = _seed.Project, name = "x" }, package = new { Title = "t", Size = 1 } })).StatusCode);
            var id = (int)(await CreateAsync())["id"];
            // An empty value for the required Title is refused on update as well.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("PUT", $"api/Package/{id}", new { package = new { Title = "" } })).StatusCode);
            // A relative path leading out of the delivery folder gives 404.
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", $"api/Delivery/{(await Call("POST", $"api/Package/{id}/delivery", new { }))["id"]}/file?relativePath=../x")).StatusCode);
            // There is no project 0.
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", "api/Package/0/base")).StatusCode);

            var email = $"u{Guid.NewGuid():N}@test.local";
            var engineer = (await Call("GET", "api/User/roles")).First(r => (string)r["name"] == "Engineer")["id"];
            // A new Engineer who is not a member of the seeded project.
            await Call("POST", "api/User", new { email, fullName = "E", password = AppFixture.Md5("pw"), roleId = engineer });
            await ClientAsync(email, "pw");
            // A non-member sees no package: 404 for the seeded one and an empty list.
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", $"api/Package/{id}")).StatusCode);
            Assert.Empty((await Call("GET", "api/Package"))["items"]);
            // Signing in through the fixture without licensed: true gets 403 on the package list.
            _client = await _app.SignInAsync();
            Assert.Equal(HttpStatusCode.Forbidden, (await _client.GetAsync("api/Package")).StatusCode);
        }
    }
}
