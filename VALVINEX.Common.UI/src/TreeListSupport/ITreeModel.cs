using System.Collections;
using System.Collections.Generic;

namespace VALVINEX.Common.UI.TreeListSupport
{
    /// <summary>
    /// A model item shown as one TreeList row; RootTreeItem implements it.
    /// </summary>
    public interface ITreeModel
    {
        /// <summary>
        /// The children the TreeList shows; a collection that raises CollectionChanged is followed.
        /// </summary>
        IEnumerable GetChildren();

        IReadOnlyList<ITreeModel> Children { get; }

        void SetNodeModel(TreeNode node);

        object ItemObject { get; }

        bool ExpandDefault { get; }

        bool IsHiddedByFilter { get; }

        void ExpandedChanged(bool newValue);

        bool HasChildren();

        void LoadChildrenOnFirstExpand();
    }
}
