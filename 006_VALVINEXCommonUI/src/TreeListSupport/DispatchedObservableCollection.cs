using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace VALVINEX.Common.UI.TreeListSupport
{
    /// <summary>
    /// Runs every mutation on the UI dispatcher captured at construction, so CollectionChanged
    /// fires on the thread WPF bindings need.
    /// </summary>
    public class DispatchedObservableCollection<T> : ObservableCollection<T>
    {
        readonly Dispatcher dispatcher;

        public DispatchedObservableCollection()
        {
            this.dispatcher = CommonUIDispatcherHelper.UIDispatcher;
        }

        object locker = new object();

        protected override void SetItem(int index, T item)
        {
            // The lock is held across the synchronous Invoke, so a background writer waits under
            // the lock until the UI thread has applied the change.
            lock (this.locker)
            {
                this.ExecuteOrInvokeDispatcher(() => base.SetItem(index, item));
            }
        }

        protected override void MoveItem(int oldIndex, int newIndex)
        {
            lock (this.locker)
            {
                this.ExecuteOrInvokeDispatcher(() => base.MoveItem(oldIndex, newIndex));
            }
        }

        protected override void ClearItems()
        {
            lock (this.locker)
            {
                this.ExecuteOrInvokeDispatcher(base.ClearItems);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            lock (this.locker)
            {
                this.ExecuteOrInvokeDispatcher(() => base.InsertItem(index, item));
            }
        }

        protected override void RemoveItem(int index)
        {
            lock (this.locker)
            {
                this.ExecuteOrInvokeDispatcher(() => base.RemoveItem(index));
            }
        }

        private void ExecuteOrInvokeDispatcher(System.Action action)
        {
            if (this.dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                this.dispatcher.Invoke(action);
            }
        }
    }
}
