/*
 * Declares a name-indexed collection of control-set lists, with Find and insertion before another
 * list.
 */
using global::System.Collections;

namespace Brironix.UISigma.Layout
{
    public interface IControlSetLists : global::System.Collections.ICollection
    {
        IControlSetList this[string name] { get; }
        IControlSetList Find(string name);
        void Insert(IControlSetList val, IControlSetList before);
    }
}
