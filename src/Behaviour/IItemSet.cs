namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// A record: its fields and record lists, looked up by name.
	/// </summary>
	public interface IItemSet : IObject, IObjects
	{
	}
}
