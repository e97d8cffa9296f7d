using System.Collections;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// The root record of a tree of records; it keeps the fields that hold errors.
	/// </summary>
	public interface IModel : IItemSet
	{
		/// <summary>
		/// The fields whose ErrSumSev is not empty; the list follows them as they change.
		/// </summary>
		IList ErrorItems { get; }
	}
}
