namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// 系统优化器优化过程的优化进度
    /// </summary>
    /// <typeparam name="TCategory">优化种类的类型</typeparam>
    /// <typeparam name="TItem">优化种类下所包含选项的类型</typeparam>
    public interface ISystemOptimizeOptimizeProgress<out TCategory, out TItem> 
        where TCategory : ISystemOptimizeCategory<TItem> 
        where TItem : ISystemOptimizeItem
    {
        /// <summary>
        /// 获取扫描的进度值度，从0到100
        /// </summary>
        double Percentage { get; }

        /// <summary>
        /// 获取需要优化的条目数量
        /// </summary>
        int NeedOptimizeCount { get; }

        /// <summary>
        /// 获取已优化的条目数量
        /// </summary>
        int OptimizedCount { get; }

        /// <summary>
        /// 获取当前优化的项目
        /// </summary>
        TItem CurrentOptimizedItem { get; }

        /// <summary>
        /// 获取当前的优化种类
        /// </summary>
        TCategory CurrentOptimizingCategory { get; }

        /// <summary>
        /// 获取当前种类的优化进度，从0到100
        /// </summary>
        double CategoryPercentage { get; }
    }
}
