/*
 * Adds filter-aware counting, neighbour lookup and reordering on top of the dispatched collection.
 * The default collection view from the constructor supplies the Filter predicate. Items that this
 * predicate or an optional extra predicate rejects are skipped when counting or when looking for
 * the next or previous neighbour. The move methods find that neighbour and call Move, which goes
 * through the dispatched MoveItem. The CanMove methods run the same search without moving, so
 * callers can test them first instead of catching the exceptions the move methods throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace VALVINEX.Common.UI.TreeListSupport
{
    public class ObservableCollectionWithView<T> : DispatchedObservableCollection<T> where T : class
    {
        public ObservableCollectionWithView()
        {
            // GetDefaultView returns the view WPF keeps for this collection, so filters and sort
            // descriptions set on it by bindings or by callers apply to these searches too.
            this.View = CollectionViewSource.GetDefaultView(this);
        }

        public System.ComponentModel.ICollectionView View { get; }

        public bool HasItemsUsingFilters()
        {
            // A null View.Filter makes the lifted call null, and GetValueOrDefault(true) then
            // treats every item as visible; an empty collection gives false.
            return this.Where(child => (this.View.Filter?.Invoke(child)).GetValueOrDefault(true)).Any();
        }

        /// <summary>
        /// Example: with items A, B, C, a view filter rejecting B and an additionalFilter rejecting
        /// C, the result is 1; a null additionalFilter counts every view-visible item.
        /// </summary>
        public int CountItemsUsingFilters(Predicate<T> additionalFilter)
        {
            var count = 0;
            foreach (var item in this)
            {
                var isNotFiltered = this.View.Filter?.Invoke(item) ?? true;
                if (!isNotFiltered)
                {                   
                    continue;
                }

                if (additionalFilter?.Invoke(item) ?? true)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// Tests the same conditions MoveChildDown checks, returning false where MoveChildDown
        /// would throw; a null child still throws ArgumentNullException from GetNextFilteredItem.
        /// </summary>
        public bool CanMoveChildDown(T childToMove, Predicate<T> additionalFilter)
        {
            var nextItem = this.GetNextFilteredItem(childToMove, out int? nextItemIndex, additionalFilter);
            if (nextItem == null || nextItemIndex.HasValue == false)
            {
                return false;
            }

            var currentIndex = this.IndexOf(childToMove);
            if (currentIndex == -1)
            {
                return false;
            }

            return true;
        }

        public void MoveChildDown(T childToMove, Predicate<T> additionalFilter)
        {
            var nextItem = this.GetNextFilteredItem(childToMove, out int? nextItemIndex, additionalFilter);
            if (nextItem == null || nextItemIndex.HasValue == false)
            {
                throw new ArgumentOutOfRangeException();
            }

            var currentIndex = this.IndexOf(childToMove);
            if (currentIndex == -1)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Example: with A, B, C, D and C filtered out, moving B down targets D at index 3, and
            // Move(1, 3) gives A, C, D, B, so B jumps over the hidden C.
            this.Move(currentIndex, nextItemIndex.Value);
        }

        /// <summary>
        /// Returns null, with nextItemIndex null, when the target is absent or no later item passes
        /// both filters.
        /// </summary>
        public T GetNextFilteredItem(T targetNode, out int? nextItemIndex, Predicate<T> additionalFilter)
        {
            if (targetNode == null)
            {
                throw new ArgumentNullException(nameof(targetNode));
            }

            nextItemIndex = null;

            var targetNodeIndex = this.IndexOf(targetNode);
            if (targetNodeIndex == -1)
            {
                return null;
            }

            ITreeModel nextItemValue = null;

            // The pre-increment skips the target itself, and the scan stops at the first item
            // passing both filters or after the last index.
            while (nextItemValue == null && ++targetNodeIndex < this.Count)
            {
                var nextItem = this[targetNodeIndex];

                var isNotFilteredOut = this.View.Filter?.Invoke(nextItem) ?? true;
                if (!isNotFilteredOut)
                {
                    continue;
                }

                var neededItem = additionalFilter?.Invoke(nextItem) ?? true;
                if (neededItem)
                {                    
                    nextItemIndex = targetNodeIndex;
                    return nextItem;
                }
            }

            return null;
        }

        public bool CanMoveChildUp(T childToMove, Predicate<T> additionalFilter)
        {
            if (childToMove == null)
            {
                throw new ArgumentNullException(nameof(childToMove));
            }

            var previousItem = this.GetPreviousFilteredItem(childToMove, out int? previousItemIndex, additionalFilter);
            if (previousItem == null || previousItemIndex.HasValue == false)
            {
                return false;
            }

            var currentIndex = this.IndexOf(childToMove);
            if (currentIndex == -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Places the child directly after referenceItem, or first when referenceItem is null.
        /// </summary>
        public void MoveChildAfter(T childToMove, T referenceItem, Predicate<T> additionalFilter)
        {
            if (childToMove == null)
            {
                throw new ArgumentNullException(nameof(childToMove));
            }

            var currentIndex = this.IndexOf(childToMove);

            if (currentIndex == -1)
            {
                throw new ArgumentOutOfRangeException();
            }

            int moveIndex;
            if (referenceItem != null)
            {
                moveIndex = this.IndexOf(referenceItem);
                // Example with A, B, C, D: moving D after A raises moveIndex from 0 to 1, giving
                // A, D, B, C. Moving A after C keeps index 2, giving B, C, A, D, because removing
                // A first shifts C down. A reference item not in the collection yields -1, which
                // becomes 0.
                if (moveIndex < currentIndex)
                {
                    moveIndex++;
                }
            }
            else
            {
                //first item in collection
                moveIndex = 0;
            }

            this.Move(currentIndex, moveIndex);
        }

        public void MoveChildUp(T childToMove, Predicate<T> additionalFilter)
        {
            if (childToMove == null)
            {
                throw new ArgumentNullException(nameof(childToMove));
            }

            var previousItem = this.GetPreviousFilteredItem(childToMove, out int? previousItemIndex, additionalFilter);
            if (previousItem == null || previousItemIndex.HasValue == false)
            {
                throw new ArgumentOutOfRangeException();
            }

            var currentIndex = this.IndexOf(childToMove);
            if (currentIndex == -1)
            {
                throw new ArgumentOutOfRangeException();
            }

            // Taking the previous visible item's index puts the child just before that item, past
            // any hidden items between them.
            this.Move(currentIndex, previousItemIndex.Value);
        }

        public T GetPreviousFilteredItem(T targetNode, out int? previousItemIndex, Predicate<T> additionalFilter)
        {
            if (targetNode == null)
            {
                throw new ArgumentNullException(nameof(targetNode));
            }

            previousItemIndex = null;

            var targetNodeIndex = this.IndexOf(targetNode);
            ITreeModel previousItemValue = null;
            // An absent target gives IndexOf -1, the first decrement makes it -2, and the loop
            // never runs, so null is returned.
            while (previousItemValue == null && --targetNodeIndex >= 0)
            {
                var previousItem = this[targetNodeIndex];

                var isNotFilteredOut = this.View.Filter?.Invoke(previousItem) ?? true;
                if (!isNotFilteredOut)
                {
                    continue;
                }

                var neededItem = additionalFilter?.Invoke(previousItem) ?? true;
                if (neededItem)
                {
                    previousItemIndex = targetNodeIndex;
                    return previousItem;
                }
            }

            return null;
        }
    }
}
