/*
 * Plain item record holding an id, a name, a count of sub-items still needing optimization, and a
 * selection flag.
 */
namespace Ixtelin.SystemOptimize
{
    public class SystemOptimizeItem:ISystemOptimizeItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int NeedOptimizeSubItemCount { get; set; }
        public bool IsSelected { get; set; }
    }
}
