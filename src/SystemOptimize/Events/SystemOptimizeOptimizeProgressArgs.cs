/*
 * Event payload for optimize progress. It holds a reference to the progress object itself, so a
 * handler reads its values as they are when read, not a frozen copy.
 */
using System;

namespace Ixtelin.SystemOptimize.Events
{
    public class SystemOptimizeOptimizeProgressArgs<TCategory,TItem> : EventArgs
        where TCategory : ISystemOptimizeCategory<TItem>
        where TItem : ISystemOptimizeItem
    {
        public SystemOptimizeOptimizeProgressArgs(ISystemOptimizeOptimizeProgress<TCategory, TItem> progressInfo)
        {
            this.ProgressInfo = progressInfo;
        }

        public ISystemOptimizeOptimizeProgress<TCategory, TItem> ProgressInfo { get; private set; }
    }
}
