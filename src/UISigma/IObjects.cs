namespace Brironix.UISigma
{
	/// <summary>
	/// Objects looked up by name; Insert places a value before the given one, or at the end when
	/// before is null.
	/// </summary>
	public interface IObjects : global::System.Collections.ICollection
	{
		IObject this[string name] { get; }
		void Insert(IObject val, IObject before);
	}
}
