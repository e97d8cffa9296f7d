/*
 * Declares a layout exposing its binder list, control-set lists and models. It creates control-set
 * lists from an item-set list object, or prototype lists from an item-set list name, and finds
 * prototypes by name.
 */
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
    public interface ILayout
    {
        string Dump();

        IBinderList BinderList { get; }
        IControlSetLists ControlSetLists { get; }
        IModels Models { get; }

        IControlSetList CreateControlSetList(IControlSet parent,
            string name, IItemSetList itemSetList);
        IControlSetList CreateProtoControlSetList(IControlSet parent, string name, string itemSetListName);
        IControlSetList FindProtoControlSetList(string name);
    }
}
