/*
 * Checks the Dashboard API's reports and exports against one shared seeded project. Create writes
 * directly to the database: three people, an order type with three User attributes and
 * New/Work/Done statuses, a calendar that lists all seven days, SLA and KPI definitions, and three
 * orders with their status histories. The seed lives in the static _seed, built on first read of
 * S, so all tests of the class share it and only read it. Send adds the project id to every
 * request and signs in with a licence on first use. Expected counts, dates and indexes are derived
 * from the seeded history.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.KPI;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    [Collection("app")]
    public class DashboardTests
    {
        private readonly AppFixture _app;
        /// <summary>
        /// Static so it outlives xUnit's per-test instances and Create runs only once.
        /// </summary>
        private static Seed _seed;
        private HttpClient _client;

        public DashboardTests(AppFixture app)
        {
            _app = app;
        }

        /// <summary>
        /// Now is the moment of seeding, used to derive expected dates that depend on the current
        /// time.
        /// </summary>
        private record Seed(int Project, int E1, int E2, int Qa, string E1Name, string Type, DateTime Now);

        /// <summary>
        /// A project working round the clock with orders of type New -> Work -> Done (SLA New..Done 48 h, KPI Work 8 h):
        /// A active since an hour ago (E1, QA, assignee E1, due tomorrow); B done on 2025-01-10 within an hour (E1, QA);
        /// C (E2, QA) sent back to New, done late, reopened and done again on 2025-01-10.
        /// </summary>
        private Seed Create()
        {
            // A separate scope so the context is disposed once seeding ends.
            using var scope = _app.Services.CreateScope();
            var c = scope.ServiceProvider.GetRequiredService<AppDbContext>();
            // The tag makes every name unique, so these rows never mix with other tests' data.
            var tag = Guid.NewGuid().ToString("N");
            var people = new[] { "E1", "E2", "QA" }.Select(n => new Person { FullName = $"{n} {tag}", Email = $"{n}{tag}@test" }).ToArray();
            var type = new OrderType { Project = new Project { Name = "Dash" + tag, Company = new Company { Name = "C" + tag } }, Name = "T" + tag, IsEnabled = true, ObjTemplate = new ObjTemplate() };
            // Position matters: Order pairs these with the engineer, QA and assignee in this
            // order.
            foreach (var name in new[] { "PackagingEngineer", "QAEngineer", "Assignee" })
                type.ObjTemplate.Attributes.Add(new AttTemplate { Name = name, DisplayName = name, Type = AttributeType.User });
            foreach (var name in new[] { "New", "Work", "Done" })
                type.Statuses.Add(new OrderStatus { Name = name, IsInitial = name == "New", IsFinal = name == "Done" });
            c.Persons.AddRange(people);
            c.OrderTypes.Add(type);
            c.SaveChanges();
            // This comes after the first save because it needs type.ProjectId. Each of the seven
            // days ends at 24 hours, and the calendar is the project's default.
            var calendar = new Calendar { Name = "24/7", ProjectId = type.ProjectId, IsDefault = true, WorkingDays = Enum.GetValues<DayOfWeek>().Select(d => new WorkingDay { Day = d, End = TimeSpan.FromHours(24) }).ToList() };
            c.Calendars.Add(calendar);
            c.SaveChanges();
            // One SLA target of 48 hours, defined over the New and Done statuses.
            c.SlaMetrics.Add(new SlaMetrics { OrderTypeId = type.Id, CalendarId = calendar.Id, Structure = "[{\"Name\":\"Resolve\",\"TargetHours\":48,\"Statuses\":[{\"Status\":\"New\",\"State\":0},{\"Status\":\"Done\",\"State\":2}]}]" });
            // A single KPI of 8 hours spent in Work. The early effective date covers all seeded
            // history.
            c.KpiMetrics.Add(new KpiMetrics { OrderTypeId = type.Id, CalendarId = calendar.Id, EffectiveDate = new DateTime(2000, 1, 1), Structure = "[{\"Name\":\"Work\",\"TargetHours\":8,\"Statuses\":[\"Work\"]}]" });
            var now = DateTime.UtcNow;
            // The current status is the To of the last change, and Created is the time of the
            // first change. Null people are skipped, so an order without an assignee gets no
            // Assignee value.
            void Order(int number, Person engineer, Person assignee, DateTime? due, params (string From, string To, DateTime At)[] changes)
            {
                var order = new TabOrder { Number = number, ProjectId = type.ProjectId, OrderTypeId = type.Id, StatusId = type.Statuses.Single(s => s.Name == changes.Last().To).Id, Created = changes[0].At, DueDate = due };
                foreach (var (attribute, person) in type.ObjTemplate.Attributes.Zip(new[] { engineer, people[2], assignee }).Where(p => p.Second != null))
                    order.Values.Add(new OrderAttributeValue { AttributeId = attribute.Id, Value = person.Id.ToString() });
                c.Orders.Add(order);
                // Saved here to give order.Id to its history rows; those rows are saved by the
                // final SaveChanges.
                c.SaveChanges();
                // One StatusChanged entry per change, all initiated by E1. The reports compute
                // times from these entries.
                c.History.AddRange(changes.Select(h => new HistoryEntry { Subject = ActionSubjectType.Order, EntityId = order.Id, Action = HistoryAction.StatusChanged, InitiatorId = people[0].Id, OldValue = h.From, NewValue = h.To, CreationDate = h.At }));
            }
            // Order 1 is active: it has been in Work for an hour and is due at noon tomorrow.
            Order(1, people[0], people[0], now.Date.AddDays(1).AddHours(12), ("New", "Work", now.AddHours(-1)));
            // Order 2 moved from Work to Done within one hour on 2025-01-10, meeting the SLA and
            // the KPI.
            Order(2, people[0], null, null, ("New", "Work", new DateTime(2025, 1, 10, 10, 0, 0)), ("Work", "Done", new DateTime(2025, 1, 10, 11, 0, 0)));
            // Order 3 went from New on Jan 6 to first Done on Jan 9, which is 72 h, over the 48 h
            // SLA. Its first Work spell lasted 24 h, over the 8 h KPI. It was also sent back to
            // New, and reopened on Jan 10.
            Order(3, people[1], null, null, ("New", "Work", new DateTime(2025, 1, 6, 9, 0, 0)), ("Work", "New", new DateTime(2025, 1, 7, 9, 0, 0)), ("New", "Work", new DateTime(2025, 1, 8, 9, 0, 0)),
                ("Work", "Done", new DateTime(2025, 1, 9, 9, 0, 0)), ("Done", "Work", new DateTime(2025, 1, 10, 9, 0, 0)), ("Work", "Done", new DateTime(2025, 1, 10, 12, 0, 0)));
            c.SaveChanges();
            return new Seed(type.ProjectId, people[0].Id, people[1].Id, people[2].Id, people[0].FullName, type.Name, now);
        }

        private Seed S => _seed ??= Create();

        private async Task<HttpResponseMessage> Send(string method, string url, object body = null)
        {
            _client ??= await _app.SignInAsync(licensed: true);
            // Adds projectId with & when the url already has a query and with ? otherwise, for
            // example "completed?fromDate=…&projectId=7". EnsureSuccessStatusCode throws on any
            // non-2xx reply.
            var request = new HttpRequestMessage(new HttpMethod(method), $"api/Dashboard/{url}{(url.Contains('?') ? '&' : '?')}projectId={S.Project}") { Content = body == null ? null : AppFixture.Json(body) };
            var response = await _client.SendAsync(request);
            response.EnsureSuccessStatusCode();
            return response;
        }

        private async Task<JArray> Get(string url) => JArray.Parse(await (await Send("GET", url)).Content.ReadAsStringAsync());

        /// <summary>
        /// The items as "key:value" texts, key and value naming properties of each item.
        /// </summary>
        private static string[] Pairs(JArray items, string key, string value) => items.Select(i => $"{i[key]}:{i[value]}").ToArray();

        /// <summary>
        /// Labels each item E1, E2 or QA by engineerId and gives "label:index:success:failed".
        /// </summary>
        private string[] Indexes(JArray items) => items.Select(i => $"{((int)i["engineerId"] == S.E1 ? "E1" : (int)i["engineerId"] == S.E2 ? "E2" : "QA")}:{i["index"]}:{i["successCount"]}:{i["failedCount"]}").ToArray();

        [Fact]
        public async Task CompletedOrdersAreCountedByTheDayTheyWereFinished()
        {
            var items = await Get("completed?fromDate=2025-01-01&toDate=2025-01-10");
            // Both finished orders count on Jan 10, the day of their last Done, so order 3's
            // earlier finish on Jan 9 is not counted.
            Assert.Equal(new[] { "2025-01-10:2" }, items.Select(i => $"{(DateTime)i["date"]:yyyy-MM-dd}:{i["count"]}"));
            Assert.Empty(await Get("completed?fromDate=2025-01-11"));
        }

        [Fact]
        public async Task ActiveOrdersAndReportingOrdersAreCountedByProjectAndOrderType()
        {
            Assert.Equal(1, (int)(await Get("active")).Single()["count"]);
            // Orders 2 and 3 are finished.
            Assert.Equal(2, (int)(await Get("reporting/projects?orderStatusIsFinished=true")).Single()["count"]);
            // E1 is the engineer of orders 1 and 2, so the count is 2.
            Assert.Equal(2, (int)(await Get($"reporting/types?engineerId={S.E1}")).Single()["count"]);
            // The QA filter matches all orders; the E2 filter keeps only order 3.
            Assert.Equal(1, (int)(await Get($"reporting/types?qaEngineerId={S.Qa}&fromDate=2025-01-01&toDate=2025-01-31&engineerId={S.E2}")).Single()["count"]);
            Assert.Empty(await Get("reporting/types?fromDate=2030-01-01"));
        }

        [Fact]
        public async Task AnEngineerSeesOnlyOrdersOfTheProjectsHeIsAMemberOf()
        {
            var admin = await _app.SignInAsync();
            var roleId = JArray.Parse(await admin.GetStringAsync("api/User/roles")).First(r => (string)r["name"] == "Engineer")["id"];
            var email = $"d{Guid.NewGuid():N}@test.local";
            var user = JObject.Parse(await (await admin.PostAsync("api/User", AppFixture.Json(new { email, fullName = email, password = AppFixture.Md5("pw"), roleId }))).Content.ReadAsStringAsync());
            // This replaces _client only for this test instance. The new user starts with no
            // project membership, so nothing is shown.
            _client = await _app.SignInAsync(email, "pw", licensed: true);
            Assert.Empty(await Get("active"));
            using (var scope = _app.Services.CreateScope())
            {
                var context = scope.ServiceProvider.GetRequiredService<AppDbContext>();
                context.ProjectMembers.Add(new ProjectMember { ProjectId = S.Project, PersonId = (int)user["id"] });
                context.SaveChanges();
            }
            // After the user joins the project, its one active order becomes visible.
            Assert.Equal(1, (int)(await Get("active")).Single()["count"]);
        }

        [Fact]
        public async Task TeamWorkloadCountsActiveOrdersByPackagingEngineerQaEngineerAndAssignee()
        {
            Assert.Equal(new[] { $"{S.E1}:1" }, Pairs(await Get("workload"), "engineerId", "count"));
            // E2's only order is finished, so E2 appears, with 0, only when empty items are asked
            // for.
            Assert.Equal(new[] { $"{S.E1}:1", $"{S.E2}:0" }, Pairs(await Get("workload?showEmptyItem=true"), "engineerId", "count"));
            Assert.Equal(new[] { $"{S.Qa}:1" }, Pairs(await Get("workload/qa"), "engineerId", "count"));
            Assert.Equal(new[] { $"{S.E1}:1" }, Pairs(await Get("workload/assignee"), "engineerId", "count"));
        }

        [Fact]
        public async Task ActiveOrdersAreCountedByDueDateAndBySlaTargetDate()
        {
            // Only order 1 has a due date. Asking for empty items gives seven dated entries.
            Assert.Equal(new[] { $"{S.Now.Date.AddDays(1):yyyy-MM-dd}:1" }, (await Get("duedates")).Select(i => $"{(DateTime)i["date"]:yyyy-MM-dd}:{i["count"]}"));
            Assert.Equal(7, (await Get("duedates?showEmptyItem=true")).Count);
            // Order 1 started an hour ago, so its 48 h target falls 47 h from now.
            Assert.Equal(new[] { $"{S.Now.AddHours(47):yyyy-MM-dd}:1" }, (await Get("sla/targetdate")).Select(i => $"{(DateTime)i["date"]:yyyy-MM-dd}:{i["count"]}"));
            var left = (await Get("sla/timeLeft/project")).Single();
            Assert.Equal((1, 0, 47.0), ((int)left["ordersCount"], (int)left["violatedCount"], Math.Round((double)left["hoursLeft"])));
        }

        [Fact]
        public async Task ReportingWorkloadCountsActiveAndCompletedOrdersByEngineer()
        {
            // E1 has order 1 active and order 2 completed; E2 has only order 3 completed.
            Assert.Equal(new[] { $"{S.E1}:1:1", $"{S.E2}:0:1" }, (await Get("reporting/workload")).Select(i => $"{i["engineerId"]}:{i["activeOrdersCount"]}:{i["completedOrdersCount"]}"));
            // The QA engineer is on both completed orders.
            Assert.Equal(new[] { $"{S.Qa}:0:2" }, (await Get("reporting/workload/qa?toDate=2025-01-31")).Select(i => $"{i["engineerId"]}:{i["activeOrdersCount"]}:{i["completedOrdersCount"]}"));
        }

        [Fact]
        public async Task SlaComplianceCountsMetAndViolatedOrdersByEngineerAndProject()
        {
            // E1's order 2 met the SLA (100 %) and E2's order 3 missed it (0 %). QA is on both
            // orders, so its index is 1 of 2, or 50 %.
            Assert.Equal(new[] { "E1:100:1:0", "E2:0:0:1" }, Indexes(await Get("reporting/sla/compliance/packaging")));
            Assert.Equal(new[] { "QA:50:1:1" }, Indexes(await Get("reporting/sla/compliance/qa")));
            var project = (await Get("reporting/sla/compliance/project")).Single();
            Assert.Equal((50.0, 1, 1), ((double)project["index"], (int)project["successCount"], (int)project["failedCount"]));
        }

        [Fact]
        public async Task QualityIndexesFailSentBackAndReopenedOrders()
        {
            // Order 3 was sent back and reopened, so it fails quality; order 2 passes.
            Assert.Equal(new[] { "E1:100:1:0", "E2:0:0:1" }, Indexes(await Get("reporting/external/quality/packaging")));
            Assert.Equal(new[] { "QA:50:1:1" }, Indexes(await Get("reporting/external/quality/qa")));
            Assert.Equal(new[] { "E1:100:1:0", "E2:0:0:1" }, Indexes(await Get("reporting/internal/quality?fromDate=2025-01-10&toDate=2025-01-10")));
        }

        [Fact]
        public async Task KpiIndexCountsMetAndMissedMetricsByPackagingEngineer()
        {
            // Order 2 spent 1 h in Work, within 8 h, while order 3 exceeded it. Active order 1
            // does not count for E1.
            Assert.Equal(new[] { "E1:100:1:0", "E2:0:0:1" }, Indexes(await Get("reporting/kpi")));
        }

        [Fact]
        public async Task SelectedFieldsOfTheFilteredOrdersAreExportedAsCsv()
        {
            // Lists the exportable fields for the type names given; attributes are flagged with
            // isAttribute.
            var types = JArray.Parse(await (await Send("POST", "export/types?orderStatusIsFinished=true", new[] { S.Type })).Content.ReadAsStringAsync());
            Assert.Contains(types, t => (string)t["name"] == "QAEngineer" && (bool)t["isAttribute"]);
            var options = types.Where(t => (string)t["name"] == "Number" || (string)t["name"] == "PackagingEngineer" || (string)t["name"] == "Finished");
            var csv = await (await Send("POST", $"export/orders?orderStatusIsFinished=true&engineerId={S.E1}", options)).Content.ReadAsStringAsync();
            // Only order 2 is both finished and E1's. The columns follow the order of the returned
            // fields, and the leading byte-order mark is trimmed before comparing.
            Assert.Equal($"Number,Finished,PackagingEngineer\r\n2,2025-01-10 11:00:00,{S.E1Name}\r\n", csv.TrimStart('\uFEFF'));
        }

        [Fact]
        public async Task EngineersReportIsAnExcelFileWithARowPerEngineer()
        {
            var response = await Send("POST", "export/engineer/report", new { projectId = S.Project, fromDate = "2025-01-01", workloadAsPackagingEngineer = true, kpi = true, dateFormat = "dd.MM.yyyy" });
            using var document = SpreadsheetDocument.Open(new MemoryStream(await response.Content.ReadAsByteArrayAsync()), false);
            // Cells are keyed by reference. E1's row is found from the cell holding E1's full
            // name, taking everything after its one-letter column.
            var cells = document.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Cell>().ToDictionary(c => c.CellReference.Value, c => c.InnerText);
            var row = cells.Single(c => c.Value == S.E1Name).Key.Substring(1);
            Assert.Equal(("1", "1", "100%", "1", "0"), (cells["D" + row], cells["E" + row], cells["AE" + row], cells["AF" + row], cells["AG" + row]));
            // An open end date is shown as "any" in the period line.
            Assert.StartsWith("Period: 01.01.2025 - any", cells["B4"]);

            var empty = await Send("POST", "export/engineer/report", new { projectId = S.Project, fromDate = "2099-01-01", dateFormat = "dd.MM.yyyy" });
            using var emptyDocument = SpreadsheetDocument.Open(new MemoryStream(await empty.Content.ReadAsByteArrayAsync()), false);
            var rows = emptyDocument.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Row>().Where(r => r.RowIndex != null).Select(r => r.RowIndex.Value).ToList();
            // With no data in the period, the rows that carry an index must still be unique and
            // ascending.
            Assert.Equal(rows.Distinct().OrderBy(r => r), rows);
        }
    }
}
