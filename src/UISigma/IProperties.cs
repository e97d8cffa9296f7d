namespace Brironix.UISigma
{
	/// <summary>
	/// The property bag of a control.
	/// </summary>
	public interface IProperties
	{
	}
}
