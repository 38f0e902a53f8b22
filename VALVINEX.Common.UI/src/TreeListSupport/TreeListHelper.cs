using System;
using System.Collections.Generic;
using System.Linq;

namespace VALVINEX.Common.UI.TreeListSupport
{
	/// <summary>
	///   This class serves as a central point for multiple <see cref="TreeList{TItem}"/>-related functionality.
	///   It is available to facilitate sharing common implementations across <see cref="TreeList{TItem}"/> instances.
	/// </summary>
	/// <remarks>This class contains methods relevant to the use of <see cref="TreeList{TItem}"/> that are shared across usage contexts.</remarks>
	public static class TreeListHelper
	{
		/// <summary>
		///   Recursively finds all expanded directory map ids in the specified directories.
		/// </summary>
		/// <param name="rootItems">The directories to be searched to recursively find expanded directories.</param>
		/// <returns>A collection of the map ids that correspond to expanded directories in the specified directory set.</returns>
		public static List<string> GetExpandedKeys(IEnumerable<ITreeModel> rootItems)
		{
			var expanded = new List<string>();
			var queue = new Stack<RootTreeItem>();

			if (rootItems == null)
			{
				return expanded;
			}

			// None of our elements will be root elements, but all are ITreeModels. Names be damned.
			foreach (var item in rootItems.OfType<RootTreeItem>())
			{
				queue.Push(item);
			}

			while (queue.Any())
			{
				var currentItem = queue.Pop();
				// Collapsed folders are not descended into, so expanded folders beneath them are
				// not recorded.
				if (currentItem.Node != null && currentItem.Node.IsExpanded)
				{
					expanded.Add((currentItem as ITreeListItemWithKey).Key);

					foreach (var child in currentItem.Children.OfType<RootTreeItem>().Where(child => child is ITreeListItemWithKey))
					{
						queue.Push(child);
					}
				}
			}

			return expanded;
		}

		/// <summary>
		///   Builds a queue of string representing the unique path keys to a given tree list item that correspond to all of its ancestors, ending with itself.
		///   Nodes earlier in the queue are closer to the root than the last node, which is the event argument for the call.
		/// </summary>
		/// <param name="item">The leaf of a subtree from which to generate all ancestor keys.</param>
		/// <returns>A queue composed of the ancestral keys of a given node.</returns>
		public static IEnumerable<string> GetKeysToItem(ITreeListItemWithKey item)
		{
			var keys = new Queue<string>();
			while (item != null)
			{
				// The item's own key comes first and the root's key last, so the order runs leaf
				// to root.
				keys.Enqueue(item.Key);
				item = (ITreeListItemWithKey)item.ParentTreeListItem;
			}

			return keys;
		}

		/// <summary>
		///   Digs through a tree structure to find an item with the given key; this method performs a breadth-first search.
		/// </summary>
		/// <param name="rootItem">The root item of a subtree wherein an item with a given key is to be found.</param>
		/// <param name="key">The key associated with the item of interest.</param>
		public static ITreeListItemWithKey TryFindChildByKeyInSubtree(ITreeListItemWithKey rootItem, string key)
		{
			var queue = new Queue<ITreeListItemWithKey>();
			queue.Enqueue(rootItem);

			while (queue.Any())
			{
				var item = queue.Dequeue();
				if (item.Key == key)
				{
					return item;
				}
				// Children are tested as they are enqueued, so a match is returned one level
				// before it would be dequeued. Among duplicate keys, the first in breadth-first
				// order wins.
				foreach (var child in item.Children.OfType<ITreeListItemWithKey>())
				{
					if (child.Key == key)
					{
						return child;
					}
					queue.Enqueue(child);
				}

				var subtreeChild = item.Children.OfType<ITreeListItemWithKey>().FirstOrDefault(item1 => item1.Key == key);
				if (subtreeChild != null)
				{
					return subtreeChild;
				}
			}

			return null;
		}

