namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// A list of records, addressed by index.
	/// </summary>
	public interface IItemSetList : IObject
	{
		int Count { get; }
		IItemSet this[int index] { get; }

		/// <summary>
		/// The model at the top of the tree that holds the list.
		/// </summary>
		IModel Model { get; }
	}
}
