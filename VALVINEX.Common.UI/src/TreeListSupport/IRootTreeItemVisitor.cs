/*
 * A visitor whose Visit method receives one ITreeModel item to act on.
 */
namespace VALVINEX.Common.UI.TreeListSupport
{
    public interface IRootTreeItemVisitor
    {
        void Visit(ITreeModel item);
    }
}
