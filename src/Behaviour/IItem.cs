namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// A field of a record: a named value with its attributes.
	/// </summary>
	public interface IItem : IObject, IMyItem
	{
		string Value { get; set; }

		/// <summary>
		/// Reads or writes one of the field's public properties by name, e.g. "Enabled".
		/// </summary>
		object this[string propertyName] { get; set; }
	}
}
