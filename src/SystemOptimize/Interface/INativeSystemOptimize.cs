using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// 本地优化库接口
    /// </summary>
    /// <typeparam name="TCategory">优化类型</typeparam>
    /// <typeparam name="TItem">优化项目的类型</typeparam>
    public interface INativeSystemOptimize<TCategory, TItem>
           where TCategory : SystemOptimizeCategory<TItem>
           where TItem : SystemOptimizeItem
    {
        /// <summary>
        /// 异步初始化
        /// </summary>
        /// <param name="dataBaseFile">数据库文件位置</param>
        /// <param name="logFile">日志文件位置</param>
        Task InitAsync(string dataBaseFile, string logFile);

        /// <summary>
        /// 释放资源
        /// </summary>
        void Release();

        /// <summary>
        /// 异步扫描所有的优化项目
        /// </summary>
        Task<List<TCategory>> ScanAsync();

        /// <summary>
        /// 对优化项目进行优化
        /// </summary>
        Task<List<TItem>> OptimizeAsync(IEnumerable<TItem> items);

        /// <summary>
        /// 回滚最近一次优化操作
        /// </summary>
        Task RestoreToBeforeAsync();

        /// <summary>
        /// 恢复系统默认
        /// </summary>
        Task RestoreToWindowsDefaultAsync();
    }
}
