/*
 * Declares a named binding under a parent binder, with its controls, one item and a settable
 * validity flag.
 */
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
    public interface IBinding
    {
        string Name { get; }
        bool Valid { get; set; }

        IBinder Parent { get; }
        IBinderList BinderList { get; }
        IControls Controls { get; }
        IItem Item { get; }

        void Update(IMyControl control);
    }
}
