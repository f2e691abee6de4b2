/*
 * Carries the result of a selection change: the items that became selected and the items that
 * became unselected.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Ixtelin.SystemOptimize.Events
{
    public class SystemOptimizeItemsSelectedArgs<TItem> : EventArgs where TItem : ISystemOptimizeItem
    {
        public SystemOptimizeItemsSelectedArgs(IEnumerable<TItem> selectedItems, IEnumerable<TItem> unselectedItems)
        {
            // Each input is copied into a new list, so a null argument becomes an empty list and
            // later changes to the caller's sequence do not show in the event.
            List<TItem> tempSelected = new List<TItem>();
            if (selectedItems != null)
                tempSelected.AddRange(selectedItems);

            List<TItem> tempUnselected = new List<TItem>();
            if (unselectedItems != null)
                tempUnselected.AddRange(unselectedItems);

            this.SelectedItems = tempSelected;
            this.UnselectedItems = tempUnselected;
        }

        public IReadOnlyList<TItem> SelectedItems { get; private set; }

        public IReadOnlyList<TItem> UnselectedItems { get; private set; }
    }
}
