using System;
using System.Collections;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
	/// <summary>
	/// Class used for binding items.
	/// </summary>
	public class ItemBinder : BinderContainer,IItemBinder
	{
		#region variable declarations

		/// <summary>
		/// Pointer to parent container (<see cref="BinderContainer">BinderContainer</see>)
		/// </summary>
		private BinderContainer m_objParent = null;

		/// <summary>
		/// Pointer to current <see cref="Brironix.UISigma.Behaviour.ModelBase">model instance</see>
		/// </summary>
		private ModelBase m_objModel = null;

		/// <summary>
		/// Bound key. Fully qualified name of an item in the tree...
		/// </summary>
		private string m_strBoundKey = "";

		/// <summary>
		/// Current position in the ItemSetList...
		/// </summary>
		private int _position = 0;

		/// <summary>Name of the binder - should be the same as bound <see cref="ControlSet">ControlSet</see> object name</summary>
		private string m_strName = "";

		/// <summary>
		/// Position item for position binding
		/// </summary>
		private BinderPositionItem m_objBinderPosItem = null;

		/// <summary>
		/// Mapping position item for position binding
		/// </summary>
		private BinderMappingPositionItem m_objBinderMapPosItem = null;

		/// <summary>
		/// Count item for item set list count
		/// </summary>
		private BinderCountItem m_objBinderCountItem = null;

		/// <summary>
		/// Paired position and count item for position and count binding
		/// </summary>
		private BinderPositionCountItem m_objBinderPosCountItem = null;

		#endregion
		#region properties

		/// <summary>Returns <see cref="BinderPositionItem">BinderPositionItem</see>. Used for
		/// position binding</summary>
		private BinderPositionItem PositionItem
		{
			get
			{
				if (m_objBinderPosItem==null)
					m_objBinderPosItem = new BinderPositionItem(this); 
				
				return m_objBinderPosItem;
			} //get 
		}//PositionItem

		/// <summary>Returns <see cref="BinderMappingPositionItem">BinderMappingPositionItem</see>. Used for
		/// position binding</summary>
		private BinderMappingPositionItem MappingPositionItem
		{
			get
			{
				if (m_objBinderMapPosItem==null)
					m_objBinderMapPosItem = new BinderMappingPositionItem(this); 
				
				return m_objBinderMapPosItem;
			} //get 
		}//MappingPositionItem

		/// <summary>Returns <see cref="BinderCountItem">BinderCountItem</see>. Used for
		/// item set list count binding</summary>
		private BinderCountItem CountItem
		{
			get
			{
				if (m_objBinderCountItem==null)
					m_objBinderCountItem = new BinderCountItem(this); 
				
				return m_objBinderCountItem;
			} //get 
		}//CountItem

		/// <summary>Returns <see cref="BinderPositionCountItem">BinderPositionCountItem</see>. Used for
		/// position and count binding</summary>
		private BinderPositionCountItem PositionCountItem
		{
			get
			{
				if (m_objBinderPosCountItem==null)
					m_objBinderPosCountItem = new BinderPositionCountItem(this); 
				
				return m_objBinderPosCountItem;
			} //get 
		}//PositionCountItem
		#endregion
		#region methods
		internal IItem GetBindingItem(string strBoundKey, System.Collections.SortedList objPosition)
		{ 
			switch (strBoundKey)
			{
				// These reserved keys return binder-owned helper items instead of model items, so
				// a model path with one of these exact names can never be bound.
				case "GetPos" :
					return PositionItem;
				case "GetMapPos" :
					return MappingPositionItem;
				case "GetCnt" :
					return CountItem;
				case "GetPosCnt" :
					return PositionCountItem;
				default :
					return (IItem)Model.Find(strBoundKey, objPosition);
			} //switch
		} //GetBindingItem
		
		/// <summary>Gets <see cref="BinderContainer">Binder</see> by index.</summary>
		public IBindItem GetByIndex(int iIndex)
		{
			return (IBindItem) base.GetByIndex(iIndex);
		} //GetByIndex

		/// <summary>Gets choiced binder by object it is bound to </summary>
		public IBindItem this[object objKey]
		{ 
			get
			{
				IBindItem objApplied = (IBindItem) base[objKey];
				return (objApplied ==null) ? NullBindItem.GetInstance() : objApplied;
			}
		}

		/// <summary>Gets pointer to parent container</summary>
		public BinderContainer Parent
		{ 
			get 
			{
				return m_objParent;
			}
		}

		/// <summary>Gets pointer to current <see cref="ModelBase">model instance</see></summary>
		public ModelBase Model
		{
			get
			{
				return m_objModel;
			}
		}//Model

		/// <summary>Gets name property</summary>
		public string Name
		{
			get
			{
				return m_strName;
			}
		}//Name

		/// <summary>Gets property BoundKey</summary>
		public string BoundKey
		{
			get
			{
				return m_strBoundKey;
			}
		}//BoundKey

		private bool IsModelRoot
		{
			get
			{
				return BoundKey == Model.Name;
			}
		}//IsModelRoot

		/// <summary>returns position by mapping ItemBinding</summary>
		public int MappingPosition
		{ 
			get
			{
				foreach(object obj in Values)
				{
					DataTableItemBinding dtib = obj as DataTableItemBinding;
					if(dtib != null)
						return ((IControlList)dtib.Control).Position; 
				}
				return -1;
			}
		}

		/// <summary> Gets or sets the current position in the ItemSet associated with 
		/// this container. Sets new position of ItemSetList. </summary>
		public int Position
		{
			get { return _position; }
			set 
			{
				// A binder bound to the model root holds exactly one record, so the position never
				// changes.
				if (IsModelRoot) return;
				int count = ProcessItemSetList(ItemSetListAction.Count);
				// Accepted positions are 0 to count-1. Setting exactly count appends a record; any
				// other value raises layout error 20. Example: with count 3, position 3 appends a
				// record and position 5 fails.
				if (value+1 >0 && value+1 <= count)
				{
					// Refresh resets the position to 0 and refreshes the children, so it must run
					// before the new value is stored, or the new value would be lost.
					Refresh();
					_position = value;
					ItemBinder parentItemBinder = Parent as ItemBinder;
					if(parentItemBinder != null) 
					{
						// Mapping controls follow the parent binder's position, not this binder's
						// position.
						int parentPosition = parentItemBinder.Position;
						foreach(object obj in Values)
						{
							DataTableItemBinding dtib = obj as DataTableItemBinding;
							if(dtib != null)
								((IControlList)dtib.Control).Position = parentPosition;
						} 
					}					
					Brironix.UISigma.Tracer.Write("Binder[" + Name + "] pos = " + value.ToString());
				}
				else if (value == count)
				{ // Append a new record
					ProcessItemSetList(ItemSetListAction.Append);
					// A refused append (layout error 14) leaves the position where it was.
					if (ProcessItemSetList(ItemSetListAction.Count) == count) return;
					Refresh();
					_position = value;
					Brironix.UISigma.Tracer.Write("Binder[" + Name + "] pos = " + value.ToString());
				}
				else
				{
					LayoutContainerUtils.SetLayoutError(GetLayoutContainer(), Model, "SY", "UIBEHAVIOUR", 20, count);
				}
			}
		}//Position
		#endregion
		#region implementation of ItemBinder
		private ItemBinder()
		{
		} //ItemBinder
		public ItemBinder(BinderContainer objParent, ModelBase objModel, string strBoundKey, string strName)
		{
			m_objParent = objParent;
			m_objModel = objModel;
			m_strBoundKey = strBoundKey;
			m_strName = strName;
		} //ItemBinder

		/// <summary>
		/// Removes bindings from the whole subtree.. Called by <see cref="ILayoutContainer">LayoutContainer</see> object when hosting form closes. This will disconnect the LC from the binder as well.. <b>so after this call make sure you remove the binder from collections</b>
		/// </summary>
		public void ClearAllBindings()
		{
			for(int i= Count-1;i >=0;i--)
			{
				GetByIndex(i).ClearAllBindings();
			}
		}//ClearAllBindings

		/// <summary>
		/// Gets the layout container from the item binder list.
		/// </summary>
		public ILayoutContainer GetLayoutContainer()
		{
			return Parent.GetItemBinderList().LayoutContainer;			
		} //GetLayoutContainer
		
		/// <summary>Not in use</summary>
		public int Validate(SortedList objPosition)
		{
			return -1;
		} //Validate

		/// <summary>Not in use</summary>
		public int Validate(SortedList objPosition, IOperation op)
		{
			return -1;
		} //Validate
		
		/// <summary>Only <see cref="DataTableItemBinding">DataTableItemBinding</see> overrides this method.</summary>
		public int Validate(string strKey, SortedList objPosition)
		{
			return Validate(strKey, objPosition, null);
		} //Validate
		
		/// <summary>Only <see cref="DataTableItemBinding">DataTableItemBinding</see> overrides this method.</summary>
		public int Validate(string strKey, SortedList objPosition, IOperation op)
		{
			IBindItem objApplied = this[strKey];
			// SortedList.Add throws if BoundKey is already present, so each level must get a
			// position map that does not yet hold its own key; that is why every child receives a
			// clone.
			objPosition.Add(BoundKey, Position);
			int error = objApplied.Validate((SortedList) objPosition.Clone(), op);
			
			// Checking stops at the first child that returns something other than -1, and -1 means
			// no error.
			for(int i=0;error==-1 && i<Count;i++)
				error = GetByIndex(i).Validate(strKey, (SortedList) objPosition.Clone(), op);
					
			return error;
		} //Validate
		
		/// <summary>Called by the <see cref="ILayoutContainer">LayoutContainer</see> object Initialize method and it
		/// initializes the values.. <see cref="Initialize">Initialize</see>method also Initilizes
		/// the child external bound properties.
		/// </summary>
		public void InitializeValues(SortedList objPosition)
		{
			objPosition.Add(BoundKey, Position);

			for(int i=0; i < Count;i++)
			{
				GetByIndex(i).InitializeValues((SortedList) objPosition.Clone());
			}
		} //InitializeValues

		/// <summary>Called by the <see cref="ILayoutContainer">LayoutContainer</see> object Initialize method and it
		/// initializes the values.. <see cref="InitializeValues">InitializeValues</see>method will not Initilize
		/// the child external bound properties.
		/// </summary>
		public void Initialize(SortedList objPosition)
		{
			objPosition.Add(BoundKey, Position);

			for(int i=0; i < Count;i++)
			{
				GetByIndex(i).Initialize((SortedList) objPosition.Clone());
			}
		} //Initialize

		/// <summary>
		/// Initiates the binding.. Called by the <see cref="ILayoutContainer">LayoutContainer</see> object when it binds.. is always recursive in the container model
		/// </summary>
		public void Bind(SortedList position)
		{
			Model.LockChangingState();
			bool saveState = Model.ViewMode;
			bool lineAdded = false;
			ItemSetList itemList = null;
			try
			{
				//view data before binding
				if (saveState)
					Model.ViewMode = false;

				//for mapping binders add a line unless the list holds a single empty line
				itemList = Model.Find(BoundKey, position) as ItemSetList;
				if ((itemList != null) && 
					(itemList.ReadOnly == ItemSetReadOnlyState.ReadOnly) &&
					!(itemList.Count == 1 && itemList.IsFirstLineEmpty))	//appended line needed
				{
					itemList.Append();
					lineAdded = true;
				}

				// Unlike the other walks, Bind tolerates a key that is already present and keeps
				// the position given by the caller.
				if (!position.ContainsKey(BoundKey))
					position.Add(BoundKey, Position);
		
				for(int i=0; i < Count;i++)
				{
					GetByIndex(i).Bind((SortedList) position.Clone());
				}
			}
			catch(Exception ex)
			{
				Brironix.UISigma.Tracer.Write(ex);
				throw;
			}
			finally
			{
				//for mapping binders delete the appended line
				if (lineAdded)
					itemList.Remove(itemList.Count - 1);

				//restore state of ViewMode
				Model.ViewMode = saveState;
				Model.UnlockChangingState();
			}
		} //Bind
		
		/// <summary>All binders of type <see cref="DataTableItemBinding"/> have makeDirty behaviour binded. This results in that the <b>changed attributes are marked DIRTY every time the control is refreshed</b>. Hence to clear the dirty state we need a call on itembinders here..</summary>
		public void Refresh()
		{
			// Refresh also resets the position to 0 as a side effect, so callers that want to keep
			// the current position must store it again afterwards.
			_position = 0;
			for(int i=0; i < Count;i++)
			{
				GetByIndex(i).Refresh();
			}
		} //Refresh
		
		/// <summary>Return the changed properties that has the 'makedirty' behaviour binded to it.</summary>
		public void FindChanged(SortedList objChanged, SortedList objPosition)
		{
			objPosition.Add(BoundKey, Position);
			for(int i=0; i < Count;i++)
			{
				GetByIndex(i).FindChanged(objChanged, (SortedList) objPosition.Clone());
			}
		} //FindChanged
		
		/// <summary>
		/// Gets the ItemSetList bound to this binder at the positions of the ancestor binders.
		/// </summary>
		public ItemSetList GetItemSetList()
		{
			SortedList objPosition = new SortedList();

			// The ancestor positions select which nested ItemSetList is meant, since the same
			// BoundKey occurs once for every parent record.
			Parent.AddPositions(objPosition);

			return (ItemSetList)Model.Find(BoundKey, objPosition);
		} //GetItemSetList

		/// <summary>
		/// Gets pointer to the current ItemSetList.. and<see cref="ProcessItemSetList(ItemSetListAction action)">calls</see> the ProcessItemSetList for operations
		/// </summary>		
		public int ProcessItemSetList(ItemSetListAction action)
		{
			//action == count and IsRoot return 1
			if (IsModelRoot) return (action == ItemSetListAction.Count) ? 1 : 0;

			return ProcessItemSetList(GetItemSetList(), action);
		} //ProcessItemSetList

		/// <summary>
		/// Append, insert.. etc.
		/// <list type="">
		/// <item>ItemSetListAction.Append</item>
		/// <item>ItemSetListAction.Insert</item>
		/// <item>ItemSetListAction.Remove</item>
		/// <item>ItemSetListAction.Select</item>
		/// </list>
		/// </summary>
		public int ProcessItemSetList(ItemSetList list, ItemSetListAction action)
		{
			// A null list does nothing and gives 0, even for Count.
			if (list != null)
			switch(action)
			{
				case ItemSetListAction.Count : return list.Count;
				case ItemSetListAction.Append :			
					// Append and Insert are refused once Count reaches MaxOccurs, and Remove is
					// refused at MinOccurs; both raise layout errors 14 and 15 with the limit that
					// was hit.
					if (list.Count >= list.MaxOccurs) LayoutContainerUtils.SetLayoutError(GetLayoutContainer(), Model, "SY", "UIBEHAVIOUR", 14, list.MaxOccurs);
					else list.Append();
					break;
				case ItemSetListAction.Insert :
					if(list.Count>=list.MaxOccurs) LayoutContainerUtils.SetLayoutError(GetLayoutContainer(), Model, "SY", "UIBEHAVIOUR", 14, list.MaxOccurs);
					else list.InsertWithStateChange(Position);
					break;
				case ItemSetListAction.Remove :				
					if (list.Count <= list.MinOccurs) LayoutContainerUtils.SetLayoutError(GetLayoutContainer(), Model, "SY", "UIBEHAVIOUR", 15, list.MinOccurs);
					else 
					{
						list.Remove(Position);
						// After a removal the position is clamped to the new last index. Example:
						// removing index 4 from 5 records moves the position to 3. The clamped
						// value goes back through the Position setter, which refreshes the
						// children.
						Position = Math.Min(Position, list.Count-1);
					}
					break;
				case ItemSetListAction.Select :
					// Select does not check the range; it passes the current position on
					// unchanged.
					list.SelectedIndex = Position;
					break;
			} //switch
			return 0;
		}

		/// <summary>
		/// Adds an <see cref="ItemBinder">ItemBinder</see> given the BoundKey and Name. BoundKey is the
		/// qualified name in the model
		/// </summary>
		public void AddBinder(string strKey, string strBoundKey)
		{
			Add(strKey, new ItemBinder(this, Model, strBoundKey, strKey));
		} //AddBinder
		
		/// <summary> Adds an <see cref="ItemBinding">ItemBinding</see> of the BoundKey and attached to the control
		/// to the control
		/// </summary>
		public ItemBinding AddBinding(string strKey, object objControl, string strBoundKey)
		{
			ItemBinding objBinding = ItemBinding.CreateBinding(strBoundKey, objControl, this);
			Add(strKey, objBinding);
			return objBinding;
		} //AddBinding

		

		/// <summary>Adds the positions in all the ancestor binders for the current binder.. </summary>
		public override void AddPositions(SortedList objPosition)
		{
			Parent.AddPositions(objPosition);
			// Ancestors are added first, so the map holds every level from the root down to this
			// binder.
			objPosition.Add(BoundKey, Position);
		} //AddPosition

		
		/// <summary>Gets the ItemBinderList. Calls recursive</summary>
		public override ItemBinderList GetItemBinderList()
		{
			return Parent.GetItemBinderList();
		} //GetItemBinderList
		#endregion
	} //class ItemBinder
} //namespace Brironix.UISigma.Layout
