using System.Collections;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// The root record of a model. Its name starts every bound key, and it keeps the fields that
	/// hold errors.
	/// </summary>
	public class ModelBase : ItemSet, IModel
	{
		#region variable declarations
		private ArrayList _errorItems = new ArrayList();
		private bool _viewMode = false;
		/// <summary>
		/// How many LockChangingState calls are not yet undone by UnlockChangingState.
		/// </summary>
		private int _changingStateLocks = 0;
		#endregion

		public ModelBase(string name) : base(name)
		{
		}

		#region IModel members
		public IList ErrorItems
		{
			get
			{
				return _errorItems;
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// The same live collection as ErrorItems.
		/// </summary>
		public ICollection GetErrorItems()
		{
			return _errorItems;
		}

		/// <summary>
		/// A field that is not in the error items is ignored.
		/// </summary>
		public void RemoveErrorItem(Item item)
		{
			_errorItems.Remove(item);
		}

		public bool ViewMode
		{
			get { return _viewMode; }
			set { _viewMode = value; }
		}

		public void LockChangingState()
		{
			_changingStateLocks++;
		}

		public void UnlockChangingState()
		{
			_changingStateLocks--;
		}
		#endregion
	}
}