		/// <summary>
		///   Expands all elements in a tree structure whose keys have been previously cached.
		/// </summary>
		/// <param name="rootItems">The root items of a tree structure wherein expanded items are to be expanded.</param>
		/// <param name="expandedDirectoriesMapIds">The keys associated with the expanded elements in a tree.</param>
		/// <param name="itemKeyToSelect">The key associated with the item that should be selected after item expansion. <value>null</value> is a valid value.</param>
		/// <param name="oldItemToSelect">
		///   If specific item key to select isn't provided, the item directories will be recursed to find an item with a key that matches that of <paramref name="oldItemToSelect" />
		///    that item will be reselected, which is useful when the currently selected item is not removed during a fill, but parents may be.
		///   <value>null</value> is a valid value.</param>
		/// <param name="itemToSelect">The item that will be selected after the expanded elements have been repopulated in the tree.</param>
		public static void ExpandPreviousExpanedeItems(IEnumerable<ITreeListItemWithKey> rootItems, List<string> expandedDirectoriesMapIds, string itemKeyToSelect, ITreeListItemWithKey oldItemToSelect, out ITreeListItemWithKey itemToSelect)
		{
			itemToSelect = null;

			// An explicit key takes precedence over the old item's key.
			var searchKey = itemKeyToSelect ?? (oldItemToSelect != null ? oldItemToSelect.Key : null);
			if (searchKey != null)
			{
				ITreeListItemWithKey itemToExpand = null;
				foreach (var rootChild in rootItems.OfType<ITreeListItemWithKey>())
				{
					itemToExpand = TryFindChildByKeyInSubtree(rootChild, searchKey);
					if (itemToExpand != null)
					{
						itemToSelect = itemToExpand;
						// Only the ancestors of the found item are added for expansion, not the
						// item itself. A match at the root has no parent, so nothing is added.
						itemToExpand = (ITreeListItemWithKey)itemToExpand.ParentTreeListItem;
						break;
					}
				}

				if (itemToExpand != null)
				{
					// add all keys to itemToSelect, so they can be expanded if needed
					foreach (var key in GetKeysToItem(itemToExpand))
					{
						// Keeps keys unique. Remove deletes one occurrence per match, so a
						// duplicate would stay in the list and block the early exit below.
						if (!expandedDirectoriesMapIds.Contains(key))
						{
							expandedDirectoriesMapIds.Add(key);
						}
					}
				}
			}

			// expand any previously-expanded always. These are added during fill to ensure they are expanded
			// before the filter is reapplied. Folders that are populated in a map with no matches will become invisible instantly.
			// This has to happen for logical directories to work correctly.
			var queue = new Stack<ITreeListItemWithKey>();
			foreach (var item in rootItems)
			{
				queue.Push(item);
			}

			while (queue.Any())
			{
				// if there are no expanded folders to expand and we dont have an item to reselect, break
				if (!expandedDirectoriesMapIds.Any() && (oldItemToSelect == null || itemToSelect != null))
				{
					break;
				}

				var currentItem = queue.Pop();
				var change = false;
				// Fallback for when the search above found nothing. It applies only when an old
				// item was given.
				if (itemToSelect == null && oldItemToSelect != null && string.Equals(searchKey, currentItem.Key))
				{
					itemToSelect = currentItem;
				}

				// Remove consumes the key, so each saved key expands at most one item and the
				// caller's list is emptied as a side effect. Only children of matched items are
				// pushed, so a saved key below an unsaved ancestor is never reached and stays in
				// the list.
				if (expandedDirectoriesMapIds.Remove(currentItem.Key))
				{
					change = true;
					foreach (var child in (currentItem as RootTreeItem).Children.OfType<ITreeListItemWithKey>())
					{
						queue.Push(child);
					}
				}

				if (change)
				{
					var tli = (RootTreeItem)currentItem;
					// ExpandDefault is set as well because Node may be null when the item has no
					// node yet.
					tli.ExpandDefault = change;
					if (tli.Node != null)
					{
						tli.Node.IsExpanded = change;
					}
				}
			}
		}
	}
}
