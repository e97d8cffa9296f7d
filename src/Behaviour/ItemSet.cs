using System;
using System.Collections;
using Brironix.UISigma.Layout;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// A record: named fields (Item) and named record lists (ItemSetList), in the order they were
	/// inserted.
	/// </summary>
	public class ItemSet : ArrayList, IItemSet
	{
		#region variable declarations
		private string _name;
		internal ItemSetList _parent = null;
		private ILayoutContainer _layoutContainer = null;
		#endregion

		public ItemSet(string name)
		{
			_name = name;
		}

		#region IObject members
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// The bound key of the record: the model's name, or the key of the list holding it.
		/// </summary>
		public string PathName
		{
			get
			{
				return _parent == null ? _name : _parent.PathName;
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

		#region IObjects members
		/// <summary>
		/// The first child with the name, or null.
		/// </summary>
		public IObject this[string name]
		{
			get
			{
				foreach (IObject obj in this)
				{
					if (obj.Name == name)
						return obj;
				}
				return null;
			}
		}

		/// <summary>
		/// Adds a field or a record list before the given child, or at the end when before is
		/// null, and makes this record its parent.
		/// </summary>
		public void Insert(IObject val, IObject before)
		{
			Item item = val as Item;
			ItemSetList list = val as ItemSetList;
			if (item == null && list == null)
				throw new ArgumentException("val should be an Item or an ItemSetList");
			if (item != null)
				item._parent = this;
			else
				list._parent = this;

			if (before != null)
				Insert(IndexOf(before), val);
			else
				Add(val);
		}
		#endregion

		#region properties
		/// <summary>
		/// The list holding the record, or null for a model or a prototype.
		/// </summary>
		public ItemSetList Parent
		{
			get
			{
				return _parent;
			}
		}

		/// <summary>
		/// The form that shows the errors of the record's fields; the form sets it on the model.
		/// </summary>
		public ILayoutContainer LayoutContainer
		{
			get { return _layoutContainer; }
			set { _layoutContainer = value; }
		}

		internal ModelBase Model
		{
			get
			{
				return _parent == null ? this as ModelBase : _parent.Model;
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// Walks a bound key such as "Order.Lines.Qty" from this record, whose name comes first.
		/// At each list on the way the record at position[that list's key] is taken, e.g.
		/// position["Order.Lines"], or the list's SelectedIndex when the position has no entry.
		/// Returns the field, list or record the key ends at, or null for an unknown name or an
		/// index outside the list.
		/// </summary>
		public IObject Find(string key, SortedList position)
		{
			string[] names = key.Split('.');
			if (names[0] != _name)
				return null;

			IObject current = this;
			for (int i = 1; i < names.Length; i++)
			{
				ItemSetList list = current as ItemSetList;
				if (list != null)
				{
					object pos = position[list.PathName];
					int index = pos == null ? list.SelectedIndex : (int)pos;
					if (index < 0 || index >= list.Count)
						return null;
					current = list[index];
				}

				ItemSet record = current as ItemSet;
				if (record == null)
					return null;
				current = record[names[i]];
				if (current == null)
					return null;
			}
			return current;
		}

		/// <summary>
		/// A new record with copies of this record's fields and lists, for a list whose
		/// prototype this is.
		/// </summary>
		internal ItemSet Copy()
		{
			ItemSet copy = new ItemSet(_name);
			foreach (IObject obj in this)
			{
				Item item = obj as Item;
				if (item != null)
					copy.Insert(item.Copy(), null);
				else
					copy.Insert(((ItemSetList)obj).Copy(), null);
			}
			return copy;
		}
		#endregion
	}
}
