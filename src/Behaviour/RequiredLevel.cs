namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// Whether a field needs a value: a RequiredModifiable field is invalid while it is empty.
	/// </summary>
	public enum RequiredLevel
	{
		Optional = 0,
		RequiredModifiable = 1
	}
}
