/*
 * Helpers for a list view that shows tree nodes: one brings the selected row into view and focuses
 * it, and the other picks a visible node to select in place of a filtered-out one.
 */
using System.Linq;
using System.Windows.Controls;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public static class ScrollIntoViewHelper
    {
        public static void ScrollIntoView(ListView treeList)
        {
            treeList.ScrollIntoView(treeList.SelectedItem);
            // Forcing layout generates the row container, so ContainerFromItem can find the row
            // that was just scrolled to.
            treeList.UpdateLayout();
            if (treeList.ItemContainerGenerator?.ContainerFromItem(treeList.SelectedItem) is ListViewItem item)
            {
                item.Focus();
            }
        }

        public static TreeNode GetItemToSelect(TreeNode itemToSelect)
        {
            //if item is filtered out we need to find first parent visible in list
            if (itemToSelect != null && (itemToSelect .Tag?.IsHiddedByFilter ?? false))
            {
                while (itemToSelect != null)
                {
                    // Example: for a hidden node, it climbs to the parent and returns that
                    // parent's first visible child if there is one, otherwise it keeps climbing;
                    // nodes without a Tag count as hidden. Passing the top ends with null.
                    if (itemToSelect.Tag?.IsHiddedByFilter ?? true)
                    {
                        itemToSelect = itemToSelect.Parent;
                        var item = itemToSelect?.Children?.FirstOrDefault(x => !x?.Tag?.IsHiddedByFilter ?? false);
                        if (item != null)
                        {
                            return item;
                        }
                    }
                    else
                    {
                        return itemToSelect;
                    }
                }
            }

            return itemToSelect;
        }
    }
}
