/*
 * QueueTask hands an IQueueTask to the queue and returns a TaskData holding the task, a
 * ManualResetEventSlim and an Error slot; NextTask awaits the next entry. Execute receives a
 * service provider and token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces
{
    public interface ITaskQueue
    {
        TaskData QueueTask(IQueueTask task);
        Task<TaskData> NextTask(CancellationToken cancellationToken);
    }

    public interface IQueueTask
    {
        void Execute(IServiceProvider serviceProvider, CancellationToken cancellationToken);
    }

    public class TaskData
    {
        public IQueueTask Task { get; set; }
        public ManualResetEventSlim Event { get; set; }
        public Exception Error { get; set; }
    }
}
