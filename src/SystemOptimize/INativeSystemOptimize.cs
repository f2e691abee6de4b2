using System.Collections.Generic;
using System.Threading.Tasks;

namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// [For Internal Use] The interface of native system optimize module.
    /// </summary>
    public interface INativeSystemOptimize<TCategory, TItem>
        where TCategory : SystemOptimizeCategory<TItem>, new()
        where TItem : SystemOptimizeItem, new()
    {
        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="dataBaseFile">Database file</param>
        /// <param name="logDir">Log directory.</param>
        Task InitAsync(string dataBaseFile, string logDir);

        /// <summary>
        /// Release;
        /// </summary>
        void Release();

        /// <summary>
        /// Scan:
        /// </summary>
        Task<List<TCategory>> ScanAsync();

        /// <summary>
        /// Optimize.
        /// </summary>
        /// <param name="items">
        /// 包含ID的列表
        /// </param>
        Task<List<TItem>> OptimizeAsync(IEnumerable<TItem> items);

        /// <summary>
        /// RestoreToBefore:
        /// 一键还原
        /// </summary>

        Task RestoreToBeforeAsync();

        /// <summary>
        /// RestoreToWindowsDefault:
        /// Windows默认设
        /// </summary>
        Task RestoreToWindowsDefaultAsync();
    }
}
