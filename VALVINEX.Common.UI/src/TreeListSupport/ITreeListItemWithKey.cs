namespace VALVINEX.Common.UI.TreeListSupport
{
    /// <summary>
    /// A tree item with a key that stays the same across reloads, so expanded state and selection
    /// can be restored (TreeListHelper).
    /// </summary>
    public interface ITreeListItemWithKey : ITreeModel
    {
        string Key { get; }

        ITreeModel ParentTreeListItem { get; }
    }
}
