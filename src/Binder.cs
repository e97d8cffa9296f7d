/*
 * Binds one named list of item sets to one named list of control sets. Both lists are looked up
 * inside the parent binder's current item set and control set, and the binder becomes valid only
 * when both lookups succeed. Position picks the row whose item set and control set the binder
 * exposes, and moving it marks every child binding and binder invalid so they resolve again
 * against the new row. Update with false at position -1 refreshes the control-set list, visits
 * each row in turn updating bindings and child binders, then returns to -1. Root, BinderList,
 * Layout and Model are reached through the parent chain.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Brironix.UISigma;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
	public class Binder : IBinder
	{
		private string  _name = null;

		private IBindings          _bindings;

		private IBinders           _binders;

        protected string           _itemSetListName;

		protected string           _controlSetListName;

		protected bool             _valid = false;

		private   IBinder          _parent = null;

		protected IItemSetList     _itemSetList = null;

		protected IControlSetList  _controlSetList = null;

		/// <summary>
		/// -1 means no row is selected; ItemSet and ControlSet then return null.
		/// </summary>
		protected int              _position = -1;

		private   IItems           _specificItems;


		/// <summary>
		/// Init runs here, so the bindings, child binders and the GetPos item exist before any
		/// lookup, while the two lists are resolved later by Validate.
		/// </summary>
		public Binder(IBinder parent, string name, string itemSetListName, string controlSetListName)
		{
			_parent              = parent;
			_name                = name;
			_itemSetListName     = itemSetListName;
			_controlSetListName  = controlSetListName;
			Init();
		}


		/*
		 * IBinder member functions
		 */

		private void Init()
		{
			_bindings       = new Bindings(this);
			_binders        = new Binders(this);
			_specificItems  = new SpecificItems(this);
			// Registers GetPos so that a binding named GetPos resolves to the position text before
			// the item set is searched.
			_specificItems.Create("GetPos"); 
		}


		void IDisposable.Dispose()
		{
		}


		string IObject.Name 
		{
			get
			{
				return _name;
			}
		}


		string IObject.PathName 
		{
			get
			{
				return _name;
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


		bool IBinder.Valid
		{
			get
			{
				return _valid;
			}
			set
			{
				// Setting true calls Validate, which can still leave the binder invalid if a list
				// cannot be found; setting false also invalidates every child.
				if (value == _valid)
					return;
				if (value)
					Validate();
				else
				{
					_valid = false;
					InvalidateChildren();
				}
			}
		}


		IBinder IBinder.Parent
		{
			get
			{
				return _parent;
			}
		}


		IBinder IBinder.Root
		{
			get
			{
				return _parent.Root;
			}
		}


		IBinderList IBinder.BinderList
		{
			get
			{
				return _parent.BinderList;
			}
		}


		IBindings IBinder.Bindings
		{
			get
			{
				return _bindings;
			}
		}


		IBinders IBinder.Binders
		{
			get
			{
				return _binders;
			}
		}


		IItemSetList IBinder.ItemSetList
		{
			get
			{
				return _itemSetList;
			}
		}


		IItemSet IBinder.ItemSet
		{
			get
			{
				// Returns the selected row's item set, e.g. Position 2 gives ItemSetList[2].
				if (_position == -1)
					return null;
				return ((IBinder)this).ItemSetList[_position];
			}
		}


		IControlSetList IBinder.ControlSetList
		{
			get
			{
				return _controlSetList;
			}
		}


		IControlSet IBinder.ControlSet
		{
			get
			{
				if (_position == -1)
					return null;
				return ((IBinder)this).ControlSetList[_position];
			}
		}


		int IBinder.Position
		{
			get
			{
				return _position;
			}
			set
			{
				// Setting a position on a binder whose lists cannot be resolved throws. Children
				// are invalidated only on an actual change, so assigning the same value keeps
				// their resolved items.
				Validate();
				CheckValid();
				if (value != _position)
				{
					_position = value;
					InvalidateChildren();
				}
			}
		}


		void IBinder.Update(bool updateItems)
		{
			Validate();
			CheckValid();
			if (!updateItems)
			{
				IBinder binder = this;
				// At -1 the binder walks all rows itself; at a fixed position it falls through and
				// updates only that row's children.
				if (binder.Position == -1) 
				{
					binder.ControlSetList.Update(updateItems);
					 
					int count = binder.ItemSetList.Count;
					for (int i = 0; i != count; i++) 
					{
						// Each assignment invalidates the children, so each binding and binder is
						// validated again against row i before its update; one that still fails
						// validation is skipped for that row.
						binder.Position = i;

						foreach (IBinding binding in binder.Bindings)
						{
							if (binding.Valid)
								binding.Update(null);
							else 
							{
								binding.Valid = true;
								if (binding.Valid)
									binding.Update(null);
							}
						}
						foreach (IBinder b in binder.Binders)
						{
							if (b.Valid)
								b.Update(updateItems);
							else 
							{
								b.Valid = true;
								if (b.Valid)	
									b.Update(updateItems);
							}
						}
					}
					// Restores the no-selection state, which invalidates the children once more.
					binder.Position = -1;
											
					return;
				}
			}
			foreach (IBinder b in _binders)
				b.Update(updateItems);
			if (updateItems)
				throw new Exception("Global Validate is not supported");
			foreach (IBinding binding in _bindings)
				binding.Update(null);
		}


		IItems IBinder.SpecificItems
		{
			get
			{
				return _specificItems;
			}
		}


		ILayout IBinder.Layout
		{
			get
			{
				return ((IBinder)this).Root.ControlSetList.Layout;
			}
		}


		IModel IBinder.Model
		{
			get
			{
				return ((IBinder)this).Root.ItemSetList.Model;
			}
		}


		private void CheckValid()
		{
			if (!_valid)
				throw new Exception("Binding[" + _name + "] is invalid");
		}


		/// <summary>
		/// Only the flags are cleared; items and lists are looked up again when each child is next
		/// validated.
		/// </summary>
		private void InvalidateChildren()
		{
			foreach (IBinding binding in ((IBinder)this).Bindings)
				binding.Valid = false;
			foreach (IBinder child in ((IBinder)this).Binders)
				child.Valid = false;
		}


		/// <summary>
		/// Resolves both lists by name from the parent's selected row, so the parent must have a
		/// position other than -1, because its ItemSet is null there. With no parent nothing is
		/// looked up. A result that is not the expected list type becomes null through as and
		/// leaves the binder invalid.
		/// </summary>
		private void Validate()
		{
			if (_valid)
				return;
			if (_parent != null)
			{
				IItemSet itemSet = _parent.ItemSet;
				_itemSetList = itemSet[_itemSetListName] as IItemSetList;

				IControlSet controlSet = _parent.ControlSet;
				_controlSetList = controlSet[_controlSetListName] as IControlSetList;
			}
			if (_itemSetList != null && _controlSetList != null)
				_valid = true;
		}


		/*
		 * internal classes
		 */
		private class SpecificItems : Items, IItems
		{
			private IBinder _binder;

			internal SpecificItems(IBinder binder)
			{
				_binder = binder;
			}


			/// <summary>
			/// Only GetPos is recognised; any other name returns null and adds nothing.
			/// </summary>
			IItem IItems.Create(string name)
			{
				IItem item = null;

				if (name == "GetPos") item = new GetPosItem(_binder);

				if (item != null) Add(item);

				return item;
			}


			private class GetPosItem : ItemBase, IItem
			{
				private IBinder _binder;
			
				internal GetPosItem(IBinder binder) : base("GetPos")
				{
					_binder = binder;
				}

				/// <summary>
				/// Value reads the binder's Position at call time, e.g. "-1" when no row is
				/// selected; assignments are ignored.
				/// </summary>
				string IItem.Value
				{
					get 
					{
						return _binder.Position.ToString();
					}
					set
					{ 
					}
				}
			}
		}
	}
}
