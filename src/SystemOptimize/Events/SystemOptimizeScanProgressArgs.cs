/*
 * Event payload for scan progress. It holds a reference to the shared progress object, so its
 * values can change after the event is raised.
 */
using System;

namespace Ixtelin.SystemOptimize.Events
{
    public class SystemOptimizeScanProgressArgs<TCategory, TItem> : EventArgs
        where TCategory : ISystemOptimizeCategory<TItem>
        where TItem : ISystemOptimizeItem
    {
        public SystemOptimizeScanProgressArgs(ISystemOptimizeScanProgress<TCategory, TItem> progressInfo)
        {
            this.ProgressInfo = progressInfo;
        }

        public ISystemOptimizeScanProgress<TCategory, TItem> ProgressInfo { get; private set; }
    }
}
