namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// 用户选择项的用户配置，我们会使用该配置来修饰我们提供的默认选项配置
    /// </summary>
    public interface ISystemOptimizeItemSelectionConfig
    {
        /// <summary>
        /// 获取选项是否被选中
        /// </summary>
        /// <param name="id">选项ID</param>
        bool GetIsSelected(int id);

        /// <summary>
        /// 设置是否选中
        /// </summary>
        /// <param name="id">选项ID</param>
        /// <param name="isSelected">是否选中</param>
        void SetIsSelected(int id, bool isSelected);
    }
}
