using System.Collections.Generic;

namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// 系统优化项目的种类，如启动项，系统服务等
    /// </summary>
    /// <typeparam name="TItem">种类所包含的优化项目的类型</typeparam>
    public interface ISystemOptimizeCategory<out TItem> where TItem: ISystemOptimizeItem
    {
        /// <summary>
        /// 优化项目种类的名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 获取优化项目集合
        /// </summary>
        IReadOnlyList<TItem> Items { get; }
    }
}
