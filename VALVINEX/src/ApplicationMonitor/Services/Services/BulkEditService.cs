/*
 * Carries out a bulk edit. It resolves the caller's person id, loads the requested orders that
 * still exist, and lets BusinessRuleActionRunner apply the actions under the name "Bulk edit". It
 * then adds a failure entry for every requested id that produced no order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.BusinessRules;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class BulkEditService : IBulkEditService
    {
        private readonly AppDbContext _context;
        private readonly BusinessRuleActionRunner _runner;

        public BulkEditService(AppDbContext context, BusinessRuleActionRunner runner)
        {
            _context = context;
            _runner = runner;
        }

        public async Task<List<BulkEditOrderExecutionResultDto>> ExecuteBulkOperationAsync(BulkEditActionDto actionDto, string userName, CancellationToken token)
        {
            // An unknown login leaves userId at 0, which is passed on to the runner unchanged.
            var userId = await _context.Logons.Where(l => l.Login == userName).Select(l => l.PersonId).FirstOrDefaultAsync(token);
            var ids = (actionDto.OrderIds ?? Array.Empty<int>()).Distinct().ToList();
            // Orders are loaded with their Status, as the runner requires, and sorted by Number;
            // removed orders are left out here.
            var orders = await _context.Orders.Include(o => o.Status).Where(o => ids.Contains(o.Id) && !o.IsRemoved).OrderBy(o => o.Number).ToListAsync(token);
            var results = await _runner.RunAsync<BulkEditOrderExecutionResultDto>(orders, actionDto.Actions, userId, "Bulk edit", token);
            // Requested ids with no loaded order, because they are unknown or removed, are
            // appended as Failed. For example, ids [3, 3, 9] with 9 missing give two results: 3
            // from the runner, then 9 with "Order not found".
            return results.Concat(ids.Except(orders.Select(o => o.Id)).Select(id => new BulkEditOrderExecutionResultDto
            {
                OrderId = id,
                Result = OrderRuleExecutionResultType.Failed,
                Message = "Order not found"
            })).ToList();
        }
    }
}
