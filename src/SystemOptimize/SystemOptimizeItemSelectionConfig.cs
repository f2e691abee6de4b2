namespace Ixtelin.SystemOptimize
{
    /// <summary>
    /// Item selection configurations.
    /// </summary>
    public interface ISystemOptimizeItemSelectionConfig
    {
        bool GetIsSelected(int id);

        void SetIsSelected(int id, bool value);
    }
}
