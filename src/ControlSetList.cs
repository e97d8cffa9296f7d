using System;
using c = System.Collections;

namespace Brironix.UISigma.Layout
{
	using M = Brironix.UISigma.Behaviour;

	/// <summary>Implementation of <c>IControlSetList</c> interface.</summary>
	/// <remarks><para>Container of <c>IControlSet</c> objects. Each <c>IControlSet</c> object
	///	represents a group of controls which are used to present to user all 
	///	the attributes of the <c>IItemSet</c> object which corresponds to the <c>IControlSet</c></para>
	///	<para>Each <c>IControlSetList</c> (when instantiated) has a corresponding <c>IItemSetList</c>
	///	object - a container of <c>IItemSet</c> objects. <b>Note</b> that <c>IControlSetList</c>
	///	might also have a prototype <c>IControlSet</c> object, which is used to create new
	///	<c>IControlSet</c> objects when new <c>IItemSet</c> objects are added to corresponding 
	///	<c>IItemSetList</c> (e.g. when the user presses something like SpinButton on the client).</para></remarks>
	public class ControlSetList : Brironix.UISigma.Object, IControlSetList 
	{
		/// <summary>
		/// Creates instance of ControlSetList object.
		/// </summary>
		/// <param name="parent">Pointer to parent ControlSet</param>
		/// <param name="name">Name of the ControlSetList object</param>
		/// <param name="itemSetList">Pointer to binded ItemSetList</param>
		/// <param name="protoControlSet">ProtoControlSet object</param>
		public ControlSetList(IControlSet parent, string name, M.IItemSetList itemSetList, IControlSet protoControlSet)
		{
			_parent = parent;
			_name = name;
			_itemSetList = itemSetList;
			_protoControlSet = protoControlSet;
		}

		/// <summary>
		/// Creates instance of ControlSetList object. Used by
		/// <see cref="Instantiate">Instantiate</see> method.
		/// </summary>
		/// <param name="parent">Pointer to parent ControlSet</param>
		/// <param name="name">Name of the ControlSetList object</param>
		/// <param name="itemSetListName">ItemSetList name, wich is binded to that ControlSetList</param>
		public ControlSetList(IControlSet parent, string name, string itemSetListName)
		{
			_parent = parent;
			_name = name;
			_itemSetListName = itemSetListName;
			
		}

		/// <summary>
		/// Insert called at model initialization of ControlSetList (and paired)
		/// </summary>
		/// <param name="val">ControlSetList for insert</param>
		public void Insert(IControlSetList val)
		{
			_mappedControlSetLists.Add(val);
		}

		/// <summary>
		/// Remove called at model initialization of ControlSetList (and paired)
		/// </summary>
		/// <param name="val">ControlSetList to remove</param>
		public void Remove(IControlSetList val)
		{
			_mappedControlSetLists.Remove(val);
		}

		#region implementation of Brironix.UISigma.IObject.Name, Brironix.UISigma.IObject.PathName

		string Brironix.UISigma.IObject.Name { get { return _name; } }
		string Brironix.UISigma.IObject.PathName
		{
			get
			{ 
				string strPathName = string.Empty;
				if (_parent != null)
					strPathName = ((Brironix.UISigma.IObject)_parent).PathName;
				// Example: a parent path of "\Form\Header" and the name "Lines" give
				// "\Form\Header\Lines"; with no parent the result is "\Lines".
				strPathName = strPathName + @"\" + ((Brironix.UISigma.IObject)this).Name;
				return strPathName;
			}
		}
		#endregion

		#region implementation of Binder property of IControlSetList interface
		// Brironix.UISigma.Layout.IControlSetList implementation
		IBinder IControlSetList.Binder 
		{ 
			get {return _binder;} 
			set
			{ 
				_binder = value; 
				// The binder is passed on to every mapped list, so all of them stay bound to the
				// same binder.
				foreach(IControlSetList clist in _mappedControlSetLists)
				{
					clist.Binder = value;
				}
			} 
		}
		#endregion

		#region implementation of ItemSetList property
		M.IItemSetList IControlSetList.ItemSetList	{ get {return _itemSetList;}}
		#endregion
		
		#region implementation of Parent property
		IControlSet IControlSetList.Parent {get {return _parent;}}
		#endregion

		#region implementation of indexer property by Int and string
		IControlSet IControlSetList.this[int position] 
		{	
			get 
			{ 
				// Valid positions run from 0 to Count-1; an empty list rejects every position,
				// including 0.
				if( position < 0 || _controlSets.Count <= position)
					throw new IndexOutOfRangeException("position is out of range");
				return (IControlSet)_controlSets[position];
			}
		}

		IControlSet IControlSetList.this[M.IItemSet itemSet] 
		{
			get 
			{ 
				foreach (IControlSet cs in _controlSets)
				{
					if(object.ReferenceEquals(cs.ItemSet, itemSet))
						return cs;
				}
				return null;
			}
		}
		#endregion
		#region implementation of ProtoControlSet property
		IControlSet IControlSetList.ProtoControlSet {get {if (_protoControlSet == null) _protoControlSet = new ControlSet(this, null); return _protoControlSet;}}
		#endregion
		

		#region implementation of Methods: CreateControlSet, Remove and IndexOf
		
