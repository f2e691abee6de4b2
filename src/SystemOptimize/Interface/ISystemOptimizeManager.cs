using Ixtelin.SystemOptimize.Events;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// 系统优化器接口
    /// </summary>
    /// <typeparam name="TCategory">优化种类类型</typeparam>
    /// <typeparam name="TItem">优化项目的类型</typeparam>
    public interface ISystemOptimizeManager<TCategory, TItem>: IDisposable where TCategory : ISystemOptimizeCategory<TItem>  where TItem : ISystemOptimizeItem
    {
        /// <summary>
        /// 获取系统优化器当前的状态
        /// </summary>
        SystemOptimizeStates State { get; }

        /// <summary>
        /// 获取扫描优化项目的进度
        /// </summary>
        ISystemOptimizeScanProgress<TCategory, TItem> ScanProgress { get; }

        /// <summary>
        /// 获取优化进度
        /// </summary>
        ISystemOptimizeOptimizeProgress<TCategory, TItem> OptimizeProgress { get; }

        /// <summary>
        /// 获取或设置优化项目的扩展处理器
        /// </summary>
        ISystemOptimizeItemExtensionHandler<TCategory, TItem> ItemExtensionHandler { get; set; }

        #region 事件
        /// <summary>
        /// 系统优化器状态改变事件，用于通过异步初始化函数获取到优化过程中错误
        /// </summary>
        event EventHandler<SystemOptimizeStateArgs> StateChangedEvent;

        /// <summary>
        /// 进度改变时的事件
        /// </summary>
        event EventHandler<SystemOptimizeScanProgressArgs<TCategory, TItem>> ScanProgressEvent;

        /// <summary>
        /// 优化进度改变时的事件
        /// </summary>
        event EventHandler<SystemOptimizeOptimizeProgressArgs<TCategory, TItem>> OptimizeProgressEvent;

        /// <summary>
        /// 当选项改变时的事件
        /// </summary>
        event EventHandler<SystemOptimizeItemsSelectedArgs<TItem>> SelectedChangedEvent;

        /// <summary>
        /// 回滚最近一次优化操作时的事件
        /// </summary>
        event EventHandler RestoreToBeforeEvent;

        /// <summary>
        /// 恢复系统默认时的事件
        /// </summary>
        event EventHandler RestoreToWindowDefaultEvent;
        #endregion

        #region 方法

        /// <summary>
        /// 异步初始化
        /// </summary>
        Task InitializeAsync();
        /// <summary>
        /// 异步扫描
        /// </summary>
        Task ScanAsync();
        /// <summary>
        /// 停止扫描
        /// </summary>
        void StopScan();

        /// <summary>
        /// 异步优化
        /// </summary>
        Task<int> OptimizeAsync();

        /// <summary>
        /// 停止优化
        /// </summary>
        void StopOptimize();

        /// <summary>
        /// 回滚最近一次优化操作
        /// </summary>
        Task RestoreToBeforeAsync();

        /// <summary>
        /// 恢复系统默认
        /// </summary>
        Task RestoreToWindowsDefaultAsync();

        /// <summary>
        /// 获取优化后的结果
        /// </summary>
        List<TCategory> GetItems();

        /// <summary>
        /// 设置是否选中
        /// </summary>
        /// <param name="ids">选项的ID集合</param>
        /// <param name="isSelected">是否被选中</param>
        void SelectItems(IEnumerable<int> ids, bool isSelected);
        #endregion
    }
}
