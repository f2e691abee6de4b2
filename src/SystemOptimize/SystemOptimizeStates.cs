using Ixtelin.SystemOptimize.Events;

namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// 系统优化器状态
    /// </summary>
    public enum SystemOptimizeStates
    {
        /// <summary>
        /// 系统优化器已被创建
        /// </summary>
        Created = 0,

        /// <summary>
        /// 系统优化器正在初始化
        /// </summary>
        Initializing,

        /// <summary>
        /// 系统优化器初始化失败
        /// </summary>
        InitializeFailed,

        /// <summary>
        /// 系统优化器还未执行扫描操作
        /// </summary>
        NotScan,

        /// <summary>
        /// 系统优化器正在扫描系统优化项
        /// </summary>
        Scanning,

        /// <summary>
        /// 扫描失败
        /// </summary>
        StartScannFailed,

        /// <summary>
        /// 系统扫描完成
        /// </summary>
        Scanned,

        /// <summary>
        /// 系统扫描完成，所有项目都已优化
        /// </summary>
        AllOptimized,

        /// <summary>
        /// 系统优化器正在执行优化操作
        /// </summary>
        Optimizing,

        /// <summary>
        /// 开始优化失败
        /// </summary>
        StartOptimizeFailed,

        /// <summary>
        /// 系统优化已完成
        /// </summary>
        Optimized,

        /// <summary>
        /// 系统优化器正在执行优化回滚操作
        /// </summary>
        Restoring,

        /// <summary>
        /// 系统优化器执行回滚操作失败
        /// </summary>
        RestoreFailed,

        /// <summary>
        /// 系统优化器已回滚到优化之前
        /// </summary>
        Restored,

        /// <summary>
        /// 系统优化器已释放
        /// </summary>
        Released
    }
}
