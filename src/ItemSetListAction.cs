/*
 * Actions taken by IItemBinder.ProcessItemSetList, with explicit values zero through four.
 */
namespace Brironix.UISigma.Layout
{
    public enum ItemSetListAction
    {
        Count = 0,
        Append = 1,
        Insert = 2,
        Remove = 3,
        Select = 4
    }
}
