/*
 * Exercises the project configuration API: order types, their attributes and value domains,
 * package attributes, reusable attribute templates, and the status workflow with its draft, apply
 * and template routes. Every test first calls ClientAsync, which signs in and stores the client in
 * _client. Send and Call both read that field, so it must be set before either is used. Call turns
 * a success into parsed JSON, or null for an empty body, and throws on failure, while Send returns
 * the raw response so status codes can be checked. Each test creates its own project with random
 * names, and orders are written directly through a scoped AppDbContext.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    /// <summary>
    /// Tests of classes in the "app" collection run one after another under xUnit, and this class
    /// receives the AppFixture through its constructor.
    /// </summary>
    [Collection("app")]
    public class WorkflowTests
    {
        private readonly AppFixture _app;
        /// <summary>
        /// Set by ClientAsync and null before it runs. Send dereferences it without a check.
        /// </summary>
        private HttpClient _client;

        public WorkflowTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Signs in with the no-argument SignInAsync and keeps the client for Send and Call. Every
        /// test calls it first.
        /// </summary>
        private async Task<HttpClient> ClientAsync()
        {
            _client = await _app.SignInAsync();
            return _client;
        }

        private async Task<HttpResponseMessage> Send(string method, string url, object body = null)
        {
            // Any method name becomes an HttpMethod, so one helper covers GET, POST, PUT and
            // DELETE. A null body sends no content at all, not JSON null.
            return await _client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = body == null ? null : AppFixture.Json(body) });
        }

        private async Task<JToken> Call(string method, string url, object body = null)
        {
            var response = await Send(method, url, body);
            // Throws on any non-success status, so tests that expect a refusal use Send instead.
            response.EnsureSuccessStatusCode();
            var text = await response.Content.ReadAsStringAsync();
            // An empty body gives null rather than a parse error. This covers DELETE responses and
            // a find that matches nothing.
            return text.Length == 0 ? null : JToken.Parse(text);
        }

        private async Task<int> NewProjectAsync() => (int)(await NewProjectJsonAsync())["id"];

        private async Task<JToken> NewProjectJsonAsync()
        {
            // Ten hex characters of a GUID make the names unique per call. Project, short name,
            // package prefix and company each get the same suffix behind a different letter.
            var name = Guid.NewGuid().ToString("N").Substring(0, 10);
            // The company is given by name, and the created project is returned.
            return await Call("POST", "api/Project", new { name = "P" + name, shortName = "S" + name, packagePrefix = "X" + name, companyName = "C" + name });
        }

        /// <summary>
        /// Type names must be unique within a project, as ErrorPaths shows by being refused a
        /// second "Bug", so a second type in the same project needs another name.
        /// </summary>
        private async Task<int> AddTypeAsync(int project, string name = "Bug")
        {
            return (int)(await Call("POST", $"api/Project/{project}/type", new { name }))["id"];
        }

        /// <summary>
        /// Collects the name field of each element in list order, for comparing lists with
        /// Assert.Equal.
        /// </summary>
        private static string[] Names(JToken list) => list.Select(t => (string)t["name"]).ToArray();

        [Fact]
        public async Task OrderTypesAreAddedFoundUpdatedListedAndRemoved()
        {
            await ClientAsync();
            var project = await NewProjectAsync();
            var type = await Call("POST", $"api/Project/{project}/type", new { name = "Bug", color = "#f00" });
            // Creating a type also gives it an object template id.
            Assert.NotNull((int?)type["objTemplateId"]);
            Assert.Equal((int)type["id"], (int)(await Call("GET", $"api/Project/{project}/types/find?name=Bug"))["id"]);

            // The type is renamed and disabled. A disabled type leaves the root=true list but
            // stays in the plain list under its new name.
            await Call("PUT", $"api/Project/type/{type["id"]}", new { name = "Defect", isEnabled = false });
            Assert.Empty(await Call("GET", $"api/Project/{project}/types?root=true"));
            Assert.Equal(new[] { "Defect" }, Names(await Call("GET", $"api/Project/{project}/types")));

            // Removal is soft: the plain list hides the type, but edit=true still returns it,
            // flagged isRemoved.
            await Call("DELETE", $"api/Project/type/{type["id"]}");
            Assert.Empty(await Call("GET", $"api/Project/{project}/types"));
            Assert.True((bool)(await Call("GET", $"api/Project/{project}/types?edit=true"))[0]["isRemoved"]);
        }

        [Fact]
        public async Task AttributesOfAnOrderTypeAreAddedUpdatedOrderedFoundAndRemoved()
        {
            await ClientAsync();
            var type = await AddTypeAsync(await NewProjectAsync());
            // A new type starts with four built-in attributes in this order, and later tests rely
            // on Title being at index 0 and CreateDate at index 1.
            Assert.Equal(new[] { "Title", "CreateDate", "CompletionDate", "Creator" }, Names(await Call("GET", $"api/Project/type/{type}/attributes")));

            // A List attribute stores its values in a domain whose key comes back in the domain
            // field. The values keep the order they were given in.
            var color = await Call("POST", $"api/Project/type/{type}/attribute", new { name = "Color", displayName = "Colour", type = "List", values = new[] { "red", "green" } });
            Assert.Equal(new[] { "red", "green" }, (await Call("GET", $"api/Data/domain/{color["domain"]}")).Select(v => (string)v["value"]));
            // New values replace the domain's contents rather than adding to them, so only "blue"
            // remains.
            await Call("PUT", $"api/Project/type/attribute/{color["id"]}", new { values = new[] { "blue" }, isHidden = true });
            Assert.Equal("blue", (string)(await Call("GET", $"api/Data/domain/{color["domain"]}")).Single()["value"]);

            Assert.Equal((int)color["id"], (int)(await Call("GET", $"api/Project/type/{type}/attributes/find?displayName=Colour"))["id"]);
            // The order route takes id and displayOrder pairs. With -1, Color sorts ahead of the
            // built-in attributes.
            await Call("PUT", "api/Project/attributes/order", new[] { new { id = (int)color["id"], displayOrder = -1 } });
            var first = (await Call("GET", $"api/Project/type/{type}/attributes"))[0];
            // Reordering keeps the earlier isHidden change and the display name.
            Assert.Equal(("Color", true, "Colour"), ((string)first["name"], (bool)first["isHidden"], (string)first["displayName"]));

            await Call("DELETE", $"api/Project/type/attribute/{color["id"]}");
            Assert.DoesNotContain("Color", Names(await Call("GET", $"api/Project/type/{type}/attributes")));
            // Deleting the attribute removes its domain as well, and the domain route then answers
            // 404.
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", $"api/Data/domain/{color["domain"]}")).StatusCode);
        }

        [Fact]
        public async Task AttributesOfAProjectPackageTemplateAreManagedAlike()
        {
            await ClientAsync();
            // Package attributes belong to the project itself, not to an order type.
            var project = (int)(await NewProjectJsonAsync())["id"];
            var added = await Call("POST", $"api/Project/{project}/package/attribute", new { name = "Vendor", displayName = "Vendor" });
            Assert.Equal((int)added["id"], (int)(await Call("GET", $"api/Project/{project}/package/attributes/find?name=Vendor"))["id"]);
            await Call("PUT", $"api/Project/package/attribute/{added["id"]}", new { isRequired = true });
            Assert.True((bool)(await Call("GET", $"api/Project/{project}/package/attributes")).Single(a => (string)a["name"] == "Vendor")["isRequired"]);
            var name = (await Call("GET", $"api/Project/{project}/package/attributes")).Single(a => (string)a["name"] == "Name");
            // Name is a built-in package attribute, and hiding it is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("PUT", $"api/Project/package/attribute/{name["id"]}", new { isHidden = true })).StatusCode);
            await Call("DELETE", $"api/Project/package/attribute/{added["id"]}");
            // After deletion the find returns an empty body, which Call turns into null.
            Assert.Null(await Call("GET", $"api/Project/{project}/package/attributes/find?name=Vendor"));
        }

        [Fact]
        public async Task UserAttributeTemplatesAreMadeListedAppliedAndRemoved()
        {
            await ClientAsync();
            var source = await AddTypeAsync(await NewProjectAsync());
            var severity = await Call("POST", $"api/Project/type/{source}/attribute", new { name = "Severity", type = "List", values = new[] { "low", "high" } });
            // Index 0 is the built-in Title, so the template mixes a built-in attribute with a
            // custom one.
            var title = (await Call("GET", $"api/Project/type/{source}/attributes"))[0]["id"];
            var name = "Template " + Guid.NewGuid();
            await Call("POST", "api/UserAttributesTemplate", new { name, attributeIds = new[] { (int)severity["id"], (int)title } });
            // The list also holds templates from other tests, so the template is found by its GUID
            // name.
            var template = (await Call("GET", "api/UserAttributesTemplate")).Single(t => (string)t["name"] == name)["id"];
            var attributes = await Call("GET", $"api/UserAttributesTemplate/{template}/attributes");
            // Title comes back before Severity, which is not the order in which the ids were
            // given.
            Assert.Equal(new[] { "Title", "Severity" }, Names(attributes));

            var target = await AddTypeAsync(await NewProjectAsync());
            // The template's attribute ids are applied to a type in another project. Title already
            // exists on every type and is reported as skipped, while Severity is added.
            var result = await Call("POST", $"api/Project/type/{target}/usertemplateattributes", attributes.Select(a => (int)a["id"]).ToArray());
            Assert.Equal(("Severity", "Title"), ((string)result["added"].Single(), (string)result["skipped"].Single()));
            var copied = (await Call("GET", $"api/Project/type/{target}/attributes")).Single(a => (string)a["name"] == "Severity");
            // The copy gets its own domain rather than sharing the source's, and that domain still
            // holds both values.
            Assert.NotEqual((string)severity["domain"], (string)copied["domain"]);
            Assert.Equal(2, (await Call("GET", $"api/Data/domain/{copied["domain"]}")).Count());

            await Call("DELETE", $"api/UserAttributesTemplate/{template}");
            Assert.DoesNotContain(name, Names(await Call("GET", "api/UserAttributesTemplate")));
        }

        [Fact]
        public async Task DraftWorkflowIsEditedAndApplied()
        {
            await ClientAsync();
            var type = await AddTypeAsync(await NewProjectAsync());
            var open = await Call("POST", $"api/Project/type/{type}/status", new { name = "Open", isInitial = true });
            var done = await Call("POST", $"api/Project/type/{type}/status", new { name = "Done", isFinal = true });
            var close = await Call("POST", $"api/Project/status/{open["id"]}/transition", new { name = "Close", toStatusId = done["id"] });
            Assert.Equal("Close", (string)(await Call("GET", $"api/Project/transition/{close["id"]}"))["name"]);
            // Status and transition changes go into a draft, so the active workflow stays empty
            // until it is applied.
            Assert.Empty(await Call("GET", $"api/Project/type/{type}/workflow?active=true"));

            // An empty mapping array is enough when no active status that holds orders has been
            // removed.
            await Call("PUT", $"api/Project/type/{type}/workflow/apply", Array.Empty<object>());
            var applied = await Call("GET", $"api/Project/type/{type}/workflow?active=true");
            Assert.Equal(new[] { "Open", "Done" }, Names(applied));
            // The applied Open status has one transition, and it points at the id of the applied
            // Done status.
            Assert.Equal((int)applied[1]["id"], (int)applied[0]["transitions"].Single()["toStatusId"]);

            // Without active=true the route returns the draft, which mirrors the applied workflow
            // and is edited from here on with its own ids.
            var draft = await Call("GET", $"api/Project/type/{type}/workflow");
            Assert.Equal(new[] { "Open", "Done" }, Names(draft));
            await Call("PUT", $"api/Project/status/{draft[1]["id"]}", new { name = "Finished", isFinal = true });
            await Call("PUT", $"api/Project/transition/{draft[0]["transitions"][0]["id"]}", new { name = "Finish", toStatusId = draft[1]["id"] });
            // An Extra status with a Back transition is added and then deleted again, so the next
            // apply sees only the renames.
            var extra = await Call("POST", $"api/Project/type/{type}/status", new { name = "Extra" });
            var back = await Call("POST", $"api/Project/status/{extra["id"]}/transition", new { name = "Back", toStatusId = draft[0]["id"] });
            await Call("DELETE", $"api/Project/transition/{back["id"]}");
            await Call("DELETE", $"api/Project/status/{extra["id"]}");
            await Call("PUT", $"api/Project/type/{type}/workflow/apply", Array.Empty<object>());

            var after = await Call("GET", $"api/Project/type/{type}/workflow?active=true");
            // A second apply keeps the active status ids and updates only their names and the
            // transition's name.
            Assert.Equal(applied.Select(s => (int)s["id"]), after.Select(s => (int)s["id"]));
            Assert.Equal(("Finished", "Finish"), ((string)after[1]["name"], (string)after[0]["transitions"][0]["name"]));
        }

        [Fact]
        public async Task ApplyingMovesOrdersOfRemovedStatusesAndRefusesUnmapped()
        {
            await ClientAsync();
            var project = await NewProjectAsync();
            var type = await AddTypeAsync(project);
            await Call("POST", $"api/Project/type/{type}/status", new { name = "Old" });
            await Call("PUT", $"api/Project/type/{type}/workflow/apply", Array.Empty<object>());
            var old = (int)(await Call("GET", $"api/Project/type/{type}/workflow?active=true"))[0]["id"];
            using (var scope = _app.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
                // The order sits in the active Old status, so removing Old from the draft will
                // need a mapping.
                context.Orders.Add(new TabOrder { ProjectId = project, OrderTypeId = type, StatusId = old, Number = 1 });
                await context.SaveChangesAsync();
            }

            // Old is the draft's only status at index 0, and it is deleted there.
            await Call("DELETE", $"api/Project/status/{(await Call("GET", $"api/Project/type/{type}/workflow"))[0]["id"]}");
            var fresh = (int)(await Call("POST", $"api/Project/type/{type}/status", new { name = "New" }))["id"];
            // removed lists active statuses that are missing from the draft, with the number of
            // orders still in each, which is one here.
            var removed = (await Call("GET", $"api/Project/type/{type}/workflow/removed")).Single();
            Assert.Equal((old, "Old", 1), ((int)removed["id"], (string)removed["name"], (int)removed["ordersCount"]));

            // Applying without a target status for those orders is refused with 400.
            var refused = await Send("PUT", $"api/Project/type/{type}/workflow/apply", Array.Empty<object>());
            Assert.Equal(HttpStatusCode.BadRequest, refused.StatusCode);
            // The mapping moves orders from the old status id to the fresh one, and the apply then
            // succeeds.
            await Call("PUT", $"api/Project/type/{type}/workflow/apply", new[] { new { statusId = old, newStatusId = fresh } });
            Assert.Equal(new[] { "New" }, Names(await Call("GET", $"api/Project/type/{type}/workflow?active=true")));
            // A new scope and context read the order's status back from the database after the
            // apply.
            using (var scope = _app.Services.CreateScope())
                Assert.Equal(fresh, scope.ServiceProvider.GetRequiredService<AppDbContext>().Orders.Single(o => o.OrderTypeId == type).StatusId);
        }

        [Fact]
        public async Task WorkflowTemplatesAreSavedReadCopiedAndRemovedAndDraftsCleared()
        {
            await ClientAsync();
            var project = await NewProjectAsync();
            var source = await AddTypeAsync(project);
            var a = await Call("POST", $"api/Project/type/{source}/status", new { name = "A" });
            var b = await Call("POST", $"api/Project/type/{source}/status", new { name = "B" });
            await Call("POST", $"api/Project/status/{a["id"]}/transition", new { name = "Go", toStatusId = b["id"] });
            // The source type's draft, with statuses A and B and the Go transition, is saved as
            // the template "Flow".
            await Call("POST", $"api/Project/type/{source}/template", new { name = "Flow" });
            // The project is new, so Single finds exactly this template.
            var template = (await Call("GET", $"api/Project/{project}/templates")).Single()["id"];
            var saved = await Call("GET", $"api/Project/template/{template}");
            // In the saved template, A's transition points at B's id within the template.
            Assert.Equal((int)saved[1]["id"], (int)saved[0]["transitions"].Single()["toStatusId"]);

            var target = await AddTypeAsync(project, "Task");
            // Copying the template into another type fills that type's draft with A and B.
            await Call("POST", $"api/Project/type/{target}/template/{template}");
            Assert.Equal(new[] { "A", "B" }, Names(await Call("GET", $"api/Project/type/{target}/workflow")));
            await Call("DELETE", $"api/Project/template/{template}");
            Assert.Empty(await Call("GET", $"api/Project/{project}/templates"));

            // Deleting the draft empties the type's workflow list completely.
            await Call("DELETE", $"api/Project/type/{target}/workflow/draft");
            Assert.Empty(await Call("GET", $"api/Project/type/{target}/workflow"));
        }

        [Fact]
        public async Task ErrorPaths()
        {
            await ClientAsync();
            var project = await NewProjectAsync();
            var type = await AddTypeAsync(project);
            var other = await AddTypeAsync(project, "Other");
            // A second type named "Bug" in the same project is refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", $"api/Project/{project}/type", new { name = "Bug" })).StatusCode);
            // Renaming another type to an existing name is refused too.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("PUT", $"api/Project/type/{other}", new { name = "Bug" })).StatusCode);
            // Id 0 matches no type, so reading its attributes and adding a status both answer 404.
            Assert.Equal(HttpStatusCode.NotFound, (await Send("GET", "api/Project/type/0/attributes")).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Send("POST", "api/Project/type/0/status", new { name = "X" })).StatusCode);

            var attributes = await Call("GET", $"api/Project/type/{type}/attributes");
            // A new attribute may not reuse a built-in name such as Title.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", $"api/Project/type/{type}/attribute", new { name = "Title" })).StatusCode);
            // Title, at index 0, must stay required.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("PUT", $"api/Project/type/attribute/{attributes[0]["id"]}", new { isRequired = false })).StatusCode);
            // CreateDate, at index 1, refuses a default value.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("PUT", $"api/Project/type/attribute/{attributes[1]["id"]}", new { defaultValue = "now" })).StatusCode);
            // A built-in attribute's display name can still be changed.
            await Call("PUT", $"api/Project/type/attribute/{attributes[0]["id"]}", new { displayName = "Subject" });
        }
    }
}
