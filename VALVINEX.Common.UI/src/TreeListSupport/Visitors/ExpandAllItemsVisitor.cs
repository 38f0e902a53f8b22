/*
 * Expands the node of each visited RootTreeItem that has a node and is not hidden by a filter. If
 * a depth is given, only items within that many levels of the first qualifying item visited are
 * expanded.
 */
namespace VALVINEX.Common.UI.TreeListSupport.Visitors
{
	/// <summary>
	/// Expand All Items Visitor
	/// </summary>
	/// <seealso cref="VALVINEX.Common.UI.TreeListSupport.Visitors.IRootTreeItemVisitor" />
	public class ExpandAllItemsVisitor : IRootTreeItemVisitor
	{
		#region Fields

		private int? depth;

		/// <summary>
		/// Level of the first qualifying item visited when a depth is set; it is never reset, so
		/// later visits on the same instance measure against it.
		/// </summary>
		private int? startLevel;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="ExpandAllItemsVisitor"/> class.
		/// </summary>
		public ExpandAllItemsVisitor()
		{

		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ExpandAllItemsVisitor" /> class.
		/// </summary>
		/// <param name="depth">The depth.</param>
		public ExpandAllItemsVisitor(int depth)
		{
			this.depth = depth;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Visits the specified item.
		/// </summary>
		/// <param name="item">The item.</param>
		public void Visit(ITreeModel item)
		{
			RootTreeItem rootTreeItem = item as RootTreeItem;

			if (rootTreeItem?.Node == null || rootTreeItem.IsHiddedByFilter)
			{
				return;
			}

			if (depth != null)
			{
				if (startLevel == null)
				{
					startLevel = rootTreeItem.Node.Level;
				}

				// With depth 2 and startLevel 3, levels 3 and 4 expand and level 5 returns.
				if (rootTreeItem.Node.Level - startLevel >= depth)
				{
					return;
				}
			}

			rootTreeItem.Node.IsExpanded = true;
			rootTreeItem.ExpandDefault = true;
		}

		#endregion

	}
}
