using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace VALVINEX.Common.UI.TreeListSupport
{
    /// <summary>
    /// One node of a TreeList: the model item (Tag), its child nodes and its expanded state. The
    /// root node has no Tag and no row. From its first expand on, a node follows the model's child
    /// collection, and keeps its child nodes and rows in step with it.
    /// </summary>
    public class TreeNode : INotifyPropertyChanged
    {
        private readonly TreeList _tree;
        private INotifyCollectionChanged _childrenSource;
        private bool _isExpanded;

        internal TreeNode(TreeList tree, ITreeModel tag)
        {
            _tree = tree;
            Tag = tag;
            Children = new NodeCollection(this);
            Nodes = new ReadOnlyCollection<TreeNode>(Children);
            tag?.SetNodeModel(this);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ITreeModel Tag { get; }

        public TreeNode Parent { get; private set; }

        /// <summary>
        /// -1 for the root, 0 for the top rows.
        /// </summary>
        public int Level => Parent == null ? -1 : Parent.Level + 1;

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                if (value != _isExpanded)
                {
                    _tree.SetIsExpanded(this, value);
                }
            }
        }

        public bool IsExpandable => Tag?.HasChildren() ?? false;

        public bool IsExpandedOnce { get; set; }

        public Collection<TreeNode> Children { get; }

        public ReadOnlyCollection<TreeNode> Nodes { get; }

        /// <summary>
        /// The descendants that have rows while this node is expanded, in row order.
        /// </summary>
        public IEnumerable<TreeNode> AllVisibleChildren
        {
            get
            {
                if (!IsExpanded)
                {
                    yield break;
                }

                foreach (var child in Children)
                {
                    yield return child;
                    foreach (var descendant in child.AllVisibleChildren)
                    {
                        yield return descendant;
                    }
                }
            }
        }

        public int VisibleChildrenCount => AllVisibleChildren.Count();

        internal void AssignIsExpanded(bool value)
        {
            _isExpanded = value;
            OnPropertyChanged(nameof(IsExpanded));
        }

        internal void LoadChildItemsOnFirstExpand()
        {
            Tag?.LoadChildrenOnFirstExpand();
            ListenToChildren();
        }

        public void IsExpandableChanged()
        {
            OnPropertyChanged(nameof(IsExpandable));
        }

        /// <summary>
        /// Drops the child's rows, its own included, and the child itself.
        /// </summary>
        public void RemoveChildAt(int index)
        {
            _tree.DropChildrenRows(Children[index], true);
            Children.RemoveAt(index);
        }

        /// <summary>
        /// Called when the model gets a new node: this node stops following the model's children
        /// and the new node follows them instead.
        /// </summary>
        public void ReplaceEvent(TreeNode newNode)
        {
            if (_childrenSource != null)
            {
                _childrenSource.CollectionChanged -= OnChildrenChanged;
                _childrenSource = null;
                newNode.ListenToChildren();
            }
        }

        public IDisposable DeferRefresh()
        {
            return _tree.DeferRefresh();
        }

        public void SetFilter(Predicate<object> filter)
        {
            _tree.SetFilter(filter);
        }

        /// <summary>
        /// Selects and focuses this node's row, or focuses it once its row container exists.
        /// </summary>
        public void SetFocus()
        {
            if (Parent == null)
            {
                return;
            }

            _tree.SelectedItem = this;
            if (_tree.ItemContainerGenerator.ContainerFromItem(this) is TreeListItem item)
            {
                item.Focus();
            }
            else
            {
                _tree.PendingFocusNode = this;
            }
        }

        private void ListenToChildren()
        {
            if (_childrenSource != null)
            {
                _childrenSource.CollectionChanged -= OnChildrenChanged;
            }

            _childrenSource = Tag?.GetChildren() as INotifyCollectionChanged;
            if (_childrenSource != null)
            {
                _childrenSource.CollectionChanged += OnChildrenChanged;
            }
        }

        private void OnChildrenChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            IsExpandableChanged();
            if (!IsExpandedOnce)
            {
                return;
            }

            // The children's rows are in the list only while this node is expanded and has a row.
            var row = _tree.Rows.IndexOf(this);
            var hasRows = IsExpanded && row >= 0;
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    for (var i = 0; i < e.NewItems.Count; i++)
                    {
                        AddChild((ITreeModel)e.NewItems[i], e.NewStartingIndex + i, hasRows ? row : (int?)null);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    for (var i = 0; i < e.OldItems.Count && e.OldStartingIndex < Children.Count; i++)
                    {
                        RemoveChildAt(e.OldStartingIndex);
                    }
                    break;

                default:
                    // Reset, Move and Replace rebuild the child nodes from the model's children.
                    while (Children.Count > 0)
                    {
                        RemoveChildAt(0);
                    }

                    if (hasRows)
                    {
                        _tree.CreateChildrenNodes(Tag.GetChildren(), this);
                    }
                    else
                    {
                        foreach (ITreeModel child in Tag.GetChildren())
                        {
                            AddChild(child, Children.Count, null);
                        }
                    }
                    break;
            }
        }

        private void AddChild(ITreeModel tag, int index, int? row)
        {
            if (row.HasValue)
            {
                _tree.InsertNewNode(this, tag, row.Value, index);
                return;
            }

            var node = new TreeNode(_tree, tag);
            if (index >= 0 && index < Children.Count)
            {
                Children.Insert(index, node);
            }
            else
            {
                Children.Add(node);
            }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets and clears Parent as nodes come and go.
        /// </summary>
        private class NodeCollection : Collection<TreeNode>
        {
            private readonly TreeNode _owner;

            public NodeCollection(TreeNode owner)
            {
                _owner = owner;
            }

            protected override void InsertItem(int index, TreeNode item)
            {
                item.Parent = _owner;
                base.InsertItem(index, item);
            }

            protected override void RemoveItem(int index)
            {
                this[index].Parent = null;
                base.RemoveItem(index);
            }

            protected override void ClearItems()
            {
                foreach (var node in this)
                {
                    node.Parent = null;
                }

                base.ClearItems();
            }
        }
    }
}
