/*
 * Mutable optimize progress that the manager resets and updates under its lock and passes by
 * reference in events. Percentage values are fractions from 0 to 1, rounded to three places.
 */
namespace Ixtelin.SystemOptimize
{
    public class SystemOptimizeOptimizeProgress<TCategory, TItem> : ISystemOptimizeOptimizeProgress<TCategory, TItem>
        where TCategory : ISystemOptimizeCategory<TItem>
        where TItem : ISystemOptimizeItem
    {
        public double Percentage { get; set; }
        public int NeedOptimizeCount { get; set; }
        public int OptimizedCount { get; set; }
        public TItem CurrentOptimizedItem { get; set; }
        public TCategory CurrentOptimizingCategory { get; set; }
        public double CategoryPercentage { get; set; }
    }

}
