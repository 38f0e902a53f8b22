/*
 * An ObservableCollection of rows that is shown through its default ICollectionView and supports
 * nested, batched updates. DeferRefresh increments a depth counter and wraps the view's own defer
 * token together with OnDeferEnd. When the outermost batch ends, a pending filter is applied and
 * queued actions run in FIFO order. Bulk inserts and removals edit the underlying list directly
 * and raise a single Reset instead of one event per item.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;

namespace VALVINEX.Common.UI.TreeListSupport
{
    class TreeListCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Depth of open DeferRefresh scopes. OnDeferEnd decrements it, and the deferred work only
        /// happens when it returns to zero.
        /// </summary>
        private int deferCounter;
        private Queue<Action> afterDeferActions;
        private Predicate<object> filter;
        /// <summary>
        /// Set by SetFilter or by a caller of DeferRefresh that asks for reapplication, and cleared
        /// once the filter has been assigned to the view.
        /// </summary>
        private bool needToApplyAfterDefer;

        public TreeListCollection()
        {
            RowsView = CollectionViewSource.GetDefaultView(this);
        }

        internal IDisposable DeferRefresh(bool applyFilterAfterRefresh = false)
        {
            needToApplyAfterDefer |= applyFilterAfterRefresh;
            deferCounter += 1;
            return new DeferRefresh(RowsView.DeferRefresh(), OnDeferEnd);
        }

        public bool IsDefered
        {
            get { return deferCounter > 0; }
        }

        public void AddAfterDeferAction(Action action)
        {
            if (afterDeferActions == null)
                afterDeferActions = new Queue<Action>();
            afterDeferActions.Enqueue(action);
        }

        internal void OnDeferEnd()
        {
            // Only the outermost scope ends the batch. Actions enqueued while the queue is
            // draining also run, because the loop checks the queue again each time.
            if (--deferCounter == 0)
            {
                ApplyFilter();
                while (afterDeferActions?.Any() == true)
                {
                    afterDeferActions.Dequeue().Invoke();
                }
            }
        }

        private void ApplyFilter()
        {
            if (needToApplyAfterDefer)
            {
                // Assigning Filter to the view makes it re-evaluate every row.
                RowsView.Filter = filter;
                needToApplyAfterDefer = false;
            }
        }

        internal void SetFilter(Predicate<object> filter)
        {
            needToApplyAfterDefer = true;
            this.filter = filter;
            // Inside an open batch the filter waits for OnDeferEnd, so rows that are still being
            // inserted are not filtered piecemeal.
            if (!IsDefered)
            {
                ApplyFilter();
            }
        }

        internal ICollectionView RowsView
        {
            get;
            private set;
        }

        public void RemoveRange(int index, int count)
        {
            using (RowsView.DeferRefresh())
            {
                // Throws if this is called from inside a CollectionChanged handler while other
                // handlers are attached, as ObservableCollection's own methods do.
                CheckReentrancy();
                (Items as List<T>).RemoveRange(index, count);
                OnReset();
            }
        }

        public void InsertRange(int index, IEnumerable<T> collection)
        {
            using (RowsView.DeferRefresh())
            {
                CheckReentrancy();
                (Items as List<T>).InsertRange(index, collection);
                OnReset();                
            }            
        }

        private void OnReset()
        {
            // Count and the indexer are raised as ObservableCollection does, followed by a Reset
            // because the bulk edit produces no per-item events.
            OnPropertyChanged("Count");
            OnPropertyChanged("Item[]");
            OnCollectionChanged(new System.Collections.Specialized.NotifyCollectionChangedEventArgs(System.Collections.Specialized.NotifyCollectionChangedAction.Reset));
        }

        private void OnPropertyChanged(string propertyName)
        {
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
    }
}
