/*
 * Declares a name-indexed collection of controls with contains, insert, remove and clear, plus
 * events for insertion and removal.
 */
using global::System.Collections;

namespace Brironix.UISigma.Layout
{
    public interface IControls : global::System.Collections.ICollection
    {
        IMyControl this[string name] { get; }

        bool Contains(IMyControl val);
        void Insert(IMyControl val);
        void Remove(IMyControl val);

        void Clear();

        event ControlEventHandler ControlInserted;
        event ControlEventHandler ControlRemoved;
    }
}
