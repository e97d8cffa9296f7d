namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// The letter case a control gives the value it takes.
	/// </summary>
	public enum ValueCase
	{
		None = 0
	}
}