		/// <summary>
		/// The new set is always cloned from the prototype, so a list created without one gets an
		/// empty ControlSet built on first use.
		/// </summary>
		IControlSet IControlSetList.CreateControlSet(IControlSet before, M.IItemSet itemSet)
		{
			// create new IControlSet using prototype IControlSet
			ControlSet cs = (ControlSet)((IControlSetList)this).ProtoControlSet.Instantiate(this, itemSet);
			// find position of before
			int position = -1;
			// A null before appends at the end; otherwise the new set takes the index of before
			// and pushes it and everything after it down by one.
			if( before == null)
				_controlSets.Add(cs);
			else
			{
				position = _controlSets.IndexOf(before);
				if(position == -1) throw new ArgumentException("before object does not belong to this ControlSetList");
				_controlSets.Insert(position, cs);
			}
			// Mapped lists receive a matching set at the same index, found by position rather than
			// by object, so every mapped list must hold its sets in the same order as this one.
			foreach (IControlSetList clist in _mappedControlSetLists)
			{
				IControlSet mappedBefore = null;
				// Here position is the index before had before the insert, which is also the index
				// of the matching set in each mapped list.
				if(before != null)
					mappedBefore = clist[position];
				IControlSet csmap = clist.CreateControlSet(mappedBefore, itemSet);
				// The mapped set is attached as a child of the new set, so removing the new set
				// through RemoveChildren can reach it too.
				cs.Insert(csmap);
			}
			return cs;
		}

		void IControlSetList.Remove(IControlSet val)
		{
			if (val == null) throw new ArgumentNullException("val");
			_controlSets.Remove(val);
			ControlSet cs = (ControlSet)val;
			cs.RemoveChildren();
		}

		IControlSet IControlSetList.Remove(int position)
		{
			// Only the upper bound is checked here; a negative position is rejected by ArrayList
			// with ArgumentOutOfRangeException.
			if(position >= _controlSets.Count)
				throw new IndexOutOfRangeException("position is out of range");
			ControlSet cs=(ControlSet)_controlSets[position];
			_controlSets.Remove(cs);
			cs.RemoveChildren();
			return cs;
		}

		int IControlSetList.IndexOf(IControlSet val)
		{
			return _controlSets.IndexOf(val);
		}

		#endregion

		#region implementation of Update method
		void IControlSetList.Update(bool updateItems)
		{
			// Only the false case does any work; Update(true) leaves the sets as they are.
			if(updateItems == false)
			{
				IControlSetList csl = this;
				int csCount = csl.ItemSetList.Count;
				M.IItemSetList itemSetList=csl.ItemSetList;
				M.IItemSet itemSet;
				IControlSet cs=null;
				// This pass aligns the sets with the records by index: where the set at i holds a
				// different record, a new set is inserted in front of it, so the old set moves
				// down and is compared with the next record.
				for(int i=0; i!=csCount;++i)
				{
					itemSet = itemSetList[i];
					// When i equals the current set count, no set is left to compare, so the new
					// set is appended at the end.
					cs = (i!=csl.Count) ? csl[i] : null;
					if(cs == null || !object.ReferenceEquals(cs.ItemSet, itemSet))
					   cs = csl.CreateControlSet(cs, itemSet);
					cs.Update(updateItems);
				}
				// Sets left beyond the record count are stale and are removed from the end
				// backwards, so lower indexes stay valid. Example: 5 sets and 3 records removes 4
				// and then 3.
				for(int i=csl.Count-1; i >= csCount; --i)
					csl.Remove(i);
			}
		}
		#endregion

		#region implementation of Brironix.UISigma.Layout.IControlSetList.Layout
		/// <summary>
		/// The parent set's own parent supplies the layout, so a list created without a parent
		/// throws here.
		/// </summary>
		ILayout IControlSetList.Layout { get { return _parent.Parent.Layout; } }
		#endregion

		#region implementation of Brironix.UISigma.IControlSetList.Dump
		string IControlSetList.Dump()
		{
			string strDump = ((Brironix.UISigma.IObject)this).PathName;
			foreach (IControlSet controlSet in this)
			{
				strDump += "\n";
				strDump += controlSet.Dump();
			}
			return strDump;
		}
		#endregion

		#region implementation of Brironix.UISigma.IControlSetList.Instantiate
		IControlSetList IControlSetList.Instantiate(IControlSet parent)
		{
			// The clone is bound to the ItemSetList that carries this list's item set list name
			// inside the parent's record; if nothing of that type is found, the clone gets null.
			M.IItemSet itemSet = parent.ItemSet;
			// look for ItemSetList by name i.e. _itemSetListName
			M.IItemSetList itemSetList = ((Brironix.UISigma.IObjects)itemSet)[_itemSetListName] as M.IItemSetList;
			// The clone shares this list's prototype, so every instance builds its sets from the
			// same template.
			return new Brironix.UISigma.Layout.ControlSetList(parent, _name, itemSetList, ((IControlSetList)this).ProtoControlSet);
		}
		#endregion

		#region Implementation of ICollection
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _controlSets.GetEnumerator();
		}
		int System.Collections.ICollection.Count { get{ return _controlSets.Count;} }

		bool System.Collections.ICollection.IsSynchronized { get{ return _controlSets.IsSynchronized;} }

		object System.Collections.ICollection.SyncRoot { get{ return _controlSets.SyncRoot;} }

		void System.Collections.ICollection.CopyTo( System.Array array, int index )
		{   _controlSets.CopyTo( array, index );  }
		#endregion

		#region Members
		private string _name;
		private IControlSet _parent;
		private c.ArrayList _mappedControlSetLists = new c.ArrayList();
		private IBinder _binder = null;
		private M.IItemSetList _itemSetList = null;
		private string _itemSetListName = null;
		private IControlSet _protoControlSet = null;
		private c.ArrayList _controlSets = new c.ArrayList();
		#endregion

	} //---------------- class ControlSetList ------------------

} //---------------- namespace Brironix.UISigma.Layout ---------
