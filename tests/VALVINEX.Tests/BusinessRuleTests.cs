/*
 * Tests the business-rule, bulk-edit and rule-template HTTP API end to end against the application
 * hosted by AppFixture. Each test seeds its own project with SeedAsync, which writes straight to
 * the database and returns the ids the test needs. The test then drives the API through Call with
 * the signed-in client and checks the effects in the JSON replies and by reading the database
 * through State or _app.Db. SeedAsync must run before any Call, because it is what sets _client.
 * Rules are built from If conditions and anonymous action objects and posted by RuleAsync.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    /// <summary>
    /// Classes in the "app" collection share one AppFixture, and xUnit runs them one after another,
    /// so they all see one database.
    /// </summary>
    [Collection("app")]
    public class BusinessRuleTests
    {
        private readonly AppFixture _app;
        /// <summary>
        /// Set on first use by SeedAsync. xUnit makes a new instance for each test, so each test
        /// signs in once.
        /// </summary>
        private HttpClient _client;

        public BusinessRuleTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Orders holds the ids of orders 1, 2 and 3 in that order, so Orders[0] is the open
        /// high-severity order and Orders[2] the Done one.
        /// </summary>
        private record Data(int Project, int Type, int User, string Email, int[] Orders);

        /// <summary>
        /// A project of admin and a user, with order type Bug (Severity: low/high, Points, Assignee; Open -> Done) and
        /// orders 1 (high, 5 points, Open), 2 (low, 10 points, Open) and 3 (Done).
        /// </summary>
        private async Task<Data> SeedAsync()
        {
            // The ??= signs in only once per instance, even when a test seeds twice.
            _client ??= await _app.SignInAsync();
            return _app.Db(c =>
            {
                // A fresh GUID each call keeps every seed's user, project and company apart,
                // including the two seeds of the template test.
                var email = $"u{Guid.NewGuid():N}@test.local";
                var user = new Person { FullName = "User " + email, Email = email };
                // Needs exactly one logon named admin; Single throws if there is none or more than
                // one.
                var admin = c.Logons.Single(l => l.Login == "admin").PersonId;
                var project = new Project { Name = "P" + Guid.NewGuid(), Company = new Company { Name = "C" + Guid.NewGuid() } };
                project.Members.Add(new ProjectMember { PersonId = admin });
                project.Members.Add(new ProjectMember { Person = user });
                // Each seed gets its own dictionary name for the Severity domain. The high value
                // is given DisplayOrder 1, and the values endpoint later lists low before high.
                var domain = Guid.NewGuid().ToString("N");
                c.DataDictionaries.Add(new DataDictionary { Name = domain, Values = { new DataDictionaryValue { Value = "low" }, new DataDictionaryValue { Value = "high", DisplayOrder = 1 } } });
                // Position matters: Order pairs its i-th value string with attributes[i], so
                // values go Severity, Points, Assignee.
                var attributes = new[] { new AttTemplate { Name = "Severity", Type = AttributeType.List, Domain = domain }, new AttTemplate { Name = "Points", Type = AttributeType.Number }, new AttTemplate { Name = "Assignee", Type = AttributeType.User } };
                var open = new OrderStatus { Name = "Open", IsInitial = true };
                var done = new OrderStatus { Name = "Done" };
                // Open has the only transition, to Done, and Done has none. A bulk edit back to
                // Open is therefore refused, and a Done order has no reachable statuses.
                open.Transitions.Add(new OrderTransition { Name = "Close", ToStatus = done });
                var type = new OrderType { Project = project, Name = "Bug", IsEnabled = true, ObjTemplate = new ObjTemplate { Attributes = attributes }, Statuses = { open, done } };
                c.OrderTypes.Add(type);
                // This first save gives project, type and attributes their ids, which Order reads
                // through project.Id.
                c.SaveChanges();
                // Values maps each given string to the attribute at the same index. Passing fewer
                // strings leaves the later attributes with no value row, so order 3 has none at
                // all.
                TabOrder Order(int number, OrderStatus status, params string[] values) => new TabOrder
                {
                    ProjectId = project.Id, OrderType = type, Status = status, Number = number, Created = DateTime.UtcNow, CreatedById = admin,
                    Values = values.Select((v, i) => new OrderAttributeValue { Attribute = attributes[i], Value = v }).ToList()
                };
                // Values are stored as JSON text: a list value keeps its quotes ("\"high\"") and
                // numbers are bare. This is why State returns the quoted form.
                var orders = new[] { Order(1, open, "\"high\"", "5"), Order(2, open, "\"low\"", "10"), Order(3, done) };
                c.Orders.AddRange(orders);
                c.SaveChanges();
                // The ids are read after the second save, so they are the database ids the API
                // uses.
                return new Data(project.Id, type.Id, user.Id, email, orders.Select(o => o.Id).ToArray());
            });
        }

        /// <summary>
        /// Fails the test with the actual status and body when the response status differs from the
        /// expected one. JSON is parsed only for a 200 reply with a body; a 204 or an expected
        /// error returns null.
        /// </summary>
        private async Task<JToken> Call(string method, string url, object body = null, HttpStatusCode status = HttpStatusCode.OK)
        {
            var response = await _client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url) { Content = body == null ? null : AppFixture.Json(body) });
            var text = await response.Content.ReadAsStringAsync();
            Assert.True(status == response.StatusCode, $"{response.StatusCode}: {text}");
            return status == HttpStatusCode.OK && text.Length > 0 ? JToken.Parse(text) : null;
        }

        /// <summary>
        /// Builds a condition in the shape the API accepts; @ is needed because operator is a
        /// keyword. values holds one entry, or none when no value is given, as for IsEmpty.
        /// </summary>
        private static object If(string type, string op, string value = null, string attribute = null) =>
            new { type, @operator = op, attribute, values = value == null ? Array.Empty<string>() : new[] { value } };

        /// <summary>
        /// conditions may be null; such a rule selects every order of the project, as Matching with
        /// no conditions shows.
        /// </summary>
        private async Task<int> RuleAsync(int project, string name, object[] conditions, params object[] actions) =>
            (int)(await Call("POST", $"api/Project/{project}/businessrules", new { name, conditions, actions }))["id"];

        /// <summary>
        /// Uses GET without a body and POST with one. It maps the returned orders to their order
        /// numbers (1, 2, 3), not their ids.
        /// </summary>
        private async Task<int[]> Numbers(string url, object body = null) =>
            (await Call(body == null ? "GET" : "POST", url, body)).Select(o => (int)o["number"]).ToArray();

        /// <summary>
        /// Takes one string property from each item. Value lists are read with "id" instead of the
        /// default "name".
        /// </summary>
        private string[] Names(JToken list, string name = "name") => list.Select(t => (string)t[name]).ToArray();

        /// <summary>
        /// Reads the status name and the raw stored Severity and Assignee texts from the database.
        /// An attribute with no value row gives null.
        /// </summary>
        private (string Status, string Severity, string Assignee) State(int order) => _app.Db(c =>
        {
            var o = c.Orders.Include(x => x.Status).Include(x => x.Values).ThenInclude(v => v.Attribute).Single(x => x.Id == order);
            string Value(string name) => o.Values.SingleOrDefault(v => v.Attribute.Name == name)?.Value;
            return (o.Status.Name, Value("Severity"), Value("Assignee"));
        });

        [Fact]
        public async Task RulesAreCreatedReadUpdatedListedFoundSwitchedAndDeleted()
        {
            var d = await SeedAsync();
            var id = await RuleAsync(d.Project, "Close high", new[] { If("Attribute", "Equals", "high", "Severity") }, new { type = "SetStatus", value = "Done" });
            var rule = await Call("GET", $"api/BusinessRule/{id}");
            Assert.Equal(("Severity", "Done", false), ((string)rule["conditions"][0]["attribute"], (string)rule["actions"][0]["value"], (bool)rule["isDisabled"]));

            // The PUT replaces name, description and conditions. The find-by-name call then finds
            // the same rule under its new name.
            await Call("PUT", $"api/BusinessRule/{id}", new { name = "Close", description = "All", conditions = Array.Empty<object>() });
            Assert.Equal(id, (int)(await Call("GET", $"api/BusinessRule/{d.Project}/find?name=Close"))["id"]);
            await Call("POST", $"api/BusinessRule/{id}/disable");
            // The seed is a fresh project, so the only disabled rule listed is this one and Single
            // holds.
            var list = await Call("GET", $"api/Project/{d.Project}/businessrules?$filter=isDisabled eq true");
            Assert.Equal(("Close", "All"), ((string)list["items"].Single()["name"], (string)list["items"].Single()["description"]));
            await Call("POST", $"api/BusinessRule/{id}/enable");
            Assert.False((bool)(await Call("GET", $"api/BusinessRule/{id}"))["isDisabled"]);

            await Call("DELETE", $"api/BusinessRule/{id}");
            await Call("GET", $"api/BusinessRule/{id}", status: HttpStatusCode.NotFound);
            // A missing rule answers 404 when read by id, but find with an unknown name answers
            // 204 with no body.
            await Call("GET", $"api/BusinessRule/{d.Project}/find?name=Close", status: HttpStatusCode.NoContent);
        }

        [Fact]
        public async Task RunChangesMatchingOrdersNotifiesByMailAndInAppAndKeepsHistory()
        {
            // The listener is disposed at the end of the test. The mail the rule sends inside the
            // MailOnAsync body is expected to arrive at its port.
            using var smtp = new SmtpListener();
            var d = await SeedAsync();
            await AppFixture.MailOnAsync(_client, smtp.Port, async () =>
            {
                var id = await RuleAsync(d.Project, "Assign high", new[] { If("Attribute", "Equals", "high", "Severity") },
                    new { type = "SetStatus", value = "Done" }, new { type = "SetAttribute", attribute = "Assignee", value = d.User.ToString() },
                    new { type = "SendEmail", attribute = "Assignee" }, new { type = "SendInAppNotification", userIds = new[] { d.User } });
                // Only order 1 has Severity high, so number 1 is the only suitable order.
                Assert.Equal(new[] { 1 }, await Numbers($"api/BusinessRule/{id}/suitableorders"));

                var result = (await Call("POST", $"api/BusinessRule/{id}/execute")).Single();
                // A result of 0 marks an order the run changed; bulk edit uses 2 for refused or
                // unknown orders.
                Assert.Equal((d.Orders[0], 0), ((int)result["orderId"], (int)result["result"]));
                // Severity keeps its quoted stored form, and Assignee now holds the user id as
                // text.
                Assert.Equal(("Done", "\"high\"", d.User.ToString()), State(d.Orders[0]));
                // The one run is expected to leave two history entries on order 1.
                Assert.Equal(2, _app.Db(c => c.History.Count(h => h.EntityId == d.Orders[0] && h.Subject == ActionSubjectType.Order)));
                smtp.WaitFor(d.Email, "Subject: Business rule \"Assign high\": 1 order(s)");
                Assert.Contains("#1", _app.Db(c => c.NotificationMessages.Single(n => n.PersonId == d.User)).Text);

                // Order 2 is low, so the rule's condition does not select it and the call answers
                // 1, as it does for any order its conditions miss.
                Assert.Equal(1, (int)await Call("POST", $"api/BusinessRule/{id}/executebyorderid/{d.Orders[1]}"));
                // The history lists the by-id run (0 orders) before the earlier full run (1
                // order), so runs[1] is the run that changed order 1.
                var runs = (await Call("GET", $"api/BusinessRule/{id}/history?fromDate={DateTime.UtcNow.AddHours(-1):s}"))["runs"];
                Assert.Equal(new[] { 0, 1 }, runs.Select(r => (int)r["ordersCount"]));
                Assert.Equal(d.Orders[0], (int)(await Call("GET", $"api/BusinessRule/affectedorders?runId={runs[1]["runId"]}")).Single()["orderId"]);
            });
        }

        [Fact]
        public async Task RunWhoseMailCantBeSentGoesOnWithTheOtherActionsAndIsRecorded()
        {
            var d = await SeedAsync();
            // ClosedPort gives a port nothing listens on, so the SendEmail action cannot deliver.
            await AppFixture.MailOnAsync(_client, AppFixture.ClosedPort(), async () =>
            {
                var id = await RuleAsync(d.Project, "Mail fails", new[] { If("Attribute", "Equals", "high", "Severity") },
                    new { type = "SetAttribute", attribute = "Assignee", value = d.User.ToString() }, new { type = "SendEmail", attribute = "Assignee" },
                    new { type = "SendInAppNotification", userIds = new[] { d.User } });
                // The order's result stays 0, and the in-app notification is still written even
                // though the mail failed.
                Assert.Equal(0, (int)(await Call("POST", $"api/BusinessRule/{id}/execute")).Single()["result"]);
                Assert.Equal(1, _app.Db(c => c.NotificationMessages.Count(n => n.PersonId == d.User)));
                // Exactly one run is recorded despite the failed mail.
                Assert.Single((await Call("GET", $"api/BusinessRule/{id}/history"))["runs"]);
            });
        }

        [Fact]
        public async Task RuleReadShowsItsLastRunAsTheListDoes()
        {
            var d = await SeedAsync();
            // Null conditions with no actions: the rule matches every order and changes nothing,
            // so it can be run repeatedly.
            var id = await RuleAsync(d.Project, "Runs", null);
            await Call("POST", $"api/BusinessRule/{id}/execute");
            await Call("POST", $"api/BusinessRule/{id}/execute");
            var listed = (await Call("GET", $"api/Project/{d.Project}/businessrules"))["items"].Single()["lastRun"];
            // After two runs, the list and the single read must report the same lastRun time.
            Assert.Equal((DateTime)listed, (DateTime)(await Call("GET", $"api/BusinessRule/{id}"))["lastRun"]);
        }

        [Fact]
        public async Task ConditionsOfEachKindSelectOrdersAndDisabledRulesDoNotRun()
        {
            var d = await SeedAsync();
            var id = await RuleAsync(d.Project, "Conditions", null);
            // Replaces the rule's conditions through PUT, then returns the numbers of the orders
            // they now select.
            async Task<int[]> Matching(params object[] conditions)
            {
                await Call("PUT", $"api/BusinessRule/{id}", new { name = "Conditions", conditions });
                return await Numbers($"api/BusinessRule/{id}/suitableorders");
            }

            Assert.Equal(new[] { 1, 2, 3 }, await Matching());
            Assert.Equal(new[] { 1, 2, 3 }, await Matching(If("OrderType", "Equals", d.Type.ToString())));
            // Lowercase "done" matches status Done, so the status comparison ignores case.
            Assert.Equal(new[] { 3 }, await Matching(If("Status", "Equals", "done")));
            // NotEquals also selects order 3, which has no Severity at all.
            Assert.Equal(new[] { 2, 3 }, await Matching(If("Attribute", "NotEquals", "high", "Severity")));
            // "IG" matches "high", so Contains ignores case as well.
            Assert.Equal(new[] { 1 }, await Matching(If("Attribute", "Contains", "IG", "Severity")));
            Assert.Equal(new[] { 3 }, await Matching(If("Attribute", "IsEmpty", null, "Severity")));
            // Points compare as numbers: 10 > 7 selects order 2, and 5 < 7.5 selects order 1.
            // Order 3 has no Points and matches neither.
            Assert.Equal(new[] { 2 }, await Matching(If("Attribute", "GreaterThan", "7", "Points")));
            Assert.Equal(new[] { 1 }, await Matching(If("Attribute", "LessThan", "7.5", "Points")));
            // No SLA is defined for this type, so every order's SLA state is empty.
            Assert.Equal(new[] { 1, 2, 3 }, await Matching(If("SlaState", "IsEmpty")));

            // Both conditions must hold. No Open order lacks a Severity, so nothing matches.
            Assert.Empty(await Matching(If("Status", "Equals", "Open"), If("Attribute", "IsEmpty", null, "Severity")));
            // A run that selects nothing returns an empty result list.
            Assert.Empty(await Call("POST", $"api/BusinessRule/{id}/execute"));
            Assert.Equal(1, (int)await Call("POST", $"api/BusinessRule/{id}/executebyorderid/{d.Orders[0]}"));

            await Call("POST", $"api/BusinessRule/{id}/disable");
            // Once disabled, the rule is refused with 400 by both execute routes.
            await Call("POST", $"api/BusinessRule/{id}/execute", status: HttpStatusCode.BadRequest);
            await Call("POST", $"api/BusinessRule/{id}/executebyorderid/{d.Orders[0]}", status: HttpStatusCode.BadRequest);
        }

        [Fact]
        public async Task WhatRulesAndBulkEditsActOnIsListed()
        {
            var d = await SeedAsync();
            var p = $"api/BusinessRule/project/{d.Project}";
            // Attribute names come back sorted alphabetically.
            Assert.Equal(new[] { "Assignee", "Points", "Severity" }, Names(await Call("GET", $"{p}/attributes")));
            // List values follow the dictionary's display order: low first, then high with
            // DisplayOrder 1.
            Assert.Equal(new[] { "low", "high" }, Names(await Call("GET", $"{p}/attribute/values?attributeName=Severity&attributeType=5"), "id"));
            // Points values come from the stored values of the orders. They are sorted here, where
            // string order puts "10" before "5".
            Assert.Equal(new[] { "10", "5" }, Names(await Call("GET", $"{p}/attribute/values?attributeName=Points&attributeType=2"), "id").OrderBy(v => v));
            Assert.Equal(new[] { "Done", "Open" }, Names(await Call("GET", $"{p}/statuses")));
            Assert.Equal(d.Type, (int)(await Call("GET", $"{p}/types")).Single()["id"]);
            Assert.Contains(d.User, (await Call("GET", $"{p}/users")).Select(u => (int)u["id"]));
            Assert.Equal("SlaState", (string)(await Call("GET", "api/BusinessRule/sla/attributes")).Single()["name"]);

            Assert.Equal(new[] { "Assignee", "Points", "Severity" }, Names(await Call("POST", "api/BulkEdit/attributes", d.Orders)));
            // Orders 1 and 2 are both Open, so Done is the only status they can all reach.
            Assert.Equal(new[] { "Done" }, Names(await Call("POST", "api/BulkEdit/statuses", d.Orders.Take(2))));
            // Adding order 3, which is Done and has no transitions, leaves no status that every
            // selected order can reach.
            Assert.Empty(await Call("POST", "api/BulkEdit/statuses", d.Orders));
            Assert.Contains(d.User, (await Call("POST", "api/BulkEdit/users", d.Orders)).Select(u => (int)u["id"]));
            Assert.Contains(d.User.ToString(), Names(await Call("POST", "api/BulkEdit/attribute/values?attributeName=Assignee&attributeType=6", d.Orders), "id"));

            // The templates contain the placeholders the API fills in, such as {RuleName},
            // {FullName} and {Number}.
            var mail = await Call("GET", "api/BusinessRule/emailnotificationtemplate");
            Assert.Contains("{RuleName}", (string)mail["subject"]);
            Assert.Contains("{FullName}", (string)mail["body"]);
            Assert.Contains("{Number}", await _client.GetStringAsync("api/BusinessRule/inappnotificationtemplate"));
        }

        [Fact]
        public async Task BulkEditChangesEverySelectedOrderAndReportsEach()
        {
            var d = await SeedAsync();
            // Id 0 matches no order, and results come back in request order.
            var results = await Call("POST", "api/BulkEdit/execute", new
            {
                orderIds = new[] { d.Orders[0], d.Orders[2], 0 },
                actions = new object[] { new { type = "SetStatus", value = "Done" }, new { type = "SetAttribute", attribute = "Severity", value = "low" } }
            });
            // Order 3 is already Done, yet SetStatus Done still gives 0; only the unknown id gets
            // 2.
            Assert.Equal(new[] { 0, 0, 2 }, results.Select(r => (int)r["result"]));
            // SetAttribute stores "low" in the same quoted JSON form as the seeded values, and
            // Assignee stays unset.
            Assert.Equal(("Done", "\"low\"", null), State(d.Orders[0]));
            Assert.Equal(("Done", "\"low\"", null), State(d.Orders[2]));

            // Done has no transition to Open, so this change is refused with result 2 and the
            // status stays Done.
            var refused = (await Call("POST", "api/BulkEdit/execute", new { orderIds = new[] { d.Orders[0] }, actions = new[] { new { type = "SetStatus", value = "Open" } } })).Single();
            Assert.Equal(2, (int)refused["result"]);
            Assert.Equal("Done", State(d.Orders[0]).Status);
        }

        [Fact]
        public async Task TemplatesAreMadeFromRulesReadAppliedAndRemoved()
        {
            var d = await SeedAsync();
            var a = await RuleAsync(d.Project, "Bugs", new[] { If("OrderType", "Equals", d.Type.ToString()) });
            var b = await RuleAsync(d.Project, "All", null);
            var name = "Template " + Guid.NewGuid();
            // The template is made from both rules and found again by its unique name.
            await Call("POST", "api/BusinessRulesTemplate", new { name, businessRuleIds = new[] { a, b } });
            var id = (int)(await Call("GET", "api/BusinessRulesTemplate")).Single(t => (string)t["name"] == name)["id"];
            var template = await Call("GET", $"api/BusinessRulesTemplate/{id}/rules");
            // Rules are listed by name. The OrderType condition is stored as the type's name "Bug"
            // rather than its id, so applying it can map it to another project's type.
            Assert.Equal(("All", "Bugs", "Bug"), ((string)template["rules"][0]["name"], (string)template["rules"][1]["name"], (string)template["rules"][1]["conditions"][0]["values"][0]));

            var e = await SeedAsync();
            // The target project already has a rule named All, so applying the template skips it.
            await RuleAsync(e.Project, "All", null);
            var applied = await Call("POST", $"api/BusinessRulesTemplate/project/{e.Project}/apply", new[] { id });
            Assert.Equal(("Bugs", "All"), ((string)applied["added"].Single(), (string)applied["skipped"].Single()));
            var copy = (int)(await Call("GET", $"api/BusinessRule/{e.Project}/find?name=Bugs"))["id"];
            // In the copied rule, the condition holds the id of the target project's own Bug type.
            Assert.Equal(e.Type.ToString(), (string)(await Call("GET", $"api/BusinessRule/{copy}"))["conditions"][0]["values"][0]);
            // This project has no order types, so Bugs, whose condition needs a Bug type, is
            // skipped, while All is applied.
            var bare = _app.Db(c => c.Projects.Add(new Project { Name = "P" + Guid.NewGuid(), Company = new Company { Name = "C" + Guid.NewGuid() } }).Entity);
            Assert.Equal(new[] { "Bugs" }, (await Call("POST", $"api/BusinessRulesTemplate/project/{bare.Id}/apply", new[] { id }))["skipped"].Values<string>());

            await Call("DELETE", $"api/BusinessRulesTemplate/{id}");
            await Call("GET", $"api/BusinessRulesTemplate/{id}/rules", status: HttpStatusCode.NotFound);
        }

        [Fact]
        public async Task ErrorPaths()
        {
            var d = await SeedAsync();
            // SetStatus names a status the type does not have, and the rule has no conditions, so
            // it runs on every order.
            var id = await RuleAsync(d.Project, "Nowhere", null, new { type = "SetStatus", value = "Nowhere" });
            // The failure comes back as a message on the order's result entry, not as an HTTP
            // error.
            Assert.Equal("The order type has no status Nowhere", (string)(await Call("POST", $"api/BusinessRule/{id}/execute"))[0]["message"]);
            // A second rule named Nowhere in the same project is refused with 400.
            await Call("POST", $"api/Project/{d.Project}/businessrules", new { name = "Nowhere" }, HttpStatusCode.BadRequest);
            // A blank name is also refused with 400.
            await Call("POST", $"api/Project/{d.Project}/businessrules", new { name = " " }, HttpStatusCode.BadRequest);
            await Call("GET", "api/BusinessRule/0", status: HttpStatusCode.NotFound);
            await Call("POST", $"api/BusinessRule/{id}/executebyorderid/0", status: HttpStatusCode.NotFound);
            // A runId that is not a valid run id answers 404 rather than 400.
            await Call("GET", "api/BusinessRule/affectedorders?runId=none", status: HttpStatusCode.NotFound);
            await Call("POST", "api/BusinessRulesTemplate", new { name = "T" + Guid.NewGuid(), businessRuleIds = new[] { 0 } }, HttpStatusCode.NotFound);
            await Call("POST", $"api/BusinessRulesTemplate/project/{d.Project}/apply", new[] { 0 }, HttpStatusCode.NotFound);
        }
    }
}
