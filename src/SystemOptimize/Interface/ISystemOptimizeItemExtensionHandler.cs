namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// 优化项目扩展处理器
    /// </summary>
    /// <typeparam name="TCategory">优化种类的类型</typeparam>
    /// <typeparam name="TItem">优化项目的类型</typeparam>
    public interface ISystemOptimizeItemExtensionHandler<TCategory, TItem> where TCategory : ISystemOptimizeCategory<TItem> where TItem : ISystemOptimizeItem
    {
        /// <summary>
        /// 当一个优化项目被扫描到后，会调用这个方法
        /// </summary>
        /// <param name="category">优化种类</param>
        /// <param name="item">优化项目</param>
        void Scanned(TCategory category, TItem item);
    }
}
