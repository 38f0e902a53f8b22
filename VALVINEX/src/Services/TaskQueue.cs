/*
 * Unbounded thread-safe FIFO of TaskData paired with a counting semaphore. QueueTask wraps a task
 * with an unset completion event and signals one waiter, and NextTask waits for a signal before
 * dequeuing.
 */
using Tordadex.VALVINEX.ApplicationMonitor.DataModel.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace VALVINEX.Services
{
    public class TaskQueue : ITaskQueue
    {
        private ConcurrentQueue<TaskData> queue = new ConcurrentQueue<TaskData>();
        /// <summary>
        /// Starts at zero and gains one count per enqueued item, so NextTask blocks while the queue
        /// is empty.
        /// </summary>
        private SemaphoreSlim signal = new SemaphoreSlim(0);

        public TaskData QueueTask(IQueueTask task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            var taskData = new TaskData
            {
                Task = task,
                Event = new ManualResetEventSlim(false)
            };
            queue.Enqueue(taskData);
            // Release comes after Enqueue so a woken waiter finds the item already in the queue.
            signal.Release();

            return taskData;
        }

        public async Task<TaskData> NextTask(CancellationToken cancellationToken)
        {
            await signal.WaitAsync(cancellationToken);
            // Returns null instead of throwing if no item can be dequeued, which callers must
            // check.
            return queue.TryDequeue(out var task) ? task : null;
        }
    }
}
