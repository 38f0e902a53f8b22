/*
 * Reads one page of the change history recorded for an entity, together with the total number of
 * its entries.
 */
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Dto;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    public class HistoryService : IHistoryService
    {
        private readonly AppDbContext _context;

        public HistoryService(AppDbContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Changes of entity id of the subject type (ActionSubjectType), newest first.
        /// </summary>
        public async Task<HistoryResult> GetHistory(int id, int type, int offset, int limit)
        {
            // Entries must match both subject type and entity id, so an id is only taken within
            // the given subject type.
            var query = _context.History.Where(h => h.Subject == (ActionSubjectType)type && h.EntityId == id);
            return new HistoryResult
            {
                Total = await query.CountAsync(),
                Items = await query.OrderByDescending(h => h.Id).Skip(offset).Take(limit).Select(h => new HistoryItem
                {
                    Id = h.Id,
                    Action = h.Action,
                    InitiatorId = h.InitiatorId,
                    Initiator = h.Initiator.FullName,
                    CreationDate = h.CreationDate,
                    Name = h.Name,
                    OldValue = h.OldValue,
                    NewValue = h.NewValue
                }).ToListAsync()
            };
        }
    }
}
