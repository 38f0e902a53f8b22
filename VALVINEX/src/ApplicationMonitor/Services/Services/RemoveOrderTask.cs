/*
 * Runs as a queued task that removes an order in the background. Execute first saves the Running
 * status, so the order shows progress while files are being deleted. When the files flag is set,
 * it deletes the files and rows of the order's Repo artifacts. It then marks the order removed and
 * Completed, adds a Removed history entry and notifies subscribers, saving all of this in one
 * call. If any step throws, the tracked changes are discarded and only Failed with the exception
 * message is written.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Entities.Order;
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Tordadex.VALVINEX.ApplicationMonitor.Svc.Model.DataAccess;

namespace Tordadex.VALVINEX.ApplicationMonitor.Services.Services
{
    /// <summary>
    /// Marks an order removed in the background, first deleting its stored artifact files when asked; the order's
    /// RemovingStatus tells how far it got.
    /// </summary>
    public class RemoveOrderTask : IQueueTask
    {
        /// <summary>
        /// Captured when the task is queued. The user id becomes the initiator of the history
        /// entry, and the files flag decides whether Repo artifacts are deleted.
        /// </summary>
        private readonly int _orderId;
        private readonly int _userId;
        private readonly bool _files;

        public RemoveOrderTask(int orderId, int userId, bool files)
        {
            _orderId = orderId;
            _userId = userId;
            _files = files;
        }

        public void Execute(IServiceProvider serviceProvider, CancellationToken cancellationToken)
        {
            var context = serviceProvider.GetRequiredService<AppDbContext>();
            var order = context.Orders.Find(_orderId);
            // Saved before the try block, so Running is committed even if a later step fails.
            order.RemovingStatus = RemovingStatus.Running;
            context.SaveChanges();
            try
            {
                if (_files)
                {
                    foreach (var artifact in context.OrderArtifacts.Where(a => a.OrderId == _orderId && a.Type == ArtifactType.Repo).ToList())
                    {
                        // Execute is synchronous, so each file deletion is awaited by blocking.
                        // The artifact rows removed here are written only by the final
                        // SaveChanges.
                        ArtifactFiles.DeleteAsync(context, artifact).GetAwaiter().GetResult();
                        context.OrderArtifacts.Remove(artifact);
                    }
                }
                order.IsRemoved = true;
                order.RemovingStatus = RemovingStatus.Completed;
                // The history entry is added and passed to subscribers in the same step. It is
                // written together with the order changes by the SaveChanges that follows.
                serviceProvider.GetRequiredService<INotificationService>().NotifySubscribers(context.History.Add(new HistoryEntry
                {
                    Subject = ActionSubjectType.Order, EntityId = _orderId, Action = HistoryAction.Removed, InitiatorId = _userId, CreationDate = DateTime.UtcNow
                }).Entity);
                context.SaveChanges();
            }
            catch (Exception ex)
            {
                // Clearing the tracker drops the partial removal (IsRemoved, artifact removals,
                // the history entry). The order is then re-read, so this save writes only the
                // failure status and message.
                context.ChangeTracker.Clear();
                order = context.Orders.Find(_orderId);
                order.RemovingStatus = RemovingStatus.Failed;
                order.RemovingError = ex.Message;
                context.SaveChanges();
            }
        }
    }
}
