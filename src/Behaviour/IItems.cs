namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// Fields looked up by name; Create makes a field of that name and adds it.
	/// </summary>
	public interface IItems : global::System.Collections.ICollection
	{
		IItem this[string name] { get; }
		IItem Create(string name);
	}
}
