/*
 * Extends RootTreeItem with view-level filtering and forwards the reorder and count calls to the
 * children collection, so neighbour moves respect the view filter. Filter sets one predicate on
 * this node's view and recurses only into children whose TreeNode is expanded.
 */
using System;
using System.Linq;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public class RootTreeItemWithFilterSupport : RootTreeItem
    {
        public void Filter(Predicate<object> filter)
        {
            if (this.Children == null)
            {
                return;
            }

            this.ObservableChildrenCollection.View.Filter = filter;

            // Collapsed children, and children without a node, keep their previous view filter
            // until they are filtered again.
            foreach (var item in this.Children.OfType<RootTreeItemWithFilterSupport>().Where(item => item.Node != null && item.Node.IsExpanded))
            {
                item.Filter(filter);
            }
        }

        public bool CanMoveChildDown(ITreeModel childToMove, Predicate<ITreeModel> additionalFilter)
        {
            return this.ObservableChildrenCollection.CanMoveChildDown(childToMove, additionalFilter);
        }

        public bool CanMoveChildUp(ITreeModel childToMove, Predicate<ITreeModel> additionalFilter)
        {
            return this.ObservableChildrenCollection.CanMoveChildUp(childToMove, additionalFilter);
        }

        public int CountItemsUsingFilters(Predicate<ITreeModel> additionalFilter)
        {
            return this.ObservableChildrenCollection.CountItemsUsingFilters(additionalFilter);
        }

        public void MoveChildDown(ITreeModel childToMove, Predicate<ITreeModel> additionalFilter)
        {
            this.ObservableChildrenCollection.MoveChildDown(childToMove, additionalFilter);
        }

        public void MoveChildUp(ITreeModel childToMove, Predicate<ITreeModel> additionalFilter)
        {
            this.ObservableChildrenCollection.MoveChildUp(childToMove, additionalFilter);
        }

        public ObservableCollectionWithView<ITreeModel> ObservableChildrenCollectionAccessor => this.ObservableChildrenCollection;

        public override bool HasChildren()
        {
            // With a node filter set by FilterExpandedItems, that filter is tested on Children,
            // pending items included. Otherwise the view filter is applied to the collection,
            // which excludes pending items and creates the collection.
            if (this.filter != null)
            {
                return this.Children.Where(child => this.filter?.Invoke(child) ?? true).Any();
            }
            else
            {
                return this.ObservableChildrenCollection.HasItemsUsingFilters();
            }
        }
    }
}
