namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// 系统优化器扫描过程的进度
    /// </summary>
    /// <typeparam name="TCategory">优化种类的类型</typeparam>
    /// <typeparam name="TItem">优化种类下所包含选项的类型</typeparam>
    public interface ISystemOptimizeScanProgress<out TCategory, out TItem> 
        where TCategory : ISystemOptimizeCategory<TItem> 
        where TItem : ISystemOptimizeItem
    {
        /// <summary>
        /// 获取扫描的进度值度，从0到100
        /// </summary>
        double Percentage { get; }

        /// <summary>
        /// 获取已扫描的条目总量
        /// </summary>
        int ScannedTotalCount { get; }

        /// <summary>
        /// 获取已扫描的条目中需要优化的数量
        /// </summary>
        int ScannedNeedOptimizeCount { get; }

        /// <summary>
        /// 获取当前扫描的项目
        /// </summary>
        TItem CurrentScannedItem { get; }

        /// <summary>
        /// 获取当前的扫描种类
        /// </summary>
        TCategory CurrentScanningCategory { get; }

        /// <summary>
        /// 获取当前种类的扫描进度，从0到100
        /// </summary>
        double CategoryPercentage { get; }
    }
}
