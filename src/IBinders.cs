/*
 * Declares a name-indexed binder collection whose Create overloads build a binder from item-set
 * and control-set lists, given either as objects or by name.
 */
using global::System.Collections;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
    public interface IBinders : global::System.Collections.ICollection
    {
        IBinder this[string name] { get; }
        IBinder Create(string name, IItemSetList itemSetList, IControlSetList controlSetList);
        IBinder Create(string name, string itemSetListName, string controlSetListName);
    }
}
