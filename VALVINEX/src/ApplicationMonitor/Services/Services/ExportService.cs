/*
 * Builds CSV exports of orders. Both public methods get their orders through Orders, which loads
 * the orders visible to the user via ReportOrders.LoadAsync and applies the filters.
 * GetExportTypes then offers the columns, and ExportOrders writes one row per order for the
 * columns the caller picked from them. Built-in columns are read through the Fields table and
 * attribute columns from the order's values by attribute name, with user attributes turned into
 * person names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.Export;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Storage;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Exports the orders of the user's projects that match the filters as CSV, one column per chosen field. A date
    /// left out of the query (DateTime.MinValue) sets no limit.
    /// </summary>
    public class ExportService : IExportService
    {
        /// <summary>
        /// Keys are what ExportTypeDef.Name carries back from GetExportTypes; a key not in this
        /// table yields an empty cell, since GetValueOrDefault returns a tuple whose Value is null.
        /// </summary>
        private static readonly Dictionary<string, (string DisplayName, Func<ReportOrder, object> Value)> Fields = new Dictionary<string, (string, Func<ReportOrder, object>)>
        {
            ["Number"] = ("Number", o => o.Order.Number),
            ["Project"] = ("Project", o => o.Order.Project.Name),
            ["OrderType"] = ("Order type", o => o.Order.OrderType.Name),
            ["Status"] = ("Status", o => o.Order.Status.Name),
            ["Created"] = ("Created", o => o.Order.Created),
            ["DueDate"] = ("Due date", o => o.Order.DueDate),
            ["Finished"] = ("Finished", o => o.Finished)
        };

        private readonly AppDbContext _context;
        private readonly IProjectService _projectService;

        public ExportService(AppDbContext context, IProjectService projectService)
        {
            _context = context;
            _projectService = projectService;
        }

        private async Task<List<ReportOrder>> Orders(string userId, int? companyId, int? projectId, int? engineerId, int? qaEngineerId, bool orderStatusIsFinished,
            DateTime fromDate, DateTime toDate, CancellationToken cancellationToken)
        {
            var (_, orders) = await ReportOrders.LoadAsync(_context, _projectService, userId, companyId, projectId, cancellationToken);
            // The default DateTime becomes null, i.e. no bound on that side.
            return orders.Filter(orderStatusIsFinished, fromDate == default ? null : fromDate, toDate == default ? null : toDate, engineerId, qaEngineerId).ToList();
        }

        /// <summary>
        /// The order fields and the attributes of the orders' types; types (order type names), when given, keeps the
        /// attributes of those types only.
        /// </summary>
        public async Task<IEnumerable<ExportTypeDef>> GetExportTypes(string userId, int? companyId, int? projectId, int? engineerId, int? qaEngineerId, bool orderStatusIsFinished, DateTime fromDate, DateTime toDate, string[] types, CancellationToken cancellationToken)
        {
            var orders = await Orders(userId, companyId, projectId, engineerId, qaEngineerId, orderStatusIsFinished, fromDate, toDate, cancellationToken);
            // Only order types of the loaded orders count, so the list never offers attributes
            // that no exported order can have.
            var templateIds = orders.Where(o => types == null || types.Length == 0 || types.Contains(o.Order.OrderType.Name)).Select(o => o.Order.OrderType.ObjTemplateId).Distinct().ToList();
            // Hidden attributes are left out, and attributes sharing a name across templates
            // become one column, named after the first by DisplayOrder.
            var attributes = (await _context.AttTemplates.Where(a => templateIds.Contains(a.ObjTemplateId) && !a.IsHidden).OrderBy(a => a.DisplayOrder).ToListAsync(cancellationToken))
                .GroupBy(a => a.Name).Select(g => new ExportTypeDef { Name = g.Key, DisplayName = g.First().DisplayName ?? g.Key, IsAttribute = true });
            return Fields.Select(f => new ExportTypeDef { Name = f.Key, DisplayName = f.Value.DisplayName }).Concat(attributes).ToList();
        }

        public async Task ExportOrders(string userId, int? companyId, int? projectId, int? engineerId, int? qaEngineerId, bool orderStatusIsFinished, DateTime fromDate, DateTime toDate, ExportTypeDef[] exportOptions, Stream output, CancellationToken cancellationToken)
        {
            var orders = await Orders(userId, companyId, projectId, engineerId, qaEngineerId, orderStatusIsFinished, fromDate, toDate, cancellationToken);
            // Names of the User-type attributes that occur among the orders' values; their cells
            // show a person's name instead of the stored id.
            var users = orders.SelectMany(o => o.Order.Values).Where(v => v.Attribute.Type == AttributeType.User).Select(v => v.Attribute.Name).Distinct().ToList();
            // All referenced user ids are resolved in one lookup rather than one per cell.
            var names = await ReportOrders.PersonNamesAsync(_context, orders.SelectMany(o => users.Select(o.UserId)).Where(id => id != null).Select(id => id.Value), cancellationToken);
            // UTF-8 with a byte order mark, CRLF line ends, and leaveOpen true so the caller's
            // output stream stays usable after the writer is disposed.
            using var writer = new StreamWriter(output, new UTF8Encoding(true), 1024, true) { NewLine = "\r\n" };
            await writer.WriteLineAsync(string.Join(",", exportOptions.Select(f => Csv(f.DisplayName ?? f.Name))));
            foreach (var order in orders)
            {
                // A user attribute whose id has no known name gives an empty cell; attributes of
                // other types give the order's raw value.
                var values = exportOptions.Select(f => !f.IsAttribute ? Fields.GetValueOrDefault(f.Name).Value?.Invoke(order)
                    : users.Contains(f.Name) && order.UserId(f.Name) != null ? names.GetValueOrDefault(order.UserId(f.Name).Value) : order.Value(f.Name));
                // Dates use one fixed format and other values the invariant culture, so the file
                // reads the same on any server; null becomes an empty cell.
                await writer.WriteLineAsync(string.Join(",", values.Select(v => Csv(v is DateTime date ? date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture)))));
            }
        }

        private static string Csv(string value)
        {
            // Quotes only values holding a comma, quote or line break, doubling inner quotes:
            // a,"b" becomes "a,""b""".
            return value == null ? "" : value.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
        }
    }
}
