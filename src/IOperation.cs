/*
 * Declares an enumerable operation executed with any number of arguments, whose Insert and Remove
 * take other operations.
 */
using global::System.Collections;

namespace Brironix.UISigma.Layout
{
    public interface IOperation : global::System.Collections.IEnumerable
    {
        object Execute(params object[] parms);
        void Insert(IOperation op);
        void Remove(IOperation op);
    }
}
