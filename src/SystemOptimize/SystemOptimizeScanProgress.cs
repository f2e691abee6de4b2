/*
 * Mutable scan progress that the manager resets and updates under its lock and passes by reference
 * in events. Percentage values are fractions from 0 to 1, rounded to three places.
 */
namespace Ixtelin.SystemOptimize
{
    public class SystemOptimizeScanProgress<TCategory, TItem> : ISystemOptimizeScanProgress<TCategory, TItem>
        where TCategory : ISystemOptimizeCategory<TItem>
        where TItem : ISystemOptimizeItem
    {
        public double Percentage { get; set; }
        public int ScannedTotalCount { get; set; }
        public int ScannedNeedOptimizeCount { get; set; }
        public TItem CurrentScannedItem { get; set; }
        public TCategory CurrentScanningCategory { get; set; }
        public double CategoryPercentage { get; set; }
    }
}
