/*
 * Declares a control-set list tied to an item-set list, a settable binder and a parent control
 * set. It holds a prototype control set and creates sets before a given one. It finds sets by
 * position or item set and instantiates under a new parent.
 */
using global::System.Collections;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
    public interface IControlSetList : Brironix.UISigma.IObject, global::System.IDisposable, global::System.Collections.ICollection
    {
        IBinder Binder { get; set; }

        IItemSetList ItemSetList { get; }
        IControlSet Parent { get; }

        IControlSet this[int position] { get; }
        IControlSet this[IItemSet itemSet] { get; }

        IControlSet ProtoControlSet { get; }
        IControlSet CreateControlSet(IControlSet before, IItemSet itemSet);

        void Remove(IControlSet val);
        /// <summary>
        /// Removing by position returns an IControlSet, while removing by value returns nothing.
        /// </summary>
        IControlSet Remove(int position);
        int IndexOf(IControlSet val);

        void Update(bool updateItems);

        ILayout Layout { get; }

        string Dump();

        IControlSetList Instantiate(IControlSet parent);
    }
}
