using System;

namespace Brironix.UISigma
{
	/// <summary>
	/// Base of the library's named objects. A derived class re-implements Name and PathName; the
	/// transactions are null, and Dispose has nothing to free.
	/// </summary>
	public abstract class Object : IObject, IDisposable
	{
		#region IObject members
		string IObject.Name
		{
			get
			{
				return string.Empty;
			}
		}

		string IObject.PathName
		{
			get
			{
				return string.Empty;
			}
		}

		ITransaction IObject.StateTransaction
		{
			get
			{
				return null;
			}
		}

		ITransaction IObject.ActionTransaction
		{
			get
			{
				return null;
			}
		}
		#endregion

		void IDisposable.Dispose()
		{
		}
	}
}
