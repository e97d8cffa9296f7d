namespace Brironix.UISigma
{
	/// <summary>
	/// A named object of a form or a model; PathName places it in its tree, and the transactions
	/// are null where the object keeps none.
	/// </summary>
	public interface IObject
	{
		string Name { get; }
		string PathName { get; }

		ITransaction StateTransaction { get; }
		ITransaction ActionTransaction { get; }
	}
}
