/*
 * A tree node model whose children live in a lazily created ObservableCollectionWithView, with
 * items added before that collection exists held in a pending list. The children collection getter
 * creates the collection on the UI thread on first access. It then calls
 * AcceptChangesFromInitialList, which moves pending items of this node and its already-created
 * descendants into their collections. Children returns a snapshot of both sources taken under the
 * node's lock. Filtering, hiding and sorting recurse through the subtree, setting predicates and
 * sort descriptions on each node's view and TreeNode. Visitor, count and search methods walk
 * Children iteratively with a stack or a queue.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public class RootTreeItem : ITreeModel, INotifyPropertyChanged
    {
        private List<ITreeModel> initialList;

        /// <summary>
        /// Items queued here appear in Children at once but reach the observable collection only
        /// when AcceptChangesFromInitialList runs.
        /// </summary>
        public void AddToInitialList(ITreeModel itemToAdd)
        {
            (this.initialList ?? (this.initialList = new List<ITreeModel>())).Add(itemToAdd);
        }

        public void AcceptChangesFromInitialList()
        {
            // Before the children collection exists there is nothing to move into; the pending
            // items stay put and the collection getter flushes them when it creates the
            // collection.
            if (this.children == null)
            {
                lock (this.locker)
                {
                    if (this.children == null)
                    {
                        return;
                    }
                }
            }

            // Walks this node and its RootTreeItem descendants depth-first on the UI thread; from
            // any other thread it re-runs itself through a synchronous Invoke.
            if (CommonUIDispatcherHelper.UIDispatcher.CheckAccess())
            {
                var baseTreeItems = new Stack<RootTreeItem>();
                baseTreeItems.Push(this);
                while (baseTreeItems.Any())
                {
                    var itemToproceed = baseTreeItems.Pop();

                    lock (itemToproceed.locker)
                    {
                        // A node whose collection has not been created keeps its pending items and
                        // is not descended into; its own getter flushes it later.
                        if (itemToproceed.children != null)
                        {
                            if (itemToproceed.initialList != null)
                            {
                                // Each Add goes through the dispatched collection and raises its
                                // own change notification; dropping the list afterwards stops
                                // Children from concatenating it.
                                itemToproceed.initialList.ForEach(item => itemToproceed.children.Add(item));
                                itemToproceed.initialList = null;
                            }

                            // By now initialList is null, so Children returns the collection
                            // itself; taking locker again inside that getter is allowed because C#
                            // locks are reentrant on the same thread.
                            foreach (var treeItem in itemToproceed.Children.OfType<RootTreeItem>())
                            {
                                baseTreeItems.Push(treeItem);
                            }

                            continue;
                        }
                    }
                }
            }
            else
            {
                CommonUIDispatcherHelper.UIDispatcher.Invoke(this.AcceptChangesFromInitialList);
            }
        }

        /// <summary>
        /// Returns the view rather than the list, so the view's filter and sort shape what callers
        /// enumerate; reading it also creates the collection.
        /// </summary>
        public virtual IEnumerable GetChildren()
        {
            return this.ObservableChildrenCollection.View;
        }

        public virtual void LoadChildrenOnFirstExpand()
        {
        }

        public void AcceptVisitorForChildren(IRootTreeItemVisitor visitor)
        {
            this.AcceptVisitorForChildren(visitor, null);
        }

        /// <summary>
        /// Visits descendants only, not this node. Children are pushed in order and popped
        /// last-first, so the last top-level child's subtree is visited first. Cancellation is
        /// checked before each visit and each push, and a cancelled walk simply returns with some
        /// items unvisited.
        /// </summary>
        public void AcceptVisitorForChildren(IRootTreeItemVisitor visitor, CancellationTokenSource cancellationTokenSource)
        {
            var stack = new Stack<ITreeModel>();

            foreach (var item in this.Children)
            {
                stack.Push(item);
            }

            while (stack.Any())
            {
                if (cancellationTokenSource != null)
                {
                    if (cancellationTokenSource.Token.IsCancellationRequested)
                    {
                        return;
                    }
                }

                var rtItem = stack.Pop();
                visitor.Visit(rtItem);

                foreach (var childItem in rtItem.Children)
                {
                    if (cancellationTokenSource != null)
                    {
                        if (cancellationTokenSource.Token.IsCancellationRequested)
                        {
                            return;
                        }
                    }

                    stack.Push(childItem);
                }
            }
        }

        public virtual bool HasChildren()
        {
            // A null filter counts every child, so this is true whenever any child exists.
            return this.Children.Where(child => this.filter?.Invoke(child) ?? true).Any();
        }

        /// <summary>
        /// When a node is already set and a non-null one replaces it, the old node's ReplaceEvent
        /// receives the new one before the swap; OnNodeSet runs on every call, including with null.
        /// </summary>
        public void SetNodeModel(TreeNode node)
        {
            if (this.Node != null && node != null)
            {
                this.Node.ReplaceEvent(node);
            }

            this.Node = node;
            this.OnNodeSet();
        }

        /// <summary>
        /// Example: a root with two children, one of which has three children, pops six nodes, and
        /// the result is 5 after subtracting the root. Only RootTreeItem children are pushed, so
        /// other ITreeModel children are not counted.
        /// </summary>
        public int GetSubtreeChildsCount()
        {
            var count = 0;
            var currentStack = new Stack<RootTreeItem>();
            currentStack.Push(this);

            while (currentStack.Any())
            {
                var itemToProceed = currentStack.Pop();
                foreach (var child in itemToProceed.Children.OfType<RootTreeItem>())
                {
                    currentStack.Push(child);
                }

                count++;
            }

            return count - 1;
        }

        protected virtual void OnNodeSet()
        {
        }

        object locker = new object();

        /// <summary>
        /// Assigned once, on the UI thread under locker, and never reset.
        /// </summary>
        private ObservableCollectionWithView<ITreeModel> children;

        internal ObservableCollectionWithView<ITreeModel> ObservableChildrenCollection
        {
            get
            {
                // The unlocked null test skips the lock once the collection exists, and the second
                // test inside the lock prevents a double creation. Off the UI thread the getter
                // calls itself through Invoke, so the collection and its default view are always
                // created on the UI thread.
                if (this.children == null)
                {
                    if (CommonUIDispatcherHelper.UIDispatcher.CheckAccess())
                    {
                        lock (this.locker)
                        {
                            if (this.children == null)
                            {
                                this.children = new ObservableCollectionWithView<ITreeModel>();
                                this.AcceptChangesFromInitialList();
                            }
                        }
                    }
                    else
                    {
                        return CommonUIDispatcherHelper.UIDispatcher.Invoke(() => this.ObservableChildrenCollection);
                    }
                }

                return this.children;
            }
        }

        public IReadOnlyList<ITreeModel> Children
        {
            get
            {
                lock (this.locker)
                {
                    if (this.initialList != null)
                    {
                        // While items are pending, a new list is returned with pending items first
                        // and collection items after, so indexes differ from the collection's.
                        // With no collection yet, the pending list itself is returned, not a copy.
                        return this.children != null
                            ? this.initialList.Concat(this.children).ToList()
                            : this.initialList;
                    }
                    else
                    {
                        // With nothing pending, this returns the live collection, or a fresh empty
                        // list when none exists yet.
                        return (IReadOnlyList<ITreeModel>)this.children ?? Enumerable.Empty<ITreeModel>().ToList();
                    }
                }
            }
        }

        public virtual object ItemObject => this;

        public bool ExpandDefault { get; set; }

        /// <summary>
        /// Expanding reapplies the stored filter to this node's subtree; collapsing does nothing.
        /// </summary>
        public virtual void ExpandedChanged(bool newValue)
        {
            if (newValue)
            {
                this.FilterExpandedItems(this.filter);
            }
        }

        public TreeNode Node { get; private set; }

        public void RemoveItem(ITreeModel itemToRemove)
        {
            this.ObservableChildrenCollection.Remove(itemToRemove);
        }
        public void Clear()
        {
            this.ObservableChildrenCollection.Clear();
        }

        public void AddItem(ITreeModel itemToAdd)
        {
            this.ObservableChildrenCollection.Add(itemToAdd);
        }

        /// <summary>
        /// depth counts the further levels below this one that are sorted: depth 0 sorts only this
        /// node's children, and depth 1 also sorts their children. The sort path is prefixed with
        /// ItemObject so it reads the property from each child's item object. Levels below are
        /// always sorted ascending, whatever direction applies here.
        /// </summary>
        public void Sort(string propertyName, int depth, ListSortDirection? direction = ListSortDirection.Ascending)
        {
            if (this.Children == null || depth < 0)
            {
                return;
            }

            if (!direction.HasValue && this.ObservableChildrenCollection.View.SortDescriptions.Any())
            {
                // A null direction toggles the current first description: ascending becomes
                // descending, and with no description it falls through to ascending.
                direction = this.ObservableChildrenCollection.View.SortDescriptions[0].Direction == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            }

            if (!direction.HasValue)
            {
                direction = ListSortDirection.Ascending;
            }

            this.ObservableChildrenCollection.View.SortDescriptions.Clear();
            var sortDescription = new SortDescription($"ItemObject.{propertyName}", direction.Value);
            this.ObservableChildrenCollection.View.SortDescriptions.Add(sortDescription);

            depth--;

            // childs should be always ascending
            foreach (var item in this.Children.OfType<RootTreeItem>())
            {
                item.Sort(propertyName, depth, ListSortDirection.Ascending);
            }
        }

        /// <summary>
        /// Sorts only this level. Unless forceSort is set, it returns early when the first existing
        /// description already has the requested direction, even if it sorts a different property.
        /// </summary>
        public void SortCurrentItem(string propertyName, ListSortDirection direction, bool forceSort = false)
        {
            if (this.Children == null)
            {
                return;
            }

            if (!forceSort && this.ObservableChildrenCollection.View.SortDescriptions.Any())
            {
                if (this.ObservableChildrenCollection.View.SortDescriptions[0].Direction == direction)
                {
                    return;
                }
            }

            this.ObservableChildrenCollection.View.SortDescriptions.Clear();
            var sortDescription = new SortDescription($"ItemObject.{propertyName}", direction);
            this.ObservableChildrenCollection.View.SortDescriptions.Add(sortDescription);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private bool isHiddedByFilter = false;

        /// <summary>
        /// The setter also raises a change for ItemObject, so bindings on ItemObject re-evaluate
        /// when the hidden state changes.
        /// </summary>
        public bool IsHiddedByFilter
        {
            get { return this.isHiddedByFilter; }
            protected set
            {
                this.isHiddedByFilter = value;
                this.OnPropertyChanged(nameof(this.IsHiddedByFilter));
                this.OnPropertyChanged(nameof(this.ItemObject));
            }
        }

        /// <summary>
        /// Marks this node and every RootTreeItem below it hidden, recursively, without evaluating
        /// any filter.
        /// </summary>
        internal void Hide()
        {
            this.IsHiddedByFilter = true;
            if (this.Children == null || !this.Children.Any())
            {
                return;
            }

            foreach (var item in this.Children.OfType<RootTreeItem>())
            {
                item.Hide();
            }
        }

        /// <summary>
        /// Installed as the TreeNode's filter, so it receives TreeNode objects and rejects those
        /// whose Tag was marked hidden by the walk in FilterExpandedItems.
        /// </summary>
        private bool FilterHidden(object obj)
        {
            var item = (TreeNode)obj;
            return !item.Tag.IsHiddedByFilter;
        }

        protected Predicate<object> filter;

        public void FilterExpandedItems(Predicate<object> filter)
        {
            // With no Node the using gets null, which C# allows, so no refresh is deferred.
            using (this.Node?.DeferRefresh())
            {
                this.filter = filter;
                // A null filter makes the lifted expression null, and the fallback makes it false,
                // so nothing is hidden; a filter returning false hides the whole subtree.
                var hide = !filter?.Invoke(this) ?? false;
                if (hide)
                {
                    this.Hide();
                }
                else
                {
                    // A visible node is unhidden, and its children are filtered recursively with
                    // the same predicate.
                    this.IsHiddedByFilter = false;

                    this.FilterChildren();
                }

                this.Node?.IsExpandableChanged();
                // A null filter clears the node's filter; otherwise the node hides children marked
                // hidden above.
                this.Node?.SetFilter(filter == null ? null : (Predicate<object>)this.FilterHidden);
            }
        }

        protected virtual void FilterChildren()
        {
            foreach (var item in this.Children.OfType<RootTreeItem>())
            {
                item.FilterExpandedItems(this.filter);
            }
        }

        /// <summary>
        /// Checks direct children first, then goes breadth-first through all loaded descendants via
        /// Children, pending items included. Matching uses Equals and Contains, so equality
        /// overrides on the items apply.
        /// </summary>
        public bool CheckIsItemIsPartOfLoadedSubtree(ITreeModel itemToFind)
        {
            if (this.Children.Contains(itemToFind))
            {
                return true;
            }
            else
            {
                Queue<ITreeModel> queue = new Queue<ITreeModel>(this.Children);
                while (queue.Any())
                {
                    ITreeModel item = queue.Dequeue();

                    if (item.Equals(itemToFind))
                    {
                        return true;
                    }

                    if (item.Children.Contains(itemToFind))
                    {
                        return true;
                    }

                    foreach (var child in item.Children)
                    {
                        queue.Enqueue(child);
                    }
                }
            }

            return false;
        }
    }
}
