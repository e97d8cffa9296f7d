/*
 * Declares a named control with a string value and with display and input settings such as
 * visibility, read-only, required level and maximum length. It also carries an item binding and a
 * Dirty flag with Commit and Rollback.
 */
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
    public interface IControl : global::System.IDisposable
    {
        string Name { get; }
        string Value { get; set; }

        string ItemType { get; set; }
        string ItemID { get; set; }
        string ToolTip { get; set; }

        bool Visible { get; set; }
        bool Enabled { get; set; }
        bool ReadOnly { get; set; }
        RequiredLevel RequiredLevel { get; set; }
        global::Brironix.UISigma.Behaviour.ValueCase ValueCase { get; set; }
        object Tag { get; set; }
        int MaxLength { get; set; }

        ItemBinding Binding { get; set; }
        bool Dirty { get; }

        void Rollback();
        void Commit();
    }

    /// <summary>
    /// Signature of the ValueChanged event that IControlList declares.
    /// </summary>
    public delegate void ValueChangedEventHandler(object sender, ValueChangedEventArgs e);
}
