namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// An error found in a field; ToString gives its text.
	/// </summary>
	public interface IError
	{
	}
}
