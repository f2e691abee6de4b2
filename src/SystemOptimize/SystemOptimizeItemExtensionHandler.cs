namespace Ixtelin.SystemOptimize
{
    public interface ISystemOptimizeItemExtensionHandler<TCategory,TItem>
        where TCategory: ISystemOptimizeCategory<TItem>
        where TItem: ISystemOptimizeItem
    {
        void Scanned(TCategory category, TItem item);
    }
}
