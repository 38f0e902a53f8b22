/*
 * Exercises the versioned public API over HTTP. IntegrationAsync switches the API on as the admin
 * and gives _client a bearer token. Seed writes a project and order type straight into the
 * database, and Call sends token-authenticated requests under api/v1/ and parses the JSON reply.
 * Each test calls IntegrationAsync before Seed or Call, because Call needs _client to be set. The
 * refusal and Swagger tests use raw clients instead, since Call throws on any failure status.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    /// <summary>
    /// The "app" collection shares one AppFixture and database with other test classes, so every
    /// name seeded here carries a GUID to stay unique.
    /// </summary>
    [Collection("app")]
    public class PublicApiTests
    {
        private readonly AppFixture _app;
        private HttpClient _admin;
        private HttpClient _client;

        public PublicApiTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Switches the public API on and signs a client in with a new API token; returns the token's id.
        /// </summary>
        private async Task<int> IntegrationAsync()
        {
            _admin = await _app.SignInAsync();
            (await _admin.PutAsync("api/SystemSettings/api", null)).EnsureSuccessStatusCode();
            // The reply holds both the token string sent as the bearer credential and the numeric
            // id needed to delete it later.
            var token = JObject.Parse(await (await _admin.PostAsync("api/SystemSettings/token", AppFixture.Json(new { name = "t" + Guid.NewGuid() }))).Content.ReadAsStringAsync());
            // A fresh client is used so that the bearer header is its only credential, unlike
            // _admin.
            _client = _app.CreateClient();
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", (string)token["token"]);
            return (int)token["id"];
        }

        private async Task<JToken> Call(string method, string url, object body = null)
        {
            var response = await _client.SendAsync(new HttpRequestMessage(new HttpMethod(method), "api/v1/" + url) { Content = body == null ? null : AppFixture.Json(body) });
            // Throws on any failure status, so only successful replies reach the assertions.
            response.EnsureSuccessStatusCode();
            return JToken.Parse(await response.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// A project with the admin as member and an order type with a required Title, a Size and statuses New and Done.
        /// </summary>
        private (Project Project, OrderType Type) Seed()
        {
            using var scope = _app.Services.CreateScope();
            var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            // ShortName takes eight hex characters of a GUID and becomes the prefix of every order
            // record id in this project.
            var project = new Project { Name = "P" + Guid.NewGuid(), ShortName = "S" + Guid.NewGuid().ToString("N")[..8], Company = new Company { Name = "C" + Guid.NewGuid() } };
            // The admin is made the only member, which the project users listing asserts exactly.
            project.Members.Add(new ProjectMember { PersonId = context.Logons.Single(l => l.Login == "admin").PersonId });
            context.Projects.Add(project);
            context.SaveChanges();
            // This first SaveChanges assigns project.Id, which the order type needs.
            var type = new OrderType { ProjectId = project.Id, Name = "Bug", IsEnabled = true, ObjTemplate = new ObjTemplate() };
            type.ObjTemplate.Attributes.Add(new AttTemplate { Name = "Title", DisplayName = "Title", IsRequired = true });
            // DisplayOrder 1 puts Size after Title, the order the attributes listing must return.
            type.ObjTemplate.Attributes.Add(new AttTemplate { Name = "Size", Type = AttributeType.Number, DisplayOrder = 1 });
            // Because New is initial, it is the status a newly created order gets.
            type.Statuses.Add(new OrderStatus { Name = "New", IsInitial = true });
            type.Statuses.Add(new OrderStatus { Name = "Done", IsFinal = true });
            context.OrderTypes.Add(type);
            context.SaveChanges();
            return (project, type);
        }

        /// <summary>
        /// Maps each element of a JSON array to one string property, "name" unless another is
        /// given.
        /// </summary>
        private static string[] Names(JToken list, string name = "name") => list.Select(t => (string)t[name]).ToArray();

        [Fact]
        public async Task IntegrationListsProjectsUsersOrderTypesAttributesAndStatuses()
        {
            await IntegrationAsync();
            var (project, type) = Seed();
            Assert.Contains(project.ShortName, Names(await Call("GET", "projects"), "shortName"));
            Assert.Contains("admin", Names(await Call("GET", "users"), "fullName"));
            Assert.Equal(new[] { "admin" }, Names(await Call("GET", $"project/{project.Id}/users"), "fullName"));
            Assert.Equal(new[] { "Bug" }, Names(await Call("GET", $"project/{project.Id}/ordertypes")));
            var attributes = await Call("GET", $"ordertype/{type.Id}/attributes");
            Assert.Equal(new[] { "Title", "Size" }, Names(attributes));
            // The attribute type comes back as its enum name, not a number.
            Assert.Equal("Number", (string)attributes[1]["type"]);
            Assert.Equal(new[] { "New", "Done" }, Names(await Call("GET", $"ordertype/{type.Id}/statuses")));
        }

        [Fact]
        public async Task IntegrationCreatesReadsUpdatesListsAndMeasuresOrders()
        {
            await IntegrationAsync();
            var (project, type) = Seed();
            var created = await Call("POST", $"orderType/{type.Id}/order", new { title = "Printer", size = 3 });
            Assert.Equal(project.ShortName + "-1", (string)created["recordId"]);
            Assert.Equal("New", (string)created["status"]);

            // The update addresses the order by record id, and the read below uses the numeric id;
            // sending only Size leaves Title unchanged.
            var updated = await Call("PUT", $"order/{created["recordId"]}/attributes", new { Size = 5 });
            Assert.Equal(5, (int)updated["attributes"]["Size"]);
            Assert.Equal("Printer", (string)(await Call("GET", $"order/{created["id"]}/attributes"))["attributes"]["Title"]);

            await Call("POST", $"orderType/{type.Id}/order", new { title = "Scanner" });
            Assert.Equal(2, (await Call("GET", $"project/{project.Id}/orders")).Count());
            // Only the second order has a Number above 1, so one item remains, and $count reports
            // that filtered count.
            var page = await Call("GET", $"project/{project.Id}/orders/odata?$filter=Number gt 1&$orderby=Created desc&$count=true");
            Assert.Equal(1, (int)page["count"]);
            Assert.Equal(project.ShortName + "-2", (string)page["items"][0]["recordId"]);
            var all = await Call("GET", $"project/{project.Id}/orders/odata?$select=recordId");
            // Both orders fit in one page, so nextPageLink is null.
            Assert.Equal((2, JTokenType.Null), (all["items"].Count(), all["nextPageLink"].Type));

            var sla = await Call("GET", $"order/{created["id"]}/sla");
            Assert.Equal((int)created["id"], (int)sla["orderId"]);
            Assert.Empty(sla["metrics"]);
        }

        [Fact]
        public async Task DisabledApiDeletedTokenAndUnknownOrderAreRefused()
        {
            var tokenId = await IntegrationAsync();
            // An unknown record id gives 404 rather than an auth failure, so the token is accepted
            // on the api/latest route too.
            Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync("api/latest/order/NONE-1/attributes")).StatusCode);
            (await _admin.DeleteAsync("api/SystemSettings/api")).EnsureSuccessStatusCode();
            Assert.Equal(HttpStatusCode.BadRequest, (await _client.GetAsync("api/v1/projects")).StatusCode);
            (await _admin.PutAsync("api/SystemSettings/api", null)).EnsureSuccessStatusCode();
            (await _admin.DeleteAsync($"api/SystemSettings/token/{tokenId}")).EnsureSuccessStatusCode();
            // A deleted token gives 404, while the admin client, which never had a token, gets
            // 403.
            Assert.Equal(HttpStatusCode.NotFound, (await _client.GetAsync("api/v1/projects")).StatusCode);
            Assert.Equal(HttpStatusCode.Forbidden, (await _admin.GetAsync("api/v1/projects")).StatusCode);
        }

        [Fact]
        public async Task SwaggerDocumentHoldsOnlyThePublicApi()
        {
            var document = JObject.Parse(await _app.CreateClient().GetStringAsync("swagger/v1/swagger.json"));
            Assert.Contains("/api/v1/orderType/{orderTypeId}/order", ((JObject)document["paths"]).Properties().Select(p => p.Name));
            Assert.All(((JObject)document["paths"]).Properties(), p => Assert.StartsWith("/api/v1/", p.Name));
            // Every schema must be a PublicApi type or ListItem.
            Assert.All(((JObject)document["components"]["schemas"]).Properties(), p => Assert.True(p.Name.StartsWith("PublicApi") || p.Name == "ListItem", p.Name));
        }
    }
}
