/*
 * Defines computed, read-only items that expose an item binder's position and count as string
 * values, so they can be bound like ordinary model items. The abstract base answers every item
 * property with a fixed default, ignores every setter, and leaves only Value to subclasses. Each
 * subclass keeps the binder passed to its constructor and formats one figure from it, turning
 * zero-based positions into one-based ones.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;


namespace Brironix.UISigma.Layout
{
	public abstract class IBinderItem : Brironix.UISigma.Behaviour.ItemBase, Brironix.UISigma.Behaviour.IItem, Brironix.UISigma.Behaviour.IMyItem, Brironix.UISigma.IObject
  {
		protected ItemBinder m_objBinder = null;

		public IBinderItem() : base(string.Empty) {}

		#region IItem members
		/// <summary>
		/// Property access by name uses reflection on the runtime type, so the name must match a
		/// property of the concrete class; for example, "Value" reads the subclass's Value getter.
		/// </summary>
		object Brironix.UISigma.Behaviour.IItem.this[string propertyName]
		{
			get
			{
				return this.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.GetProperty, null, this, new object[]{});
			}
			set
			{
				this.GetType().InvokeMember(propertyName, System.Reflection.BindingFlags.SetProperty, null, this, new object[]{value});
			}
		}
		#endregion IItem members

		#region IMyItem members
		public string Name
		{
			get
			{
				return string.Empty;
			}
			set
			{
			}
		}

		string Brironix.UISigma.IObject.PathName
		{
			get
			{
				return this.Name;
			}
		}

		public bool Enabled
		{
			get
			{
				return true;
			}
			set
			{
			}
		}

		public bool AlwaysEnabled
		{
      get
      {
        return true;
      }
      set
      {
      }
		}

		public string ReadID
		{
      get
      {
        return string.Empty;
      }
      set
      {
      }
		}

		public string ModifyID
		{
      get
      {
        return string.Empty;
      }
      set
      {
      }
		}

		/// <summary>
		/// The bounds are the widest values of their types and the minimum length is -1, so these
		/// items impose no range or length limit.
		/// </summary>
		public double MinInclusive
		{
      get
      {
        return double.MinValue;
      }
      set
      {
      }
		}

		public double MaxInclusive
		{
      get
      {
        return double.MaxValue;
      }
      set
      {
      }
		}

		public int MaxLength
		{
      get
      {
        return int.MaxValue;
      }
      set
      {
      }
		}

		public int MinLength
		{
      get
      {
        return -1;
      }
      set
      {
      }
		}

		public string ErrSumDescr
		{
			get
			{
				return "";
			}
			set
			{
			}
		}

		/// <summary>
		/// Unlike the other members, this is a real per-instance collection that callers can fill.
		/// </summary>
		public StringCollection ErrNumSet
		{
      get
      {
        return m_objErrNumSet;
      }
		}
    private StringCollection m_objErrNumSet = new StringCollection();

		public bool IsRestrictionOnRequestError
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public Brironix.UISigma.Behaviour.SevLevel ErrSumSev
		{
      get
      {
        return new Brironix.UISigma.Behaviour.SevLevel();
      }
      set
      {
      }
		}

		public string Help
		{
			get
			{
				return "";
			}
			set
			{
			}
		}

		public bool ReadOnly
		{
      get
      {
        return false;
      }
      set
      {
      }
		}

		public Brironix.UISigma.Behaviour.RequiredLevel RequiredLevel
		{
      get
      {
        return Brironix.UISigma.Behaviour.RequiredLevel.Optional;
      }
      set
      {
      }
		}

		public Brironix.UISigma.Behaviour.ValueCase ValueCase
		{
      get
      {
        return Brironix.UISigma.Behaviour.ValueCase.None;
      }
      set
      {
      }
		}

		public bool Visible
		{
      get
      {
        return true;
      }
      set
      {
      }
		}

		public string Type
		{
			get
			{
				return "string";
			}
			set
			{
			}
		}

		public void FillGenericQueryTable(DataTable dtGenericQuery)
		{
		}
		#endregion IMyItem members

		#region IData members
		public abstract string Value
		{
			get;
			set;
		}
		#endregion IData members
	}

	public class BinderPositionItem : IBinderItem
	{
		public BinderPositionItem(ItemBinder objBinder) : base()
		{
			this.m_objBinder = objBinder;
		}

		public override string Value
		{
			get
			{
				// Position is zero-based, so a binder at position 0 shows "1".
				return Convert.ToString(this.m_objBinder.Position+1);
			}
			set{}
		}
	}

	public class BinderMappingPositionItem : IBinderItem
	{
		public BinderMappingPositionItem(ItemBinder objBinder)
		{
			this.m_objBinder = objBinder;
		}

		public override string Value
		{
			get
			{
				return Convert.ToString(this.m_objBinder.MappingPosition+1);
			}
			set{}
		}
	}

	public class BinderCountItem : IBinderItem
	{
		public BinderCountItem(ItemBinder objBinder) : base()
		{
			this.m_objBinder = objBinder;
		}

		public override string Value
		{
			get
			{
				// The count comes from the owning list's GetCount for this binder's name, which
				// runs the Count action on that binder's item set list.
				return Convert.ToString(this.m_objBinder.GetItemBinderList().GetCount(this.m_objBinder.Name));
			}
			set{}
		}
	}

	public class BinderPositionCountItem : IBinderItem
	{
		public BinderPositionCountItem(ItemBinder objBinder) : base()
		{
			this.m_objBinder = objBinder;
		}

		public override string Value
		{
			get
			{
				// Formats "position / count"; for example, position 2 of 5 sets gives "3 / 5".
				string strCount = Convert.ToString(this.m_objBinder.GetItemBinderList().GetCount(this.m_objBinder.Name));
				return Convert.ToString(this.m_objBinder.Position+1)+" / "+ strCount;
			}
			set{}
		}
	}
}
