namespace Brironix.UISigma.Layout
{
	/// <summary>
	/// The place of a control on its form.
	/// </summary>
	public interface IPosition
	{
	}
}
