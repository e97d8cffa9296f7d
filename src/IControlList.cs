/*
 * Extends IControl with a data id, a position, an int indexer over Count entries, Insert, Remove
 * and Accept. It adds change events for visibility, enabled, read-only, required level, value
 * case, maximum length, item type and tool tip.
 */
using global::System;

namespace Brironix.UISigma.Layout
{
    public interface IControlList : IControl, global::System.IDisposable
    {
        string DataID { get; set; }
        int Position { get; set; }

        event global::System.EventHandler VisibleChanged;
        event global::System.EventHandler EnabledChanged;
        event global::System.EventHandler ReadOnlyChanged;
        event global::System.EventHandler RequiredLevelChanged;
        event global::System.EventHandler ValueCaseChanged;
        event global::System.EventHandler MaxLengthChanged;
        event global::System.EventHandler ItemTypeChanged;
        event global::System.EventHandler ToolTipChanged;
        /// <summary>
        /// Unlike the plain EventHandler events above, this one uses the ValueChangedEventHandler
        /// delegate.
        /// </summary>
        event ValueChangedEventHandler ValueChanged;

        int Count { get; }
        object this[int index] { get; }

        void Insert();
        object Remove(int index);
        void Accept();
    }
}
