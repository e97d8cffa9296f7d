/*
 * Declares a binder list that reaches its layout, binders and models, finds binders by name,
 * creates bindings and updates.
 */
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
    public interface IBinderList
    {
        ILayout Layout { get; }

        IBinders Binders { get; }
        IModels Models { get; }

        IBinder FindBinder(string name);

        IBinding CreateBinding(IBinder binder, string bindingName, string itemName, IMyControl control);

        void Update(bool updateItems);
    }
}
