/*
 * Runs as a hosted background loop that takes TaskData items from the ITaskQueue and executes each
 * one on the thread pool in its own dependency-injection scope. A semaphore caps the number of
 * items running at once. Each item's outcome goes back through the TaskData itself: a thrown
 * exception is stored in Error and Event is set when the item finishes or is abandoned, which
 * wakes whoever waits on it.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace VALVINEX.Services
{
    public class QueueService : BackgroundService
    {
        private readonly ITaskQueue Queue;
        private readonly IServiceScopeFactory ServiceScopeFactory;

        private readonly SemaphoreSlim semaphore = new SemaphoreSlim(5);  //to allow at most 5 concurrent threads

        public QueueService(ITaskQueue Queue, IServiceScopeFactory ServiceScopeFactory)
        {
            this.Queue = Queue;
            this.ServiceScopeFactory = ServiceScopeFactory;
        }

        protected override async Task ExecuteAsync(CancellationToken stoppingToken)
        {
            await ProcessQueue(stoppingToken);
        }

        private async Task ProcessQueue(CancellationToken stoppingToken)
        {
            while (!stoppingToken.IsCancellationRequested)
            {
                try
                {
                    var task = await Queue.NextTask(stoppingToken);
                    // NextTask returns null when its signal was acquired but the queue held no
                    // item; the loop just waits again.
                    if (task == null)
                        continue;

                    try
                    {
                        await semaphore.WaitAsync(stoppingToken);
                    }
                    catch (OperationCanceledException ex)
                    {
                        // A task taken from the queue but never started still wakes its caller.
                        task.Error = ex;
                        task.Event.Set();
                        // Rethrowing lands in the outer catch, and the loop then ends because the
                        // token is cancelled.
                        throw;
                    }

                    // The started work is not awaited, so the loop can fetch the next item while
                    // up to five run in parallel.
                    _ = Task.Run(() =>
                    {
                        try
                        {
                            using (var scope = ServiceScopeFactory.CreateScope())
                            {
                                task.Task.Execute(scope.ServiceProvider, stoppingToken);
                            }
                        }
                        catch (Exception ex)
                        {
                            task.Error = ex;
                        }
                        finally
                        {
                            // Both steps sit in finally, so the waiter is woken and the slot freed
                            // even when Execute throws.
                            task.Event.Set();
                            semaphore.Release();
                        }
                    });
                    
                }
                catch (OperationCanceledException) { }
            }
        }
    }
}
