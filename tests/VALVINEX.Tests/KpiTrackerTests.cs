/*
 * Exercises the KpiTracker HTTP API end to end. It covers metric sets per order type (create,
 * draft, discard, apply, update, check), named metric templates, and the KPI state computed for a
 * single order. Requests go through Send, which signs in lazily and prefixes the KpiTracker route,
 * and Call, which also demands a success status and parses the JSON body. NewOrderType and
 * NewOrder write entities straight into the database through the fixture, so an order's status
 * history is fixed and its working hours can be traced by hand. Each test builds its own project
 * and order type, so metrics of one test never meet another's.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.KPI;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    /// <summary>
    /// Every test in the "app" collection shares one AppFixture, and xUnit runs the tests of a
    /// collection one after another.
    /// </summary>
    [Collection("app")]
    public class KpiTrackerTests
    {
        private readonly AppFixture _app;
        /// <summary>
        /// Created on the first request and reused afterwards; xUnit builds a new instance per
        /// test, so each test signs in once.
        /// </summary>
        private HttpClient _client;

        public KpiTrackerTests(AppFixture app)
        {
            _app = app;
        }

        private async Task<HttpResponseMessage> Send(string method, string url, object body = null)
        {
            _client ??= await _app.SignInAsync();
            // A null body sends no content, and any other object is serialized by AppFixture.Json;
            // url is appended to api/KpiTracker/, so callers pass only the relative route.
            return await _client.SendAsync(new HttpRequestMessage(new HttpMethod(method), "api/KpiTracker/" + url) { Content = body == null ? null : AppFixture.Json(body) });
        }

        private async Task<JToken> Call(string method, string url, object body = null)
        {
            var response = await Send(method, url, body);
            // Throws on any non-success status, so checks that expect 404, 204 or 400 must use
            // Send instead.
            response.EnsureSuccessStatusCode();
            var text = await response.Content.ReadAsStringAsync();
            // Routes that answer with no body, such as DELETE, give an empty string, and this
            // returns null instead of failing in JToken.Parse.
            return text.Length == 0 ? null : JToken.Parse(text);
        }

        /// <summary>
        /// An order type of a new project with statuses New, Work, Review, Done and an attribute Priority.
        /// </summary>
        private OrderType NewOrderType() => _app.Db(c =>
        {
            // Guid suffixes keep project and company names unique in a database shared by all
            // tests. Statuses are added as New, Work, Review, Done, and NewOrder relies on that
            // order when it takes the last one as Done.
            var type = new OrderType { Project = new Project { Name = "P" + Guid.NewGuid(), Company = new Company { Name = "C" + Guid.NewGuid() } }, Name = "T", ObjTemplate = new ObjTemplate() };
            // NewOrder looks this attribute up with Single(), so a second attribute on the
            // template would make that call throw.
            type.ObjTemplate.Attributes.Add(new AttTemplate { Name = "Priority", Type = AttributeType.List });
            foreach (var name in new[] { "New", "Work", "Review", "Done" })
                type.Statuses.Add(new OrderStatus { Name = name });
            c.OrderTypes.Add(type);
            return type;
        });

        /// <summary>
        /// A Low order created Fri 2025-01-10 17:00: Work until Mon 09:30, Review until 11:00, Work until Done at 11:15.
        /// </summary>
        private int NewOrder(OrderType type, DateTime created) => _app.Db(c =>
        {
            // The first person in the table is the initiator of every history entry, so the
            // database must already hold at least one person.
            var person = c.Persons.First().Id;
            // The order is placed directly in its last status, Done, so its current status agrees
            // with the final history entry.
            var order = new TabOrder { ProjectId = type.ProjectId, OrderTypeId = type.Id, StatusId = type.Statuses.Last().Id, Created = created };
            // The stored value is the JSON string "Low", quotes included; the test expects it not
            // to match the High metric's attributeValue.
            order.Values.Add(new OrderAttributeValue { AttributeId = type.ObjTemplate.Attributes.Single().Id, Value = "\"Low\"" });
            c.Orders.Add(order);
            // Saving first assigns order.Id, which the history entries need as their EntityId.
            c.SaveChanges();
            // Tuples are (old status, new status, time); the first change is stamped at the
            // creation time, so time in Work starts together with the order.
            var changes = new[] { ("New", "Work", "2025-01-10 17:00"), ("Work", "Review", "2025-01-13 09:30"), ("Review", "Work", "2025-01-13 11:00"), ("Work", "Done", "2025-01-13 11:15") };
            c.History.AddRange(changes.Select(h => new HistoryEntry { Subject = ActionSubjectType.Order, EntityId = order.Id, Action = HistoryAction.StatusChanged, InitiatorId = person, OldValue = h.Item1, NewValue = h.Item2, CreationDate = DateTime.Parse(h.Item3) }));
            return order.Id;
        });

        /// <summary>
        /// The property names of this anonymous object serialize to the request's name, targetHours
        /// and statuses fields; statuses lists the statuses whose time counts toward the metric.
        /// </summary>
        private static object Metric(string name, double targetHours, params string[] statuses) => new { name, targetHours, statuses };

        [Fact]
        public async Task KpiMetricsOfAnOrderTypeAreCreatedReadListedFoundAndDeleted()
        {
            var type = NewOrderType();
            var created = await Call("POST", "metrics/create", new { orderTypeId = type.Id, effectiveDate = "2025-01-01", metrics = new[] { Metric("Work", 8, "Work") } });
            Assert.Equal(("Work", new DateTime(2025, 1, 1)), ((string)(await Call("GET", $"orderType/{type.Id}/metrics"))["metrics"][0]["name"], (DateTime)created["effectiveDate"]));
            // The new project has only this order type, so its listing must hold exactly one
            // metric set.
            Assert.Equal((int)created["id"], (int)(await Call("GET", $"project/{type.ProjectId}/metrics/list")).Single()["id"]);
            Assert.Equal(type.Id, (int)(await Call("GET", $"orderType/{type.Id}/metrics/find"))["orderTypeId"]);
            await Call("DELETE", $"orderType/{type.Id}/metrics");
            // After deletion, find answers 204 No Content rather than 404, and Send is used so the
            // status can be read without Call throwing.
            Assert.Equal(HttpStatusCode.NoContent, (await Send("GET", $"orderType/{type.Id}/metrics/find")).StatusCode);
        }

        [Fact]
        public async Task KpiMetricsAreDraftedDiscardedAppliedAndTheirStructureUpdated()
        {
            var type = NewOrderType().Id;
            await Call("POST", "metrics/create", new { orderTypeId = type, metrics = new[] { Metric("Work", 8, "Work") } });
            var renamed = new { orderTypeId = type, metrics = new[] { Metric("Labour", 8, "Work") } };
            // A draft is kept beside the applied set. Reading the type's metrics then returns the
            // draft flagged isDraft, discard drops it and returns the applied set again, apply
            // makes the given set current, and update replaces the structure outright without
            // leaving a draft.
            await Call("PUT", "metrics/draft", renamed);
            Assert.True((bool)(await Call("GET", $"orderType/{type}/metrics/find"))["hasDraft"]);
            Assert.Equal(("Labour", true), ((string)(await Call("GET", $"orderType/{type}/metrics"))["metrics"][0]["name"], (bool)(await Call("GET", $"orderType/{type}/metrics"))["isDraft"]));
            Assert.Equal("Work", (string)(await Call("PUT", $"orderType/{type}/metrics/discard"))["metrics"][0]["name"]);
            Assert.Equal("Labour", (string)(await Call("PUT", "metrics/apply", renamed))["metrics"][0]["name"]);
            await Call("PUT", "metrics/update", new { orderTypeId = type, metrics = new[] { Metric("Review", 1, "Review") } });
            var actual = await Call("GET", $"orderType/{type}/metrics");
            Assert.Equal(("Review", false), ((string)actual["metrics"].Single()["name"], (bool)actual["isDraft"]));
        }

        [Fact]
        public async Task OnlyRenamedMetricsAreMinorChanges()
        {
            var type = NewOrderType().Id;
            // With no metrics saved yet, check reports false, even for a body with no metrics at
            // all.
            Assert.False((bool)await Call("PUT", "metrics/check", new { orderTypeId = type }));
            await Call("POST", "metrics/create", new { orderTypeId = type, metrics = new[] { Metric("Work", 8, "Work") } });
            // Only the rename counts as minor. The next calls change the target hours, add a
            // status, or give an effective date, and check reports each of them as not minor.
            Assert.True((bool)await Call("PUT", "metrics/check", new { orderTypeId = type, metrics = new[] { Metric("Labour", 8, "Work") } }));
            Assert.False((bool)await Call("PUT", "metrics/check", new { orderTypeId = type, metrics = new[] { Metric("Work", 9, "Work") } }));
            Assert.False((bool)await Call("PUT", "metrics/check", new { orderTypeId = type, metrics = new[] { Metric("Work", 8, "Work", "Review") } }));
            Assert.False((bool)await Call("PUT", "metrics/check", new { orderTypeId = type, effectiveDate = "2025-01-01", metrics = new[] { Metric("Work", 8, "Work") } }));
        }

        [Fact]
        public async Task KpiMetricsTemplateIsMadeFoundListedAppliedFromTodayAndDeleted()
        {
            // The Guid makes the name unique, since templates are listed across all projects and
            // older ones may still be stored.
            var name = "Kpi " + Guid.NewGuid();
            var template = await Call("POST", $"metrics/template?templateName={name}", new { metrics = new[] { Metric("Work", 4, "Work") } });
            Assert.Equal((int)template["id"], (int)(await Call("GET", $"metrics/template/find?templateName={name}"))["id"]);
            Assert.Contains(name, (await Call("GET", "metrics/templates")).Select(t => (string)t["name"]));
            var type = NewOrderType().Id;
            // The date is taken before and after applying, so the range check still holds if UTC
            // midnight passes in between; the template takes effect from today.
            var before = DateTime.UtcNow.Date;
            var applied = await Call("PUT", $"metrics/template/{template["id"]}?orderTypeId={type}");
            Assert.InRange((DateTime)applied["effectiveDate"], before, DateTime.UtcNow.Date);
            Assert.Equal(4.0, (double)applied["metrics"].Single()["targetHours"]);
            await Call("DELETE", $"metrics/template/{template["id"]}");
            Assert.Equal(HttpStatusCode.NoContent, (await Send("GET", $"metrics/template/find?templateName={name}")).StatusCode);
        }

        /// <summary>
        /// The order spends 1.5 + 0.25 working hours in Work and 1.5 in Review (system calendar, Mon-Fri 9-18), and is Done.
        /// </summary>
        [Fact]
        public async Task OrderKpisAreMetMissedInProgressOrNotApplicable()
        {
            var type = NewOrderType();
            // Trace: Work runs Fri 17:00 to 18:00 (1 h), Mon 09:00 to 09:30 (0.5 h) and Mon 11:00
            // to 11:15 (0.25 h), 1.75 h in all; Review runs 09:30 to 11:00, 1.5 h. Met targets 2 h
            // of Work, and 1.75 ≤ 2, so it is Met. Missed targets 3 h of Work plus Review, and
            // 3.25 > 3, so it is Missed. Current counts Done, where the order still is, so it is
            // InProgress. Never counts a status the type lacks, and High needs Priority High, so
            // both are NotApplicable.
            await Call("POST", "metrics/create", new
            {
                orderTypeId = type.Id, effectiveDate = "2025-01-01",
                metrics = new object[] { Metric("Met", 2, "Work"), Metric("Missed", 3, "Work", "Review"), Metric("Current", 1e6, "Done"), Metric("Never", 1, "Cancelled"),
                    new { name = "High", targetHours = 8, statuses = new[] { "Work" }, attribute = "Priority", attributeValue = "High" } }
            });
            var metrics = (await Call("GET", $"order/{NewOrder(type, new DateTime(2025, 1, 10, 17, 0, 0))}/metrics"))["metrics"];
            Assert.Equal(new[] { KpiState.Met, KpiState.Missed, KpiState.InProgress, KpiState.NotApplicable, KpiState.NotApplicable },
                metrics.Select(m => (KpiState)(int)m["state"]));
            // spentHours is checked only for the first two metrics, whose statuses the order
            // actually visited.
            Assert.Equal(new[] { 1.75, 3.25 }, metrics.Take(2).Select(m => (double)m["spentHours"]));
            // An order created before the set's effective date is outside it, so every metric is
            // NotApplicable even with the same history.
            var older = (await Call("GET", $"order/{NewOrder(type, new DateTime(2024, 12, 31))}/metrics"))["metrics"];
            Assert.All(older, m => Assert.Equal(KpiState.NotApplicable, (KpiState)(int)m["state"]));
        }

        [Fact]
        public async Task MissingMetricsTemplatesAndOrdersAreNotFoundAndMetricsAreOnePerOrderType()
        {
            var type = NewOrderType();
            // Each route targets something absent: metrics of a type that has none, an order whose
            // type has no metrics, order 0, or template 0.
            foreach (var (method, url) in new[] { ("GET", $"orderType/{type.Id}/metrics"), ("DELETE", $"orderType/{type.Id}/metrics"), ("PUT", $"orderType/{type.Id}/metrics/discard"),
                ("GET", $"order/{NewOrder(type, DateTime.UtcNow)}/metrics"), ("GET", "order/0/metrics"), ("PUT", "metrics/template/0?orderTypeId=0"), ("DELETE", "metrics/template/0") })
                Assert.Equal(HttpStatusCode.NotFound, (await Send(method, url)).StatusCode);
            // update needs existing metrics and create needs an existing order type, and both
            // answer 404 otherwise.
            Assert.Equal(HttpStatusCode.NotFound, (await Send("PUT", "metrics/update", new { orderTypeId = type.Id })).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Send("POST", "metrics/create", new { orderTypeId = 0 })).StatusCode);
            await Call("POST", "metrics/create", new { orderTypeId = type.Id });
            // An order type has at most one metric set, so a second create for the same type is
            // refused with 400.
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", "metrics/create", new { orderTypeId = type.Id })).StatusCode);
        }
    }
}
