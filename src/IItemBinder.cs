/*
 * Declares a positioned item binder under a BinderContainer that adds binders and bindings by key
 * and processes item-set-list actions.
 */
namespace Brironix.UISigma.Layout
{
    public interface IItemBinder : IBindItem
    {
        int Position { get; set; }
        BinderContainer Parent { get; }

        void AddBinder(string strKey, string strBoundKey);
        ItemBinding AddBinding(string strKey, object objControl, string strBoundKey);

        int ProcessItemSetList(ItemSetListAction action);
    }
}
