namespace Brironix.UISigma
{
	/// <summary>
	/// The property bag of a control; it keeps the control that owns it.
	/// </summary>
	public class Properties : IProperties
	{
		private object _owner;

		public Properties(object owner)
		{
			_owner = owner;
		}
	}
}
