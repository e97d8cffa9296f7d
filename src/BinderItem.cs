/*
 * Provides null-object implementations of the bind-item contract. DefaultBindItem gives no-op or
 * -1 defaults for the optional members, NullBindItem turns the abstract members into no-ops, and
 * NullItemBinder adds item-binder members that return null or zero. Each null class exposes one
 * shared instance built in its static constructor, so callers can compare against GetInstance()
 * instead of testing for null, as ItemBinderList.GetBinder does.
 */
using System.Collections;

namespace Brironix.UISigma.Layout
{
	public abstract class DefaultBindItem : IBindItem
	{
		public abstract void Bind(SortedList objPosition);
		public abstract void InitializeValues(SortedList objPosition);
		public abstract void Initialize(SortedList objPosition);
		public abstract int Validate(SortedList objPosition, IOperation op);
		public abstract void ClearAllBindings();

		public virtual int Validate(string strKey, SortedList objPosition)
		{
			return this.Validate(strKey, objPosition, null);
		}

		/// <summary>
		/// Returns -1 by default; callers such as ItemBinderList.Validate treat only results of
		/// zero or more as a hit, so -1 means nothing was validated.
		/// </summary>
		public virtual int Validate(string strKey, SortedList objPosition, IOperation op)
		{
			return -1;
		}

		public virtual int Validate(SortedList objPosition)
		{
			return this.Validate(objPosition, null);
		}


		public virtual void FindChanged(SortedList objChanged, SortedList objPosition) {}
		public virtual ILayoutContainer GetLayoutContainer()
		{
			return null;
		}

		public virtual void Refresh()
		{
		}
	}

	public class NullBindItem : DefaultBindItem
	{
		static NullBindItem m_objInstance;

		public static NullBindItem GetInstance()
		{
			return m_objInstance;
		}

		static NullBindItem()
		{
			m_objInstance = new NullBindItem();
		}

		/// <summary>
		/// Protected so the singleton is the only direct instance, while NullItemBinder can still
		/// derive from this class.
		/// </summary>
		protected NullBindItem()
		{
		}

		public override void Bind(SortedList objPosition)
		{
		}

		public override void InitializeValues(SortedList objPosition)
		{
		}

		public override void Initialize(SortedList objPosition)
		{
		}

		public override int Validate(SortedList objPosition, IOperation op)
		{
			return -1;
		}

		public override void ClearAllBindings()
		{
		}
	}

	public class NullItemBinder : NullBindItem, IItemBinder
	{
		static NullItemBinder m_objInstance;

		public static NullItemBinder GetInstance()
		{
			return m_objInstance;
		}

		static NullItemBinder()
		{
			m_objInstance = new NullItemBinder();
		}

		public BinderContainer Parent
		{
			get
			{
				return null;
			}
		}

		public int Position
		{
			get
			{
				return 0;
			}

			set
			{
			}
		}

		public void AddBinder(string strKey, string strBoundKey)
		{
		}

		public ItemBinding AddBinding(string strKey, object objControl, string strBoundKey)
		{
			return null;
		}

		public int ProcessItemSetList(ItemSetListAction action)
		{
			return 0;
		}
	}
}
