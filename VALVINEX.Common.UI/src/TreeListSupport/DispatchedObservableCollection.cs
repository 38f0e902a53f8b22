/*
 * Runs every list mutation of an ObservableCollection on the UI dispatcher captured at
 * construction, so change notifications are raised on that thread. Each overridden mutator wraps
 * its base call in a delegate and passes it to one helper. The helper runs the delegate under a
 * private lock when already on the UI thread, and otherwise re-enters itself through a synchronous
 * dispatcher Invoke.
 */
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public class DispatchedObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Fixed at construction, so later changes to CommonUIDispatcherHelper.UIDispatcher do not
        /// affect an existing collection.
        /// </summary>
        readonly Dispatcher dispatcher;

        public DispatchedObservableCollection()
        {
            this.dispatcher = CommonUIDispatcherHelper.UIDispatcher;
        }

        object locker = new object();

        protected override void SetItem(int index, T item)
        {
            // A background writer waits in the synchronous Invoke until the UI thread has applied
            // the change. The lock is taken only on the UI thread, never across the Invoke.
            this.ExecuteOrInvokeDispatcher(() => base.SetItem(index, item));
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            this.ExecuteOrInvokeDispatcher(() => base.MoveItem(oldIndex, newIndex));
        }

        protected override void ClearItems()
        {
            this.ExecuteOrInvokeDispatcher(base.ClearItems);
        }

        protected override void InsertItem(int index, T item)
        {
            this.ExecuteOrInvokeDispatcher(() => base.InsertItem(index, item));
        }

        protected override void RemoveItem(int index)
        {
            this.ExecuteOrInvokeDispatcher(() => base.RemoveItem(index));
        }

        /// <summary>
        /// Recursion goes at most one level deep: the Invoke callback runs on the dispatcher
        /// thread, where CheckAccess succeeds, so the inner call takes the lock branch.
        /// </summary>
        private void ExecuteOrInvokeDispatcher(System.Action action)
        {
            if (this.dispatcher.CheckAccess())
            {
                lock (this.locker)
                {
                    action();
                }
            }
            else
            {
                this.dispatcher.Invoke(() => this.ExecuteOrInvokeDispatcher(action));
            }
        }
    }
}
