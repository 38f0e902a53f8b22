/*
 * Checks SLA handling at two levels. WorkingTimeTests calls WorkingTimeCalculator directly on a
 * fixed in-memory calendar. SlaTrackerTests drives the api/SlaTracker endpoints through one
 * signed-in client per test instance and seeds projects, order types, orders and status history
 * straight into the shared AppFixture database. Calendars, calendar templates, metric sets with
 * their drafts, and metric templates are each created, read, changed and deleted over HTTP. The
 * last test checks that missing ids give 404 and that an order type holds only one metric set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.SLA.Enums;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Workflow;
using Tordadex.VALVINEX.ApplicationMonitor.Services.Services;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;
using Xunit;

namespace VALVINEX.Tests
{
    /// <summary>
    /// Working time of a Mon-Fri 9-18 calendar with a holiday on Wed 2025-01-15 and an extra working Sat 2025-01-18, 10-14.
    /// </summary>
    public class WorkingTimeTests
    {
        /// <summary>
        /// The calendar is static and shared by every case; day numbers 1 to 5 cast to DayOfWeek
        /// give Monday to Friday, each 9 to 18.
        /// </summary>
        private static readonly WorkingTimeCalculator Calculator = new WorkingTimeCalculator(new Calendar
        {
            WorkingDays = Enumerable.Range(1, 5).Select(d => new WorkingDay { Day = (DayOfWeek)d, Start = TimeSpan.FromHours(9), End = TimeSpan.FromHours(18) }).ToList(),
            Exceptions =
            {
                new CalendarException { Type = CalendarExceptionType.Holiday, StartDate = new DateTime(2025, 1, 15), EndDate = new DateTime(2025, 1, 15) },
                new CalendarException { Type = CalendarExceptionType.WorkingDay, StartDate = new DateTime(2025, 1, 18), EndDate = new DateTime(2025, 1, 18), StartTime = TimeSpan.FromHours(10), EndTime = TimeSpan.FromHours(14) }
            }
        });

        /// <summary>
        /// Fri 17:00 to Mon 10:00 counts one hour on each side of the weekend, 2. The Tue-to-Thu
        /// row skips the Wednesday holiday, 1+1 = 2. The next Fri-to-Mon row adds the four extra
        /// Saturday hours, 1+4+1 = 6. An overnight span falls outside working hours, 0. Mon 08:00
        /// to 12:30 counts only from 09:00, 3.5.
        /// </summary>
        [Theory]
        [InlineData("2025-01-10 17:00", "2025-01-13 10:00", 2)]
        [InlineData("2025-01-14 17:00", "2025-01-16 10:00", 2)]
        [InlineData("2025-01-17 17:00", "2025-01-20 10:00", 6)]
        [InlineData("2025-01-13 19:00", "2025-01-14 08:00", 0)]
        [InlineData("2025-01-13 08:00", "2025-01-13 12:30", 3.5)]
        public void WorkingTimeSkipsWeekendsHolidaysAndOffHoursAndCountsExtraDays(string from, string to, double hours)
        {
            Assert.Equal(hours, Calculator.GetWorkingTime(DateTime.Parse(from), DateTime.Parse(to)).TotalHours);
        }

        /// <summary>
        /// Fri 17:00 plus 3 hours uses 1 on Friday and 2 on Monday, ending at 11:00. Tue 17:30 plus
        /// 1 hour uses half an hour, skips the holiday and ends Thu 09:30. Fri 18:30 is already
        /// past closing, so 5 hours take Saturday's 10 to 14 plus one Monday hour, ending at 10:00.
        /// </summary>
        [Theory]
        [InlineData("2025-01-10 17:00", 3, "2025-01-13 11:00")]
        [InlineData("2025-01-14 17:30", 1, "2025-01-16 09:30")]
        [InlineData("2025-01-17 18:30", 5, "2025-01-20 10:00")]
        public void AddedWorkingTimeRunsOutInWorkingHours(string from, double hours, string expected)
        {
            Assert.Equal(DateTime.Parse(expected), Calculator.AddWorkingTime(DateTime.Parse(from), TimeSpan.FromHours(hours)));
        }
    }

    [Collection("app")]
    public class SlaTrackerTests
    {
        private readonly AppFixture _app;
        private HttpClient _client;

        public SlaTrackerTests(AppFixture app)
        {
            _app = app;
        }

        private async Task<HttpResponseMessage> Send(string method, string url, object body = null)
        {
            // xUnit builds a new instance for every test, so this lazy sign-in happens once per
            // test.
            _client ??= await _app.SignInAsync();
            return await _client.SendAsync(new HttpRequestMessage(new HttpMethod(method), "api/SlaTracker/" + url) { Content = body == null ? null : AppFixture.Json(body) });
        }

        private async Task<JToken> Call(string method, string url, object body = null)
        {
            var response = await Send(method, url, body);
            response.EnsureSuccessStatusCode();
            var text = await response.Content.ReadAsStringAsync();
            // Endpoints that return an empty body yield null here, since JToken.Parse would fail
            // on empty text.
            return text.Length == 0 ? null : JToken.Parse(text);
        }

        /// <summary>
        /// Projects here get no ShortName, unlike the public API seed.
        /// </summary>
        private int NewProject() => _app.Db(c =>
        {
            var project = new Project { Name = "P" + Guid.NewGuid(), Company = new Company { Name = "C" + Guid.NewGuid() } };
            c.Projects.Add(project);
            c.SaveChanges();
            return project.Id;
        });

        /// <summary>
        /// An order type with statuses New, Work, Wait, Done and a list attribute Priority (High, Low).
        /// </summary>
        private OrderType NewOrderType(int project) => _app.Db(c =>
        {
            // A GUID names the dictionary, so each order type gets its own Priority list; Domain
            // links the attribute to it by that name.
            var domain = Guid.NewGuid().ToString("N");
            // DisplayOrder 0 and 1 put High before Low, the order the attribute listing must
            // return.
            c.DataDictionaries.Add(new DataDictionary { Name = domain, Values = { new DataDictionaryValue { Value = "High" }, new DataDictionaryValue { Value = "Low", DisplayOrder = 1 } } });
            var type = new OrderType { ProjectId = project, Name = "T" + Guid.NewGuid(), ObjTemplate = new ObjTemplate() };
            type.ObjTemplate.Attributes.Add(new AttTemplate { Name = "Priority", Type = AttributeType.List, Domain = domain });
            foreach (var name in new[] { "New", "Work", "Wait", "Done" })
                type.Statuses.Add(new OrderStatus { Name = name });
            c.OrderTypes.Add(type);
            return type;
        });

        [Fact]
        public async Task SystemCalendarWorksMondayToFridayAndShowsItsDays()
        {
            // The system calendar id is the same on both reads.
            var id = (int)await Call("GET", "system/calendar");
            Assert.Equal(id, (int)await Call("GET", "system/calendar"));
            Assert.Equal(5, (await Call("GET", $"calendar/{id}/workingHours"))["days"].Count());
            var days = (await Call("GET", "system/calendar/days?start=2025-01-10&end=2025-01-13"))["days"];
            // The days run Fri, Sat, Sun and Mon, and only the weekdays are working days in the
            // system calendar.
            Assert.Equal(new[] { true, false, false, true }, days.Select(d => (bool)d["isWorkingDay"]));
            Assert.Equal("09:00:00", (string)days[0]["start"]);
        }

        [Fact]
        public async Task ProjectCalendarIsCreatedWithHoursAndExceptionsMadeDefaultAndDeleted()
        {
            var project = NewProject();
            var id = (int)await Call("POST", "create/calendar", new { projectId = project, name = "Main" });
            Assert.Equal(id, (int)await Call("GET", $"project/{project}/calendar/find?name=Main"));
            // Replacing the working hours leaves Saturday 10 to 12 as the only working day.
            await Call("PUT", $"calendar/{id}/workingHours", new { days = new[] { new { day = "Saturday", start = "10:00", end = "12:00" } } });
            Assert.Equal(DayOfWeek.Saturday, (DayOfWeek)(int)(await Call("GET", $"calendar/{id}/workingHours"))["days"].Single()["day"]);

            var holiday = await Call("POST", $"calendar/{id}/exception", new { name = "Feast", type = "Holiday", startDate = "2025-01-18" });
            Assert.Equal((int)holiday["id"], (int)await Call("GET", $"calendar/{id}/exception/find?name=Feast"));
            // The update turns the one-day Saturday holiday into an 08:00 to 09:00 working
            // exception on Monday and Tuesday.
            await Call("PUT", $"calendar/exception/{holiday["id"]}", new { name = "Feast", type = "WorkingDay", startDate = "2025-01-13", endDate = "2025-01-14", startTime = "08:00", endTime = "09:00" });
            Assert.Equal(CalendarExceptionType.WorkingDay, (CalendarExceptionType)(int)(await Call("GET", $"calendar/exception/{holiday["id"]}"))["type"]);
            var days = (await Call("GET", $"calendar/{id}/days?start=2025-01-13&end=2025-01-18"))["days"];
            // For Monday to Saturday, the exception gives Monday and Tuesday an 08:00 start,
            // Wednesday to Friday have no hours, and Saturday keeps its 10:00 start now that the
            // holiday is gone.
            Assert.Equal(new[] { "08:00:00", "08:00:00", null, null, null, "10:00:00" }, days.Select(d => (string)d["start"]));

            await Call("DELETE", $"calendar/exception/{holiday["id"]}");
            Assert.Empty(await Call("GET", $"calendar/{id}/exceptions"));
            // Until it is made default, the calendar the project reports is not the one created
            // above.
            Assert.NotEqual(id, (int)(await Call("GET", $"project/{project}/calendar"))["id"]);
            await Call("PUT", $"project/{project}/calendar?calendarId={id}");
            Assert.Equal(id, (int)(await Call("GET", $"project/{project}/calendar"))["id"]);
            // After the PUT, the project lists one calendar marked default; deleting it leaves the
            // list empty.
            Assert.True((bool)(await Call("GET", $"project/{project}/calendars")).Single()["isDefault"]);
            await Call("DELETE", $"calendar/{id}");
            Assert.Empty(await Call("GET", $"project/{project}/calendars"));
        }

        [Fact]
        public async Task CalendarTemplateIsMadeFromACalendarListedAppliedToAProjectAndDeleted()
        {
            var project = NewProject();
            var source = (int)await Call("POST", "create/calendar", new { projectId = project, name = "Source" });
            // This holiday is expected to carry through the template onto the target project's
            // calendar.
            await Call("POST", $"calendar/{source}/exception", new { name = "Feast", type = "Holiday", startDate = "2025-01-01" });
            var name = "Template " + Guid.NewGuid();
            await Call("POST", $"calendar/{source}/template?name={name}");
            var template = (int)await Call("GET", $"calendar/template/find?name={name}");
            // With includeSystemCalendar set, the template list also holds an entry flagged as
            // system.
            Assert.Contains(await Call("GET", "calendar/templates?includeSystemCalendar=true"), t => (bool)t["isSystem"]);
            Assert.Contains(name, (await Call("GET", "calendar/templates")).Select(t => (string)t["name"]));

            var target = NewProject();
            await Call("PUT", $"project/{target}/calendar/template/apply?templateId={template}");
            var applied = await Call("GET", $"project/{target}/calendar");
            Assert.Equal(name, (string)applied["name"]);
            Assert.Equal("Feast", (string)(await Call("GET", $"calendar/{applied["id"]}/exceptions")).Single()["name"]);
            await Call("DELETE", $"calendar/template/{template}");
            // Finding a deleted template answers 204, not 404.
            Assert.Equal(HttpStatusCode.NoContent, (await Send("GET", $"calendar/template/find?name={name}")).StatusCode);
        }

        [Fact]
        public async Task SlaMetricsOfAnOrderTypeAreCreatedDraftedAppliedDiscardedCheckedAndDeleted()
        {
            var project = NewProject();
            var type = NewOrderType(project).Id;
            Assert.Equal(new[] { "High", "Low" }, (await Call("GET", $"orderType/{type}/attributes")).Single()["values"].Select(v => (string)v));
            // A single metric with a 2-hour target that starts counting when the order enters
            // Work.
            var metric = new { name = "Reaction", targetHours = 2, statuses = new[] { new { status = "Work", state = "Start" } } };
            var created = await Call("POST", "metrics/create", new { orderTypeId = type, metrics = new[] { metric } });
            Assert.Equal(type, (int)(await Call("GET", $"project/{project}/metrics/list")).Single()["orderTypeId"]);

            var renamed = new { orderTypeId = type, metrics = new[] { new { name = "Response", metric.targetHours, metric.statuses } } };
            // check accepts a set that only renames the metric and rejects one that changes its
            // target hours.
            Assert.True((bool)await Call("PUT", "metrics/check", renamed));
            Assert.False((bool)await Call("PUT", "metrics/check", new { orderTypeId = type, metrics = new[] { new { metric.name, targetHours = 3, metric.statuses } } }));
            // The draft is kept beside the applied set. Reading the metrics shows the draft,
            // discard returns the applied "Reaction", and apply makes "Response" current.
            await Call("PUT", "metrics/draft", renamed);
            Assert.True((bool)(await Call("GET", $"orderType/{type}/metrics/find"))["hasDraft"]);
            Assert.Equal("Response", (string)(await Call("GET", $"orderType/{type}/metrics"))["metrics"][0]["name"]);
            Assert.Equal("Reaction", (string)(await Call("PUT", $"orderType/{type}/metrics/discard"))["metrics"][0]["name"]);
            Assert.Equal("Response", (string)(await Call("PUT", "metrics/apply", renamed))["metrics"][0]["name"]);
            var updated = await Call("PUT", "metrics/update", new { orderTypeId = type, metrics = Array.Empty<object>() });
            // Updating with an empty list keeps the same metric set id and marks it as not a
            // draft.
            Assert.Equal(((int)created["id"], false), ((int)updated["id"], (bool)updated["isDraft"]));

            await Call("DELETE", $"orderType/{type}/metrics");
            // Once the metrics are deleted, find answers 204.
            Assert.Equal(HttpStatusCode.NoContent, (await Send("GET", $"orderType/{type}/metrics/find")).StatusCode);
        }

        [Fact]
        public async Task SlaDraftKeepsItsCalendarUntilAppliedAndOrdersAreMeasuredOnTheActualOne()
        {
            var type = NewOrderType(NewProject());
            var actual = (int)await Call("GET", "system/calendar");
            var office = (int)await Call("POST", "create/calendar", new { projectId = type.ProjectId, name = "Office" });
            var metrics = new[] { new { name = "Reaction", targetHours = 2 } };
            // The applied set uses the system calendar, and the draft below switches it to Office.
            await Call("POST", "metrics/create", new { orderTypeId = type.Id, calendarId = actual, metrics });
            var order = _app.Db(c => c.Orders.Add(new TabOrder { ProjectId = type.ProjectId, OrderTypeId = type.Id, StatusId = type.Statuses.First().Id, Created = DateTime.UtcNow }).Entity).Id;
            var draft = new { orderTypeId = type.Id, calendarId = office, metrics };
            await Call("PUT", "metrics/draft", draft);
            Assert.Equal(office, (int)(await Call("GET", $"orderType/{type.Id}/metrics"))["calendarId"]);
            // While the draft holds Office, orders are still measured on the applied calendar.
            Assert.Equal(actual, (int)(await Call("GET", $"order/{order}/metrics"))["calendarId"]);
            Assert.Equal(actual, (int)(await Call("PUT", $"orderType/{type.Id}/metrics/discard"))["calendarId"]);
            Assert.Equal(office, (int)(await Call("PUT", "metrics/apply", draft))["calendarId"]);
        }

        [Fact]
        public async Task SlaMetricsTemplateIsMadeFoundAppliedToAnOrderTypeAndDeleted()
        {
            var name = "Sla " + Guid.NewGuid();
            var template = await Call("POST", $"metrics/template?templateName={name}", new { metrics = new[] { new { name = "Reaction", targetHours = 4 } } });
            Assert.Equal((int)template["id"], (int)(await Call("GET", $"metrics/template/find?templateName={name}"))["id"]);
            Assert.Contains(name, (await Call("GET", "metrics/templates")).Select(t => (string)t["name"]));

            var type = NewOrderType(NewProject()).Id;
            var calendar = (int)await Call("GET", "system/calendar");
            var applied = await Call("PUT", $"metrics/template/{template["id"]}?orderTypeId={type}&calendarId={calendar}");
            Assert.Equal((calendar, 4.0), ((int)applied["calendarId"], (double)applied["metrics"].Single()["targetHours"]));
            await Call("DELETE", $"metrics/template/{template["id"]}");
            Assert.DoesNotContain(name, (await Call("GET", "metrics/templates")).Select(t => (string)t["name"]));
        }

        /// <summary>
        /// Work from Fri 17:00 to Mon 09:30 (1.5 working hours), waiting until 11:00, work again until Done at 11:15:
        /// 1.75 hours, within 2 for Reaction, past 1 for Resolution; the High-only metric does not apply to a Low order.
        /// </summary>
        [Fact]
        public async Task OrderSlaIsMeasuredInWorkingTimeFromItsStatusHistoryAndTakesADueDate()
        {
            var type = NewOrderType(NewProject());
            // Pairs each status with its SLA state: Work starts the clock, Wait pauses it and Done
            // stops it.
            var statuses = new[] { "Work", "Wait", "Done" }.Zip(new[] { "Start", "Pause", "Stop" }, (status, state) => new { status, state }).ToArray();
            await Call("POST", "metrics/create", new
            {
                orderTypeId = type.Id, calendarId = (int)await Call("GET", "system/calendar"),
                metrics = new object[] { new { name = "Reaction", targetHours = 2, statuses }, new { name = "Resolution", targetHours = 1, statuses },
                    new { name = "Urgent", targetHours = 1, attribute = "Priority", attributeValue = "High", statuses } }
            });
            var order = _app.Db(c =>
            {
                var person = c.Persons.First().Id;
                // The order is already in Done, the last status, and Created matches the first
                // status change.
                var o = new TabOrder { ProjectId = type.ProjectId, OrderTypeId = type.Id, StatusId = type.Statuses.Last().Id, Created = new DateTime(2025, 1, 10, 17, 0, 0) };
                // List values are stored as JSON strings, so Low carries quotes; Priority is the
                // type's only attribute.
                o.Values.Add(new OrderAttributeValue { AttributeId = type.ObjTemplate.Attributes.Single().Id, Value = "\"Low\"" });
                c.Orders.Add(o);
                c.SaveChanges();
                var changes = new[] { ("New", "Work", "2025-01-10 17:00"), ("Work", "Wait", "2025-01-13 09:30"), ("Wait", "Work", "2025-01-13 11:00"), ("Work", "Done", "2025-01-13 11:15") };
                // The status history is written directly, with local times that the working-time
                // measurement walks in order.
                c.History.AddRange(changes.Select(h => new HistoryEntry { Subject = ActionSubjectType.Order, EntityId = o.Id, Action = HistoryAction.StatusChanged, InitiatorId = person, OldValue = h.Item1, NewValue = h.Item2, CreationDate = DateTime.Parse(h.Item3) }));
                return o.Id;
            });

            // Urgent is missing from the list because it applies only to High orders.
            Assert.Equal(new[] { "Reaction", "Resolution" }, (await Call("GET", $"order/{order}/metrics"))["metrics"].Select(m => (string)m["name"]));
            await Call("PUT", $"order/{order}/dueDate?dueDate=2025-02-01T10:00:00");
            var status = await Call("GET", $"order/{order}/status");
            Assert.Equal((SlaState.Violated, new DateTime(2025, 2, 1, 10, 0, 0)), ((SlaState)(int)status["state"], (DateTime)status["dueDate"]));
            // Both metrics report the same 1.75 elapsed hours; their targets of 2 and 1 make one
            // Met and the other Violated.
            Assert.Equal(new[] { (SlaState.Met, 1.75), (SlaState.Violated, 1.75) }, status["metrics"].Select(m => ((SlaState)(int)m["state"], (double)m["elapsedHours"])));
        }

        [Fact]
        public async Task MissingCalendarsExceptionsTemplatesMetricsAndOrdersAreNotFoundAndMetricsAreOnePerOrderType()
        {
            // Id 0 never exists, so each of these requests must be answered 404.
            foreach (var (method, url) in new[] { ("GET", "calendar/0/workingHours"), ("GET", "calendar/exception/0"), ("DELETE", "calendar/0"),
                ("DELETE", "calendar/template/0"), ("PUT", "project/0/calendar?calendarId=0"), ("GET", "orderType/0/metrics"),
                ("PUT", "metrics/template/0?orderTypeId=0"), ("GET", "order/0/status"), ("PUT", "order/0/dueDate?dueDate=2025-01-01") })
                Assert.Equal(HttpStatusCode.NotFound, (await Send(method, url)).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, (await Send("POST", "create/calendar", new { projectId = 0, name = "X" })).StatusCode);
            var type = NewOrderType(NewProject()).Id;
            // A create with no metrics still registers a set, so a second create for the same type
            // is refused with 400.
            await Call("POST", "metrics/create", new { orderTypeId = type });
            Assert.Equal(HttpStatusCode.BadRequest, (await Send("POST", "metrics/create", new { orderTypeId = type })).StatusCode);
            // check answers false for a missing order type instead of 404.
            Assert.False((bool)await Call("PUT", "metrics/check", new { orderTypeId = 0 }));
        }
    }
}
