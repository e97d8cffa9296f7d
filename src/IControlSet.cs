/*
 * Declares an indexed control set that belongs to a parent control-set list and one item set. It
 * can dump, update and instantiate a copy for another parent and item set.
 */
using global::System.Collections;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
    public interface IControlSet : Brironix.UISigma.IObject, global::System.IDisposable, global::Brironix.UISigma.IObjects, global::System.Collections.ICollection
    {
        int Index { get; }

        IItemSet ItemSet { get; }
        IControlSetList Parent { get; }

        string Dump();
        void Update(bool updateItems);

        IControlSet Instantiate(IControlSetList parent, IItemSet itemSet);
    }
}
