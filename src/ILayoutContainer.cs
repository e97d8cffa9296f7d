using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
	/// <summary>
	/// The form or page that hosts the bound controls and shows their errors; the host implements
	/// it, not the library.
	/// </summary>
	public interface ILayoutContainer
	{
		/// <summary>
		/// Shows errors that belong to the form as a whole.
		/// </summary>
		void SetError(string errors);

		/// <summary>
		/// Shows the error of one control with its severity.
		/// </summary>
		void SetError(object control, string description, SevLevel severity);
	}
}
