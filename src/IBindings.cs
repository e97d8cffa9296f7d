/*
 * Declares a name-indexed binding collection with insert, remove, clear, and creation from a
 * binding name and item name.
 */
using global::System.Collections;

namespace Brironix.UISigma.Layout
{
    public interface IBindings : global::System.Collections.ICollection
    {
        IBinding this[string name] { get; }
        void Insert(IBinding val);
        void Remove(IBinding val);
        IBinding Create(string name, string itemName);
        void Clear();
    }
}
