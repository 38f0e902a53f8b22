/*
 * Covers the Order API: creation and numbering, listing and search with OData-style query options,
 * status changes, background removal, links, messages, artifacts, value lists, history and error
 * answers. InitAsync signs in with a licence before every test. On first use it also builds a
 * shared project with an artifact repository in a folder under AppFixture.DataFolder, plus a Bug
 * order type whose applied workflow starts in Open. CreateAsync wraps order creation, so each test
 * gets its own orders in that project. Send and Call accept either ready HttpContent, such as
 * multipart form data, or an object sent as JSON. Some tests read or write the database directly
 * through a scoped AppDbContext.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    [Collection("app")]
    public class OrderTests
    {
        /// <summary>
        /// Static, so the ids outlive the per-test class instance; a _project of 0 means setup has
        /// not run yet.
        /// </summary>
        private static int _project, _type, _work, _done;
        /// <summary>
        /// Repository folder shared by the artifact tests and searched for leftover files after
        /// removal.
        /// </summary>
        private static readonly string Artifacts = Path.Combine(AppFixture.DataFolder, "artifacts");
        private readonly AppFixture _app;
        private HttpClient _client;

        public OrderTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Behind the licence check, with a project (an Artifacts folder repository) and an order type whose applied
        /// workflow is Open -> Work, Done.
        /// </summary>
        private async Task InitAsync()
        {
            // A new licensed client is made on every call, even when setup is skipped, so _client
            // is set after any InitAsync.
            _client = await _app.SignInAsync(licensed: true);
            if (_project != 0)
                return;
            _project = (int)(await Call("POST", "api/Project", new { name = "Orders " + Guid.NewGuid(), shortName = "ORD", companyName = "Orders " + Guid.NewGuid() }))["id"];
            // The repository gives uploaded order artifacts a place on disk.
            await Call("POST", $"api/Project/{_project}/repository/artifacts/share", new { name = "Artifacts", path = Artifacts });
            _type = (int)(await Call("POST", $"api/Project/{_project}/type", new { name = "Bug" }))["id"];
            await Call("POST", $"api/Project/type/{_type}/attribute", new { name = "Priority", type = "String" });
            // Assignee is a User attribute, which one test fills with a person id.
            await Call("POST", $"api/Project/type/{_type}/attribute", new { name = "Assignee", type = "User" });
            var open = await Call("POST", $"api/Project/type/{_type}/status", new { name = "Open", isInitial = true });
            _work = (int)(await Call("POST", $"api/Project/type/{_type}/status", new { name = "Work" }))["id"];
            _done = (int)(await Call("POST", $"api/Project/type/{_type}/status", new { name = "Done" }))["id"];
            // Only Open -> Work is a transition; Done exists without one, which the error test
            // uses.
            await Call("POST", $"api/Project/status/{open["id"]}/transition", new { name = "Start", toStatusId = _work });
            await Call("PUT", $"api/Project/type/{_type}/workflow/apply", Array.Empty<object>());
        }

        private async Task<HttpResponseMessage> Send(string method, string url, object body = null)
        {
            // HttpContent is passed through unchanged, so multipart forms are not serialized as
            // JSON.
            return await _client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = body as HttpContent ?? (body == null ? null : AppFixture.Json(body)) });
        }

        private async Task<JToken> Call(string method, string url, object body = null)
        {
            var response = await Send(method, url, body);
            Assert.True(response.IsSuccessStatusCode, await response.Content.ReadAsStringAsync());
            var text = await response.Content.ReadAsStringAsync();
            return text.Length == 0 ? null : JToken.Parse(text);
        }

        private async Task<int> CreateAsync(string title, object attributes = null, int? parent = null)
        {
            // The attributes become a JObject so that Title can be added beside them; null
            // attributes give an order with only a Title.
            var order = JObject.FromObject(attributes ?? new { });
            order["Title"] = title;
            // InitAsync must run before _type is read for the URL.
            await InitAsync();
            // Without a parent, the query ends in "parent=" with an empty value.
            return (int)(await Call("POST", $"api/Order?type={_type}&parent={parent}", new { order }))["id"];
        }

        /// <summary>
        /// Collects one string property from every item, name by default.
        /// </summary>
        private static string[] Values(JToken list, string name = "name") => list.Select(t => (string)t[name]).ToArray();

        [Fact]
        public async Task ProjectsAndOrderTypesToCreateOrdersIn()
        {
            await InitAsync();
            // The shared project is among the projects that accept orders, and the type's base
            // attributes hold only Title.
            Assert.Contains(_project, (await Call("GET", "api/Order/projects")).Select(p => (int)p["id"]));
            Assert.Equal(new[] { "Bug" }, Values(await Call("GET", $"api/Order/project/{_project}/types")));
            Assert.Equal(new[] { "Title" }, Values(await Call("GET", $"api/Order/type/{_type}/base")));
        }

        [Fact]
        public async Task OrdersAreCreatedNumberedReadAndUpdated()
        {
            var first = await CreateAsync("One", new { Priority = "High" });
            // The second order is created as a child of the first.
            var second = await CreateAsync("Two", null, first);
            var order = await Call("GET", $"api/Order/{second}");
            Assert.Equal(("Open", "Two", first), ((string)order["status"], (string)order["order"]["Title"], (int)order["parentId"]));
            // Numbers are consecutive within the project: the child gets the number after its
            // parent's, and orderlastnumber reports it as the latest.
            Assert.Equal((int)order["number"], (int)(await Call("GET", $"api/Order/{first}/item"))["number"] + 1);
            Assert.Equal((int)order["number"], (int)await Call("GET", $"api/Order/orderlastnumber?projectId={_project}"));
            // A package numbered 7 is inserted directly, with the admin's person as creator, so
            // packagelastnumber must report 7.
            using (var scope = _app.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
                context.Packages.Add(new Package { ProjectId = _project, Number = 7, Created = DateTime.UtcNow, CreatedById = context.Logons.First(l => l.Login == "admin").PersonId });
                await context.SaveChangesAsync();
            }
            Assert.Equal(7, (int)await Call("GET", $"api/Order/packagelastnumber?projectId={_project}"));

            // Title is resent unchanged, so the response's values hold only the changed Priority.
            var changed = await Call("PUT", $"api/Order/{second}", new { order = new { Priority = "Low", Title = "Two" } });
            Assert.Equal(new JObject { ["Priority"] = "Low" }, changed["values"]);
            Assert.Equal("Low", (string)(await Call("GET", $"api/Order/{second}"))["order"]["Priority"]);
            // Setting the unset Assignee to "" changes nothing, so values comes back empty.
            Assert.Empty((await Call("PUT", $"api/Order/{second}", new { order = new { Assignee = "" } }))["values"]);
            Assert.Equal("Open", (string)(await Call("GET", $"api/Order/{second}/info"))["status"]);
            Assert.Contains("Priority", Values(await Call("GET", $"api/Order/{second}/attributes")));
        }

        [Fact]
        public async Task OrdersAreListedAndSearched()
        {
            var term = Guid.NewGuid().ToString("N");
            var id = await CreateAsync(term);
            var other = await CreateAsync("Other");
            // Filters this project's Open orders, newest first, takes one and asks for the total;
            // the newest is other, and the count also includes orders from earlier tests.
            var list = await Call("GET", $"api/Order?$filter=projectId eq {_project} and status eq 'Open'&$orderby=id desc&$top=1&$count=true");
            Assert.Equal(other, (int)list["items"].Single()["id"]);
            Assert.True((int)list["count"] >= 2);
            // The Guid title is unique, so each search finds exactly that order: within the
            // project, by type id, and among orders linkable from other.
            Assert.Equal(id, (int)(await Call("GET", $"api/Order/project/{_project}/search?term={term}&$count=true"))["items"].Single()["id"]);
            Assert.Equal(id, (int)(await Call("GET", $"api/Order/{_type}/search?term={term}")).Single()["id"]);
            Assert.Equal(id, (int)(await Call("GET", $"api/Order/{other}/link/order/search?type=0&term={term}")).Single()["id"]);
        }

        [Fact]
        public async Task StatusChangesAlongTheAppliedWorkflow()
        {
            var id = await CreateAsync("Status");
            Assert.Equal("Work", (string)(await Call("POST", $"api/Order/{id}/status/{_work}"))["status"]);
            // The workflow lists every status of the type, Done included, even though no
            // transition leads there.
            Assert.Equal(new[] { "Open", "Work", "Done" }, Values(await Call("GET", $"api/Order/{id}/workflow")));
        }

        [Fact]
        public async Task RemovalRunsInTheBackgroundAndLeavesTheOrderToAdministrators()
        {
            var id = await CreateAsync("Removed");
            // The uploaded artifact gives the removal with files=true a file to delete from the
            // repository folder.
            var form = new MultipartFormDataContent { { new StringContent("{\"artifact\":{\"name\":\"Log\"}}"), "actionData" }, { new StringContent("log"), "file", "log.txt" } };
            await Call("POST", $"api/Order/{id}/artifact/repo", form);
            // The DELETE only starts the removal and answers true.
            Assert.True((await Call("DELETE", $"api/Order/{id}?files=true")).Value<bool>());
            JToken status = null;
            // Polls rstatus up to 100 times at 100 ms, about 10 seconds, until status is 2.
            for (var i = 0; i < 100 && (int?)(status = await Call("GET", $"api/Order/{id}/rstatus"))["status"] != 2; i++)
                await Task.Delay(100);
            Assert.Equal(2, (int)status["status"]);
            // Once removed, the order is gone from normal reads but still reachable through the
            // removed route and the removed=true listing.
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", $"api/Order/{id}")).StatusCode);
            Assert.True((bool)(await Call("GET", $"api/Order/removed/{id}"))["isRemoved"]);
            Assert.Equal(id, (int)(await Call("GET", $"api/Order?removed=true&$filter=id eq {id}"))["items"].Single()["id"]);
            Assert.Empty(Directory.GetFiles(Artifacts, "*log.txt", SearchOption.AllDirectories));
        }

        [Fact]
        public async Task LinksAreCreatedListedChangedAndRemoved()
        {
            int a = await CreateAsync("A"), b = await CreateAsync("B"), c = await CreateAsync("C");
            // A type-1 link from a to b shows up on b with a as fromId.
            var link = (int)(await Call("POST", $"api/Order/{a}/link/{b}?type=1"))["id"];
            Assert.Equal(a, (int)(await Call("GET", $"api/Order/{b}/links")).Single()["fromId"]);
            // The PUT moves the same link to run from a to c with type 0, so b no longer has it.
            await Call("PUT", $"api/Order/{link}/{a}/link/{c}?type=0");
            Assert.Empty(await Call("GET", $"api/Order/{b}/links"));
            Assert.Equal(c, (int)(await Call("GET", $"api/Order/{a}/links")).Single()["toId"]);
            await Call("DELETE", $"api/Order/{link}/link");
            Assert.Empty(await Call("GET", $"api/Order/{c}/links"));
        }

        [Fact]
        public async Task RequestsAndNotesAreWrittenChangedAndRemoved()
        {
            var id = await CreateAsync("Messages");
            // Requests and notes are two kinds of message on one order, listed separately and
            // together.
            var request = (int)(await Call("POST", $"api/Order/{id}/message/request", new { text = "Please" }))["id"];
            await Call("POST", $"api/Order/{id}/message/note", new { text = "Inside" });
            Assert.Equal(new[] { "Please" }, Values(await Call("GET", $"api/Order/{id}/message/requests"), "text"));
            Assert.Equal(new[] { "Inside" }, Values(await Call("GET", $"api/Order/{id}/message/notes"), "text"));
            await Call("PUT", $"api/Order/{request}/message", new { text = "Please now" });
            // The combined list holds the edited request before the note.
            Assert.Equal(new[] { "Please now", "Inside" }, Values(await Call("GET", $"api/Order/{id}/messages"), "text"));
            await Call("DELETE", $"api/Order/{request}/message");
            Assert.Equal(new[] { "Inside" }, Values(await Call("GET", $"api/Order/{id}/messages"), "text"));
        }

        [Fact]
        public async Task ArtifactsAreUploadedLinkedFoundDownloadedAndDeleted()
        {
            var id = await CreateAsync("Artifacts");
            // actionData carries the artifact description as JSON, and file carries the uploaded
            // content.
            var form = new MultipartFormDataContent { { new StringContent("{\"artifact\":{\"name\":\"Setup\"}}"), "actionData" }, { new StringContent("binary"), "file", "setup.msi" } };
            var repo = (int)(await Call("POST", $"api/Order/{id}/artifact/repo", form))["id"];
            var noFile = new MultipartFormDataContent { { new StringContent("{}"), "actionData" } };
            // A form without a file is answered with text containing "Bad request. Error 5"; the
            // raw client is used because only the body is checked.
            Assert.Contains("Bad request. Error 5", await (await _client.PostAsync($"api/Order/{id}/artifact/repo", noFile)).Content.ReadAsStringAsync());
            var undefined = new MultipartFormDataContent { { new StringContent("undefined"), "actionData" }, { new StringContent("x"), "file", "x.txt" } };
            // The literal text "undefined" as actionData is answered with "No actionData".
            Assert.Contains("No actionData", await (await _client.PostAsync($"api/Order/{id}/artifact/repo", undefined)).Content.ReadAsStringAsync());
            var link = (int)(await Call("POST", $"api/Order/{id}/artifact/link", new { name = "Vendor", url = "http://127.0.0.1/vendor" }))["id"];
            // Both kinds of artifact sort together by name, so descending order puts Vendor before
            // Setup.
            Assert.Equal(new[] { "Vendor", "Setup" }, Values((await Call("GET", $"api/Order/{id}/artifacts?$orderby=name desc&$count=true"))["items"]));
            Assert.Equal(1, (int)(await Call("GET", $"api/Order/{id}/artifacts?$filter=name eq 'Setup'"))["count"]);
            // The lower-case name still finds Setup.
            Assert.Equal(new[] { repo }, (await Call("GET", $"api/Order/{id}/find/artifact?name=setup")).Values<int>());
            Assert.Equal("binary", await _client.GetStringAsync($"api/Order/{repo}/artifact"));
            await Call("PUT", $"api/Order/{link}/artifact", new { name = "Vendor site", url = "http://127.0.0.1/site" });
            await Call("DELETE", $"api/Order/{repo}/artifact");
            // After the repository artifact is deleted, only the edited link remains.
            var left = (await Call("GET", $"api/Order/{id}/artifacts"))["items"].Single();
            Assert.Equal(("Vendor site", "http://127.0.0.1/site"), ((string)left["name"], (string)left["url"]));
        }

        [Fact]
        public async Task StoredFileResourcesAreDownloaded()
        {
            using var scope = _app.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            // Add returns the tracked entity, whose Id is filled in by SaveChangesAsync.
            var file = context.FileResources.Add(new FileResource { Name = "a.txt", ContentType = "text/plain", Data = Encoding.UTF8.GetBytes("stored") }).Entity;
            await context.SaveChangesAsync();
            // Fetched with a client from _app.CreateClient, not the signed-in one.
            Assert.Equal("stored", await _app.CreateClient().GetStringAsync($"api/File/{file.Id}"));
        }

        [Fact]
        public async Task ValueListsComeFromTheOrdersOfTheUsersProjects()
        {
            await InitAsync();
            var me = await Call("GET", "api/User/info");
            var priority = Guid.NewGuid().ToString("N");
            // The order carries a unique Priority and the signed-in user as Assignee, so each
            // value list can be checked for them.
            await CreateAsync("Values", new { Priority = priority, Assignee = (int)me["id"] });
            var scope = $"?projectId={_project}";
            Assert.Contains(priority, (await Call("GET", "api/Order/priorities" + scope)).Values<string>());
            // organizationId -1 matches none of the user's projects, so the list is empty.
            Assert.Empty(await Call("GET", $"api/Order/priorities?organizationId=-1"));
            Assert.Contains("Bug", (await Call("GET", "api/Order/orderTypes" + scope)).Values<string>());
            Assert.Contains("Open", (await Call("GET", "api/Order/statuses" + scope)).Values<string>());
            Assert.Contains((string)me["fullName"], (await Call("GET", "api/Order/users/assignee" + scope)).Values<string>());
        }

        [Fact]
        public async Task HistoryRecordsEveryChangeAndPages()
        {
            // Three changes follow creation, and the history must report 4 entries in total.
            var id = await CreateAsync("History");
            await Call("PUT", $"api/Order/{id}", new { order = new { Priority = "Top" } });
            await Call("POST", $"api/Order/{id}/status/{_work}");
            await Call("POST", $"api/Order/{id}/message/note", new { text = "Seen" });
            // offset=1 skips the newest entry and limit=2 takes the next two, so with newest first
            // they are Status, then Priority.
            var page = await Call("GET", $"api/History/{id}?type=1&offset=1&limit=2");
            Assert.Equal(4, (int)page["total"]);
            Assert.Equal(new[] { ("Status", "Work"), ("Priority", "Top") }, page["items"].Select(h => ((string)h["name"], (string)h["newValue"])));
        }

        [Fact]
        public async Task MissingOrderRefusedTransitionAndUnknownRemovalAreErrors()
        {
            var id = await CreateAsync("Errors");
            // Order 0 never exists, so reading it, updating it and asking its removal status all
            // answer 404.
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", "api/Order/0")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Send("PUT", "api/Order/0", new { order = new { Title = "x" } })).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", "api/Order/0/rstatus")).StatusCode);
            // Open has no transition to Done, so the move is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", $"api/Order/{id}/status/{_done}")).StatusCode);
            // An order without a Title is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", $"api/Order?type={_type}", new { order = new { Priority = "x" } })).StatusCode);
        }
    }
}
