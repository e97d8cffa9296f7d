using System;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// Tells a field's validation whether the value comes from the user.
	/// </summary>
	public class ItemValidateEventArgs : EventArgs
	{
		private bool _isUserChange;

		public ItemValidateEventArgs(bool isUserChange)
		{
			_isUserChange = isUserChange;
		}

		public bool IsUserChange
		{
			get
			{
				return _isUserChange;
			}
		}
	}
}
