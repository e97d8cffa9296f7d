/*
 * Carries a value change as the old value, the new value and the position where it happened.
 */
using System;

namespace Brironix.UISigma.Layout
{
	using Object = System.Object;
	/// <summary>
	/// Descripción breve de ValueChangedEventArgs.
	/// </summary>
	public class ValueChangedEventArgs
	{
		public Object Position;
		public Object OldValue;
		public Object NewValue;
		/// <summary>
		/// A shared instance whose fields are all null; the fields are public and writable, so a
		/// change to it is seen by every user of Empty.
		/// </summary>
		public static ValueChangedEventArgs Empty
		{
			get
			{
				return empty;
			}
		}
		public ValueChangedEventArgs()
		{
			OldValue = null;
			NewValue = null;
			Position = null;
		}
		public ValueChangedEventArgs(Object oldValue, Object newValue, Object pos)
		{
			OldValue = oldValue;
			NewValue = newValue;
			Position = pos;
		}

		private static ValueChangedEventArgs empty = new ValueChangedEventArgs();
	}
}
