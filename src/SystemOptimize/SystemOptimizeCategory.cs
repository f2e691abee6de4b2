/*
 * A named group of items. The interface's read-only Items view returns the same list object as the
 * public Items, so changes show through both.
 */
using System.Collections.Generic;

namespace Ixtelin.SystemOptimize
{
    public class SystemOptimizeCategory<TItem>:ISystemOptimizeCategory<TItem> where TItem:SystemOptimizeItem
    {
        public string Name { get; set; }

        IReadOnlyList<TItem> ISystemOptimizeCategory<TItem>.Items
        {
            get { return this.Items; }
        }

        public List<TItem> Items { get; private set; } = new List<TItem>();
    }
}
