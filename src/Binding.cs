/*
 * Connects one named item of the parent binder's current row to the controls that display it, and
 * holds those controls in its own collection. Validation looks the item up first among the
 * binder's specific items, then in the current item set. It then hands the item to every control
 * in the current control set whose Binding is this object. Update refreshes all held controls or
 * one given control. A control's validate event queues that control on the binder list, and for
 * auto-updating controls it runs an update pass in each mode.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Brironix.UISigma;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
	public class Binding : IBinding, IControls
	{
		private string          _itemName;
		private IBinder         _parent;
		private string          _name = null;
		/// <summary>
		/// Starts invalid with no item, so Item resolves on first read and Valid = true resolves it.
		/// </summary>
		private bool            _valid = false;
		private IItem 			_item = null;
		private IControls		_allControls = new Controls();

		public event ControlEventHandler ControlInserted;

		public event ControlEventHandler ControlRemoved;


		public Binding(IBinder parent, string name, string itemName)
		{
			_parent			= parent;
			_name			= name;
			_itemName		= itemName;
		}


		string IBinding.Name 
		{
			get
			{
				return _name;
			}
		}


		bool IBinding.Valid 
		{
			get
			{
				return _valid;
			}
			set
			{
				if (value == _valid)
					return;
				if (value)
					Validate();
				else
					_valid = false;
			}
		}


		IItem IBinding.Item 
		{
			get
			{
				// While this binding or its binder is invalid, the item is looked up afresh on
				// every read; once both are valid the cached item is returned.
				if (!_valid || !_parent.Valid) 
				{
					_item = _parent.SpecificItems[_itemName];
					// Specific items take priority, so a name such as GetPos never reaches the
					// item set.
					if (_item == null)
						_item = (IItem)_parent.ItemSet[_itemName];
				}
				return _item;
			}
		}

		IControls IBinding.Controls
		{
			get
			{
				return this;
			}
		}



		IBinder IBinding.Parent
		{
			get
			{
				return _parent;
			}
		}


		IBinderList IBinding.BinderList
		{
			get
			{
				return _parent.BinderList;
			}
		}


		void IBinding.Update(IMyControl control)
		{
			if (control == null)
			{
				// A failure in one control is traced and does not stop the remaining controls from
				// updating; the full list is updated with false, a single control with true.
				foreach (IMyControl c in _allControls)
				{
					try
					{
						c.Update(false);
					}
					catch (Exception x)
					{
						Tracer.Write(x);
					}
				}
			} else {
				control.Update(true);
			}
		}


		bool IControls.Contains(IMyControl val)
		{
			return _allControls.Contains(val);
		}


		IMyControl IControls.this[string name]
		{
			get
			{
				return _allControls[name];
			}
		}


		void IControls.Insert(IMyControl val)
		{
			if (_allControls.Contains(val))
				throw new ArgumentException("Control already contains in collection");
			_allControls.Insert(val);
			// Unsubscribing first keeps this handler attached at most once per control.
			val.ValidateEvent -= new ControlValidateEventHandler(ControlValidateEvent_Handler);
			val.ValidateEvent += new ControlValidateEventHandler(ControlValidateEvent_Handler);
			RaiseControlInserted(val);
		}


		void IControls.Remove(IMyControl val)
		{
			if (_allControls.Contains(val))
			{
				_allControls.Remove(val);
				val.ValidateEvent -= new ControlValidateEventHandler(ControlValidateEvent_Handler);
				RaiseControlRemoved(val);
			}
		}


		void IControls.Clear()
		{
			// Clearing detaches no validate handlers and raises no ControlRemoved events.
			_allControls.Clear();
		}


        void ICollection.CopyTo(Array array, int index)
		{
			_allControls.CopyTo(array, index);
		}


        int ICollection.Count
		{
			get
			{
				return _allControls.Count;
			}
		}


		bool ICollection.IsSynchronized
		{
			get
			{
				return _allControls.IsSynchronized;
			}
		}
		

		object ICollection.SyncRoot
		{
			get
			{
				return _allControls.SyncRoot;
			}
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return _allControls.GetEnumerator();
		}


		protected void RaiseControlInserted(IMyControl control)
		{
			if (ControlInserted != null)
			{
				try 
				{
					ControlInserted(control);
				}
				catch (Exception x)
				{
					Tracer.Write(x);
				}
			}
		}


		protected void RaiseControlRemoved(IMyControl control)
		{
			if (ControlRemoved != null)
			{
				try 
				{
					ControlRemoved(control);
				}
				catch (Exception x)
				{
					Tracer.Write(x);
				}
			}
		}


		private void ControlValidateEvent_Handler(IMyControl sender, ControlValidateEventArgs e)
		{
			if (!_allControls.Contains(sender))
				throw new ArgumentException("sender does not belong to this Binding");
			// The binder list must be the concrete BinderList, because its ControlsForUpdate and
			// BindingsForUpdate queues are used.
			BinderList bl = ((IBinding)this).BinderList as BinderList;

			bl.ControlsForUpdate.Insert(sender);	
			if (sender.AutoUpdate) 
			{
				// The queue is cleared between the two passes. A TransactionException from either
				// pass is only traced, and if it comes from the first pass the queue is left as it
				// was.
				try 
				{
					((IBinding)this).BinderList.Update(true);
					bl.ControlsForUpdate.Clear();
					((IBinding)this).BinderList.Update(false);
				}
				catch (TransactionException x)
				{
					Tracer.Write(x);
				}
			}
		}


		private void ItemValueChanged_Handler(IItem item, ValueChangedEventArgs e)
		{
			CheckValid();
			BinderList bl = ((IBinding)this).BinderList as BinderList;
			bl.BindingsForUpdate.Insert(this);
		}


		private void CheckValid()
		{
			if (!_valid)
				throw new Exception("Binding[" + _name + "] is invalid");
		}


		/// <summary>
		/// Requires a valid binder; otherwise _item keeps its previous value, and the binding
		/// becomes valid only if an item was already cached.
		/// </summary>
		private void Validate() 
		{
			if (_valid)
				return;
			if (_parent != null && _parent.Valid)
			{
				_item = _parent.SpecificItems[_itemName];
				if (_item == null)
					_item = _parent.ItemSet[_itemName] as IItem;
				IControlSet cs = _parent.ControlSet;
				foreach (IObject o in cs)
				{
					IMyControl c = o as IMyControl;
					if (c != null)
						if (ReferenceEquals(c.Binding, this))
							c.Item = _item;
				}
			}
			if (_item != null)
				_valid = true;
		}
	}
}
