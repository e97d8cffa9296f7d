/*
 * Represents one row of controls, holding controls and nested control-set lists, and is named by
 * its index in the parent list. A set made by Instantiate keeps the set it was copied from as a
 * prototype. Its Update fills in every prototype member whose name is not yet present,
 * instantiating nested lists and controls and giving each new control its item. Insert places an
 * object before another one or at the end, and tells a control which set now owns it.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Brironix.UISigma;
using Brironix.UISigma.Behaviour;


namespace Brironix.UISigma.Layout
{
	/*
	 * ControlSet class
	 */
	public class ControlSet: IControlSet
	{
		private IControlSet           _proto;

		private IControlSetList       _parent;

		private ArrayList             _mappedControlSets = new ArrayList();

		private IItemSet              _itemSet = null;

		private ArrayList             _objects = new ArrayList();


		/*
		 * Contracts
		 */
		public ControlSet(IControlSetList parent, IItemSet itemSet)
		{
			_proto      = null;
			_parent     = parent;
			_itemSet    = itemSet;
		}


		/* internal function */
		public void Insert(IControlSet val) 
		{
			_mappedControlSets.Add(val);
		}


		/* internal function */
		public void RemoveChildren()
		{
			// Each mapped set is removed from its own parent list; _mappedControlSets itself is
			// left unchanged.
			foreach (IControlSet obj in _mappedControlSets)
				obj.Parent.Remove(obj);
		}


		/*
		 * IDispose member functions
		 */
		void IDisposable.Dispose()
		{
		}


		/*
		 * IObject member functions
		 */
		string IObject.Name 
		{
			get
			{
				// The name is the position in the parent list, so it changes when earlier sets are
				// removed.
				return ((IControlSet)this).Index.ToString();
			}
		}


		string IObject.PathName 
		{
			get
			{
				// E.g. a parent path P and index 3 give P\[3].
				return ((IControlSet)this).Parent.PathName + "\\[" + ((IObject)this).Name + "]" ;
			}
		}


		ITransaction IObject.ActionTransaction 
		{
			get
			{
				return null;
			}
		}


		ITransaction IObject.StateTransaction 
		{
			get
			{
				return null;
			}
		}


		/*
		 * IControlSet member functions
		 */
		int IControlSet.Index
		{
			get
			{
				return _parent.IndexOf(this);
			}
		}


		IItemSet IControlSet.ItemSet
		{
			get
			{
				return _itemSet;
			}
		}


		IControlSetList IControlSet.Parent
		{
			get
			{
				return _parent;
			}
		}


		string IControlSet.Dump()
		{
			string res = ((IObject)this).PathName;
			// Objects that are neither controls nor control-set lists add only a line break.
			foreach (object o in ((System.Collections.IEnumerable)this))
			{
				res += "\n";
				IMyControl control = o as IMyControl;
				if (control != null) 
				{
					res += control.Dump();
					continue;
				}
				IControlSetList subList = o as IControlSetList;
				if (subList != null)
				{
					res += subList.Dump();
					continue;
				}
			}
			return res;
		}


		void IControlSet.Update(bool updateItems)
		{
			IControlSet controlSet = this;
			// Only sets made by Instantiate have a prototype; a set built directly has nothing to
			// create.
			if (_proto == null) return;
			foreach (IObject o in _proto)
			{
				// Matching by name makes Update repeatable: members created earlier are found and
				// skipped.
				IObject target = controlSet[o.Name];
				if (target == null)
				{
					IControlSetList subControlSetList = o as IControlSetList;
					if (subControlSetList != null) 
					{
						subControlSetList    = subControlSetList.Instantiate(controlSet);
						controlSet.Insert(subControlSetList, null);
					}
					IMyControl control = o as IMyControl;
					if (control != null) 
					{
						control            = control.Instantiate(controlSet);
						IItemSet itemSet   = controlSet.ItemSet;
						IBinder binder     = control.Binding.Parent;
						// The item lookup order matches Binding: the binder's specific items
						// first, then this set's own item set.
						IItem item         = binder.SpecificItems[control.Binding.Name];
						if (item == null)                                      
							item           = (IItem)itemSet[control.Binding.Name];
						control.Item = item;
						controlSet.Insert(control, null);
					}
				}
			}
		}


		IControlSet IControlSet.Instantiate(IControlSetList parent, IItemSet itemSet)
		{
			ControlSet child    = new ControlSet(parent, itemSet);
			child._proto        = this;
			return child;
		}


		IEnumerator IEnumerable.GetEnumerator()
		{
			return _objects.GetEnumerator();
		}


		int ICollection.Count
		{
			get
			{
				return _objects.Count;
			}
		}


		bool ICollection.IsSynchronized
		{
			get
			{
				return _objects.IsSynchronized;
			}
		}


		object ICollection.SyncRoot
		{
			get
			{
				return _objects.SyncRoot;
			}
		}


		void ICollection.CopyTo(Array array, int index)
		{
			_objects.CopyTo(array, index);
		}


		IObject IObjects.this[string name]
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


		void IObjects.Insert(IObject val, IObject before)
		{
			if (val == null)
				throw new ArgumentNullException("val is null");
			IMyControl control          = val as IMyControl;
			IControlSetList controlSetList = val as IControlSetList;
			if (control == null && controlSetList == null)
				throw new ArgumentException("val should implement IControl or IControlSetList interface");
			if (before != null) 
			{
				// If before is not in the list, IndexOf returns -1 and ArrayList.Insert throws
				// ArgumentOutOfRangeException.
				int index = _objects.IndexOf(before);
				_objects.Insert(index, val);	
			}
			else
				_objects.Add(val);
			// Only controls record their owning set; nested lists are added without a
			// back-reference.
			if (control != null)
				control.ControlSet   = this;
		}
	}
}
