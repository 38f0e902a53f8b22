/*
 * A ListView that shows a hierarchical ITreeModel as a flat list of rows, where each visible
 * TreeNode is one entry in Rows, placed directly after its parent's row and its earlier siblings'
 * subtrees. Expanding a node inserts the rows of its visible descendants after it, and collapsing
 * removes them. The first expand also builds the child nodes from the model. The hidden _root node
 * is never a row: its children are the model's top-level items, and add, remove and reset changes
 * to that collection are mirrored into Rows. Row edits run inside Rows.DeferRefresh, so the bound
 * view refreshes and reapplies its filter once per batch. Containers are TreeListItem instances
 * linked back to their node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public class TreeList : ListView
    {
        /// <summary>
        /// Invisible top node whose Children are the model's top-level items. Rows.IndexOf returns
        /// -1 for it, which CreateChildrenRows, DropChildrenRows and CreateChildrenNodes treat as
        /// "insert or remove from row 0" or "append at the end".
        /// </summary>
        private TreeNode _root;
        public TreeList()
        {
            Rows = new TreeListCollection<TreeNode>();
            _root = new TreeNode(this, null) { IsExpanded = true };
            // The control binds to the default collection view of Rows, so filtering and deferred
            // refresh on that view decide what is displayed.
            ItemsSource = Rows.RowsView;
            // Focusing a node has to wait until its container exists, so focus requests are parked
            // in PendingFocusNode and handled when generation finishes.
            ItemContainerGenerator.StatusChanged += ItemContainerGeneratorStatusChanged;
            SelectionChanged += TreeList_SelectionChanged;
        }

        private void TreeList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reassigns the ListView's SelectedItems list to a dependency property on every
            // selection change, so bindings to SelectedTreeListItems get a change notification.
            SelectedTreeListItems = SelectedItems;
        }

        internal TreeListCollection<TreeNode> Rows { get; private set; }

        public static readonly DependencyProperty ModelProperty =
            DependencyProperty.Register("Model", typeof(ITreeModel), typeof(TreeList), new PropertyMetadata(ModelChanged));

        public ITreeModel Model
        {
            get { return (ITreeModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public static readonly DependencyProperty SelectedTreeListItemsProperty =
          DependencyProperty.Register("SelectedTreeListItems", typeof(IList), typeof(TreeList), new PropertyMetadata());

        public IList SelectedTreeListItems
        {
            get { return (IList)GetValue(SelectedTreeListItemsProperty); }
            set { SetValue(SelectedTreeListItemsProperty, value); }
        }

        /// <summary>
        /// Detaches from the old model's top-level collection, then hands _root to the new model
        /// through SetNodeModel, subscribes to the new children and rebuilds every row. GetChildren
        /// is called again on the old model to find the collection to unsubscribe from.
        /// </summary>
        private static void ModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeList = d as TreeList;
            if (treeList == null) return;
            if (e.OldValue != null)
            {
                if ((e.OldValue as ITreeModel)?.GetChildren() is INotifyCollectionChanged collection)
                    collection.CollectionChanged -= treeList.TreeList_CollectionChanged;
            }
            if (e.NewValue != null)
            {
                (e.NewValue as ITreeModel).SetNodeModel(treeList._root);

                var children = treeList.Model.GetChildren();

                if (children is INotifyCollectionChanged notifiableContainer)
                {
                    notifiableContainer.CollectionChanged += treeList.TreeList_CollectionChanged;
                }

                // Both the node tree and the flat row list are cleared so that no node from the
                // previous model stays before the rebuild.
                treeList._root.Children.Clear();
                treeList.Rows.Clear();
                treeList.CreateChildrenNodes(children, treeList._root);
            }
        }

        /// <summary>
        /// Only the top-level collection is observed. Add appends the new items after all existing
        /// rows, because IndexOf(_root) is -1, and ignores NewStartingIndex. Remove drops a single
        /// child at OldStartingIndex. Reset rebuilds everything. Other actions are ignored.
        /// </summary>
        private void TreeList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    CreateChildrenNodes(e.NewItems, _root);
                    break;

                case NotifyCollectionChangedAction.Remove:
                    if (_root.Children.Count > e.OldStartingIndex)
                    {
                        _root.RemoveChildAt(e.OldStartingIndex);
                    }
                    break;

                case NotifyCollectionChangedAction.Reset:
                    // Children are removed one at a time through RemoveChildAt and then Rows is
                    // cleared wholesale before the rebuild from Model.GetChildren().
                    while (_root.Children.Count > 0)
                        _root.RemoveChildAt(0);
                    Rows.Clear();
                    CreateChildrenNodes(Model.GetChildren(), _root);
                    break;
            }
        }        

        internal TreeNode Root
        {
            get { return _root; }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<TreeNode> Nodes
        {
            get
            {
                return Root.Nodes;
            }
        }

        /// <summary>
        /// Set by code that wants a node focused. ItemContainerGeneratorStatusChanged reads it once
        /// containers are generated and then clears it.
        /// </summary>
        internal TreeNode PendingFocusNode
        {
            get;
            set;
        }

        public ICollection<TreeNode> SelectedNodes
        {
            get
            {
                // Returns an array snapshot, so later selection changes do not alter a collection
                // the caller already holds.
                return SelectedItems.Cast<TreeNode>().ToArray();
            }
        }

        public TreeNode SelectedNode
        {
            get
            {
                if (SelectedItems.Count > 0)
                {
                    return SelectedItems[0] as TreeNode;
                }
                else
                {
                    return null;
                }
            }

        }

        void ItemContainerGeneratorStatusChanged(object sender, EventArgs e)
        {
            // The request is cleared even when no container is found for the node, so it is not
            // retried on a later generation pass.
            if (ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated && PendingFocusNode != null)
            {
                var container = ItemContainerGenerator.ContainerFromItem(PendingFocusNode) as TreeListItem;
                container?.Focus();
                PendingFocusNode = null;
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            var treeListItem = element as TreeListItem;
            var node = item as TreeNode;
            if (treeListItem != null && node != null)
            {
                treeListItem.Node = node;
                // The container keeps the TreeNode, but base preparation receives the model's
                // ItemObject, so item templates and bindings see the model object rather than the
                // node.
                base.PrepareContainerForItemOverride(element, node.Tag.ItemObject);
            }
        }

        public void AddAfterDeferAction(Action action)
        {
            Rows.AddAfterDeferAction(action);
        }

        internal IDisposable DeferRefresh()
        {
            return Rows.DeferRefresh();
        }

        internal void SetFilter(Predicate<object> filter)
        {
            Rows.SetFilter(filter);
        }

        /// <summary>
        /// Passing true to DeferRefresh on expand makes the filter reapply to the newly inserted
        /// rows once the outermost defer ends. On the first expand the node loads its items and
        /// builds child nodes, which may auto-expand ExpandDefault children. Later expands reinsert
        /// the rows of nodes that already exist. On collapse the rows are dropped while the node is
        /// still marked expanded, and the flag is cleared afterwards.
        /// </summary>
        internal void SetIsExpanded(TreeNode node, bool value)
        {
            using (Rows.DeferRefresh(value))
            {
                if (value)
                {
                    if (!node.IsExpandedOnce)
                    {
                        node.IsExpandedOnce = true;
                        node.AssignIsExpanded(value);
                        node?.LoadChildItemsOnFirstExpand();
                        CreateChildrenNodes(node?.Tag?.GetChildren(), node);
                    }
                    else
                    {
                        node.AssignIsExpanded(value);
                        CreateChildrenRows(node);
                    }
                }
                else
                {
                    DropChildrenRows(node, false);
                    node.AssignIsExpanded(value);
                }
                // The model is told about the change after the rows are updated but before the
                // deferred refresh ends.
                node?.Tag?.ExpandedChanged(value);
            }
        }

        /// <summary>
        /// Wraps each child in a new TreeNode (each child must be an ITreeModel or the cast
        /// throws), appends it to node.Children and inserts all the new rows in a single
        /// InsertRange right after the parent's row. Example: for a parent at row 3 and two
        /// children, the children become rows 4 and 5. Rows that were already below the parent are
        /// pushed down. When needToExpandChild is false, ExpandDefault children stay collapsed.
        /// </summary>
        internal void CreateChildrenNodes(IEnumerable children, TreeNode node, bool needToExpandChild = true)
        {
            if (children != null)
            {
                using (Rows.DeferRefresh())
                {
                    var index = Rows.IndexOf(node);
                    var nodesToExpand = new List<TreeNode>();
                    var rowsToInsert = new List<TreeNode>();
                    foreach (var child in children)
                    {
                        var childNode = new TreeNode(this, (ITreeModel)child);
                        node.Children.Add(childNode);
                        rowsToInsert.Add(childNode);

                        if (needToExpandChild && childNode.Tag.ExpandDefault)
                        {
                            nodesToExpand.Add(childNode);
                        }
                    }
                    if (index != -1)
                        Rows.InsertRange(index + 1, rowsToInsert);
                    else
                        Rows.InsertRange(Rows.Count, rowsToInsert);
                    //updating pairs of node-view, and then expand the nodes
                    //(if we do not update pairs of node-view first, 
                    //then expanding may not work properly because it is controlled by the TreeList control)
                    nodesToExpand.ForEach(item => item.IsExpanded = true);
                }
            }
        }

        private void CreateChildrenRows(TreeNode node)
        {
            var index = Rows.IndexOf(node);
            // For the hidden root, index is -1, so the rows go in starting at position 0.
            if (index >= 0 || node == _root)
            {
                var nodes = node.AllVisibleChildren.ToArray();
                Rows.InsertRange(index + 1, nodes);
            }
        }
        /// <summary>
        /// Removes the node's visible descendant rows, plus its own row when removeParent is true.
        /// Example: a node at row 2 with 3 visible descendants gives RemoveRange(3, 3), or
        /// RemoveRange(2, 4) with removeParent. For the root, index -1 becomes 0, so the removal
        /// starts at the top.
        /// </summary>
        internal void DropChildrenRows(TreeNode node, bool removeParent)
        {
            var index = Rows.IndexOf(node);
            if (index >= 0 || node == _root)
            {
                var count = node.VisibleChildrenCount;
                if (removeParent)
                {
                    count += 1;
                }
                else
                {
                    index += 1;
                }
                Rows.RemoveRange(index, count);
            }
        }

        /// <summary>
        /// An index outside 0..Count-1 appends the node. The row position counts each preceding
        /// sibling's row and its visible descendants' rows. Example: parent at row 2 and index 1
        /// give row 4 when the first sibling is collapsed, and row 6 when it shows two children.
        /// </summary>
        internal void InsertNewNode(TreeNode parent, ITreeModel tag, int rowIndex, int index)
        {
            var newNode = new TreeNode(this, tag);
            if (index >= 0 && index < parent.Children.Count)
            {
                parent.Children.Insert(index, newNode);
            }
            else
            {
                // The index is reset to Count before the append, so the row-position sum below
                // covers every existing sibling.
                index = parent.Children.Count;
                parent.Children.Add(newNode);
            }
            Rows.Insert(rowIndex + 1 + parent.Children.Take(index).Sum(sibling => 1 + sibling.VisibleChildrenCount), newNode);
        }   
    }
}
