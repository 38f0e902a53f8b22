/*
 * A list row container that gives its TreeNode keyboard navigation. Right expands a collapsed
 * node, or moves focus to the first child of an expanded node that has children. Left collapses an
 * expanded, expandable node, or otherwise moves focus to the parent. The keypad plus and minus
 * keys expand and collapse in place. Handled keys skip the base ListViewItem handling.
 */
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Input;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public class TreeListItem : ListViewItem, INotifyPropertyChanged
    {
        private TreeNode _node;
        public TreeNode Node
        {
            get { return _node; }
            internal set
            {
                _node = value;
                OnPropertyChanged("Node");
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (Node != null)
            {
                switch (e.Key)
                {
                    case Key.Right:
                        e.Handled = true;
                        // Expanding leaves focus on the same node. Only a second Right press, once
                        // the node is already expanded, steps into its first child.
                        if (Node.IsExpanded == false)
                        {
                            Node.IsExpanded = true;
                            Node.SetFocus();
                        }
                        else if (Node.Children.Count > 0)
                        {
                            Node.Children[0].SetFocus();
                        }
                        break;

                    case Key.Left:
                        e.Handled = true;
                        // Both conditions must hold for Left to collapse the node. Otherwise focus
                        // goes to Parent.
                        if (Node.IsExpanded && Node.IsExpandable)
                        {
                            Node.IsExpanded = false;
                            Node.SetFocus();
                        }
                        else
                        {
                            Node.Parent.SetFocus();
                        }
                        break;

                    case Key.Subtract:
                        e.Handled = true;
                        Node.IsExpanded = false;
                        Node.SetFocus();
                        break;

                    case Key.Add:
                        e.Handled = true;
                        Node.IsExpanded = true;
                        Node.SetFocus();
                        break;
                }
            }

            // Keys not handled above, including every key on an item with no Node, go to the
            // default ListViewItem handling.
            if (!e.Handled)
                base.OnKeyDown(e);
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        #endregion

    }
}
