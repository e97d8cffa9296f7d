/*
 * Declares a control that belongs to a layout and control set and holds an object value, binding,
 * item and position. It declares a validation event, updates, dumps and instantiates a copy for
 * another control set.
 */
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
    public interface IMyControl : IObject, global::System.IDisposable
    {
        Brironix.UISigma.IProperties Properties { get; }
        ControlState State { get; }
        object Value { get; set; }
        bool AutoUpdate { get; }

        ILayout Layout { get; }
        IControlSet ControlSet { get; set; }
        IBinding Binding { get; set; }
        IItem Item { get; set; }

        event ControlValidateEventHandler ValidateEvent;
        void Update(bool updateItem);

        IPosition Position { get; }

        string Dump();

        IMyControl Instantiate(IControlSet parent);
    }
}
