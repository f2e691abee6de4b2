namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// 系统优化项目
    /// </summary>
    public interface ISystemOptimizeItem
    {
        /// <summary>
        /// 优化项目的ID
        /// </summary>
        int Id { get; }

        /// <summary>
        /// 优化项目的名称
        /// </summary>
        string Name { get; }

        /// <summary>
        /// 获取优化项目下需要优化的子项目的数量
        /// </summary>
        int NeedOptimizeSubItemCount { get; }

        /// <summary>
        /// 指示当前优化项目是否被选中
        /// </summary>
        bool IsSelected { get; }
    }
}
