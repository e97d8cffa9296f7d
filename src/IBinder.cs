/*
 * The contract for a node in the binder tree: links to its parent, root, binder list and layout;
 * its bindings and child binders; the item and control set lists with their current sets; a
 * position; and an Update step.
 */
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
    public interface IBinder : IObject, global::System.IDisposable
    {
        bool Valid { get; set; }

        IBinder Parent { get; }
        IBinder Root { get; }

        IModel Model { get; }
        ILayout Layout { get; }
        IBinderList BinderList { get; }

        IBindings Bindings { get; }
        IBinders Binders { get; }

        IItemSetList ItemSetList { get; }
        IItemSet ItemSet { get; }

        IControlSetList ControlSetList { get; }
        IControlSet ControlSet { get; }

        int Position { get; set; }
        void Update(bool updateItems);

        IItems SpecificItems { get; }
    }
}
