/*
 * Keeps a form's item binders in a sorted list keyed by name, together with a shared tooltip, a
 * counted set of changed keys and the layout container that receives errors. A name lookup checks
 * this list, then nested ItemBinder containers, and yields the null binder when nothing matches.
 * Item set list actions (count, append, insert, remove, select) go to the named binder, and the
 * ones that change the list rebind everything. Validate asks binders in order until one reports a
 * result, and Bind refreshes every binder, then moves the first model's pending errors to the
 * layout container.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Brironix.UISigma.Layout
{
	public abstract class BinderContainer : SortedList
	{
		public abstract ItemBinderList GetItemBinderList();
		public virtual void AddPositions(SortedList objPosition) {}
	}

	public class ItemBinderList : BinderContainer
	{
    private SortedList m_objChanged = new SortedList();
    private ToolTip m_objHelp;
    private ILayoutContainer m_objLC = null;

		public override ItemBinderList GetItemBinderList()
		{
			return this;
		}

    public ItemBinder GetByIndex(int iIndex)
		{
			return (ItemBinder)base.GetByIndex(iIndex);
		}

    public IItemBinder this[object objKey]
		{
			get
			{
				return this.GetBinder(this, objKey);
			}
		}

    /// <summary>
    /// Checks the direct key first, then recurses into nested containers only while nothing has
    /// been found. Only entries whose exact type is ItemBinder are searched, so subclasses are not
    /// descended into. A miss returns the NullItemBinder singleton, never null.
    /// </summary>
    private IItemBinder GetBinder(BinderContainer objList, object strKey)
		{
			IItemBinder objBinder = objList[strKey] as IItemBinder;
			if(objBinder==null)
				objBinder = NullItemBinder.GetInstance();

			for(int iIndex=0; 
				objBinder==NullItemBinder.GetInstance() && 
				iIndex<objList.Count; iIndex++)
				if(objList.GetByIndex(iIndex).GetType()==typeof(ItemBinder))
					objBinder = this.GetBinder((BinderContainer)objList.GetByIndex(iIndex), strKey);

			return objBinder;
		}

		/// <summary>
		/// Must be called before GetHelp or SetHelp, which use the tooltip created here.
		/// </summary>
		public void InitHelp()
		{
			m_objHelp = new ToolTip();
		}

		public string GetHelp(object objControl)
		{
      return m_objHelp.GetToolTip((Control)objControl);
    }

    public void SetHelp(object objControl, string strHelp)
		{
      m_objHelp.SetToolTip((Control)objControl, strHelp);
		}

    public bool IsChanged(string strKey)
		{
			return this.m_objChanged.ContainsKey(strKey);
		}

    public void AddChanged(string strKey)
		{
			if(!m_objChanged.Contains(strKey))
				this.m_objChanged.Add(strKey, 1);
		}

    /// <summary>
    /// A missing key is ignored; a count of 1 or less removes the key, and larger counts are
    /// decremented. AddChanged stores only 1, so one call here removes a key it added.
    /// </summary>
    public void RemoveChanged(string strKey)
		{
			object objChanged = this.m_objChanged[strKey];
			if(objChanged!=null)
			{
				int iChanged = (int)objChanged;
				if(iChanged<=1)
					this.m_objChanged.Remove(strKey);
				else
					this.m_objChanged[strKey] = iChanged-1;
			}
		}

		public Brironix.UISigma.Behaviour.ModelBase GetFirstFoundModel()
		{
			if(this.Count > 0)
				return this.GetByIndex(0).Model;
			return null;
		}

		public ILayoutContainer LayoutContainer
		{
			set
			{
				this.m_objLC = value;
			}

			get
			{
				return this.m_objLC;
			}
		}

		public ItemBinder AddBinder(Brironix.UISigma.Behaviour.ModelBase objModel, string strKey, string strBoundKey)
		{
			ItemBinder objBinder = new ItemBinder(this, objModel, strBoundKey, strKey);
			this.Add(strKey, objBinder);
			return objBinder;
		}

		public void AddBinder(string strParentKey, string strKey, string strBoundKey)
		{
			this[strParentKey].AddBinder(strKey, strBoundKey);
		}

    public ItemBinding AddBinding(string strParentKey, string strKey, object objControl, string strBoundKey)
		{
			return this[strParentKey].AddBinding(strKey, objControl, strBoundKey);
		}

		public int GetPosition(string strKey)
		{
			return this[strKey].Position;
		}

		/// <summary>
		/// Setting a position rebinds that binder at once with a fresh position list.
		/// </summary>
		public void SetPosition(string strKey, int intPosition)
		{
			IItemBinder objBinder = this[strKey];
			objBinder.Position = intPosition;
			objBinder.Bind(new SortedList());
		}

		public int GetCount(string strKey)
		{
			return this.ProcessItemSetList(strKey, ItemSetListAction.Count);
		}

		public void AppendItemSet(string strKey)
		{
			this.ProcessItemSetList(strKey, ItemSetListAction.Append);
			this.Bind();
		}

		public void InsertItemSet(string strKey)
		{
			this.ProcessItemSetList(strKey, ItemSetListAction.Insert);
			this.Bind();
		}

		public void RemoveItemSet(string strKey)
		{
			this.ProcessItemSetList(strKey, ItemSetListAction.Remove);
			this.Bind();
		}

		public void SelectItemSet(string binderName)
		{
			this.ProcessItemSetList(binderName, ItemSetListAction.Select);
		}

		public int ProcessItemSetList(string strKey, ItemSetListAction action)
		{
			return this[strKey].ProcessItemSetList(action);
		}

		/// <summary>
		/// Writes "position / count" to the control's Text property by reflection, with the
		/// position shown one-based.
		/// </summary>
		public void ShowCount(object objControl, string strKey)
		{
			Type objControlType = objControl.GetType();
			int intCount = this.GetCount(strKey);
			string strCount = Convert.ToString(this.GetPosition(strKey)+1);

			objControlType.InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, objControl, new object[]{strCount+" / "+intCount});
		}

		public int Validate(string strKey)
		{
			return this.Validate(strKey, true);
		}

		public int Validate(string strKey, IOperation op)
		{
			return this.Validate(strKey, true, op);
		}

		/// <summary>
		/// Change detection runs only when no changed keys are recorded yet. Binders are asked in
		/// order, and the first result of zero or more ends the loop. For the key "txtQuery" every
		/// binder is asked and the last binder's result is returned. Any hit triggers a full
		/// rebind, and the wait cursor shows meanwhile.
		/// </summary>
		public int Validate(string strKey, bool findChanged)
		{
			int intValue = -1;
			bool needBind=false;
			Cursor.Current = Cursors.WaitCursor;
			if(findChanged && this.m_objChanged.Count==0)
				this.FindChanged();
			for(int i=0; i<this.Count; i++)
			{
				intValue = this.GetByIndex(i).Validate(strKey, new SortedList());
				
				if(intValue>=0)
				{
					needBind=true;
					if(strKey!="txtQuery")
					break;
				}
			}

			if(needBind)	
				this.Bind();

			Cursor.Current = Cursors.Default;

			return intValue;
		}

		/// <summary>
		/// The same walk with an operation passed to each binder, but with no rebind here;
		/// ValidateOperationContainer rebinds when an operation's result is zero or more.
		/// </summary>
		public int Validate(string strKey, bool findChanged, IOperation op)
		{
			int intValue = -1;
			Cursor.Current = Cursors.WaitCursor;
			if(findChanged && this.m_objChanged.Count==0)
				this.FindChanged();
			for(int i=0; i<this.Count; i++)
			{
				intValue = this.GetByIndex(i).Validate(strKey, new SortedList(), op);
				
				if(intValue>=0)
				{
					if(strKey!="txtQuery")
						break;
				}
			}
			Cursor.Current = Cursors.Default;
			return intValue;
		}

		public void Bind()
		{
			for(int i=0; i<this.Count; i++)
			{
				ItemBinder objBinder = this.GetByIndex(i);
				objBinder.Bind(new SortedList());
			}

			// Add error to the Layout if any exist in the model and not added before
			Brironix.UISigma.Behaviour.ModelBase objModel = this.GetFirstFoundModel();
			if (objModel != null)
			{
				System.Collections.ICollection errItems = objModel.GetErrorItems();
				// Each pass takes the first remaining error item, sets it on the layout and
				// removes it from the model, so the loop ends once RemoveErrorItem has emptied the
				// collection. A fresh enumerator is taken on every pass because the collection
				// changes.
				while (errItems.Count > 0)
				{
					System.Collections.IEnumerator errItemEnum = errItems.GetEnumerator();
					errItemEnum.MoveNext();
					Brironix.UISigma.Behaviour.Item errItem = errItemEnum.Current as Brironix.UISigma.Behaviour.Item;
					ItemBinding.SetError(this.LayoutContainer, errItem);
					objModel.RemoveErrorItem(errItem);

				}
			}

		}

		public void InitializeValues()
		{
			for(int i=0; i<this.Count; i++)
				this.GetByIndex(i).InitializeValues(new SortedList());
		}

		public void Initialize()
		{
			for(int i=0; i<this.Count; i++)
				this.GetByIndex(i).Initialize(new SortedList());
		}

		public void Refresh()
		{
			for(int i=0; i<this.Count; i++)
				this.GetByIndex(i).Refresh();
		}

		public void FindChanged()
		{
			for(int i=0; i<this.Count; i++)
				this.GetByIndex(i).FindChanged(this.m_objChanged, new SortedList());
		}

		/// <summary>
		/// Clears binders from last to first, then forgets every changed key.
		/// </summary>
		public void ClearAllBindings()
		{
			for(int i=this.Count-1; i>=0; i--)
				this.GetByIndex(i).ClearAllBindings();
			this.m_objChanged.Clear();
		}
	}
}
