/*
 * Base of the bindings between a UI object and an item found in the parent binder's model by the
 * binding's bound key and a position dictionary that maps binder keys to row indexes.
 * CreateBinding picks DataTableItemBinding, DataColumnItemBinding or DefaultItemBinding from the
 * control's runtime type and sets the key and parent. Validate saves the position and lets the
 * subclass copy the control value into the item through PutValueInItem. It then validates the item
 * either at once or later, through a ValidateOperation added to a caller's operation. On error it
 * reports through SetError and undoes the copy with RestoreValueInControl.
 */
using System;
using System.Data;
using System.Text;
using System.Collections;
using System.Reflection;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
  public abstract class ItemBinding : DefaultBindItem
  {
    /// <summary>
    /// Maps control property names to item property names; Text maps to Value and Tag to Visible,
    /// so Tag and Visible read the same item property.
    /// </summary>
    static ItemBinding()
    {
      m_objPropertyKeys = new SortedList();
      m_objPropertyKeys.Add(TEXT, VALUE); // add only for TextBox
      m_objPropertyKeys.Add(ENABLED, ENABLED);
      m_objPropertyKeys.Add(READONLY, READONLY);
      m_objPropertyKeys.Add(VISIBLE, VISIBLE);
      m_objPropertyKeys.Add(TAG, VISIBLE);
      m_objPropertyKeys.Add(MAXLENGTH, MAXLENGTH);
      m_objPropertyKeys.Add(REQUIREDLEVEL, REQUIREDLEVEL);
      m_objPropertyKeys.Add(VALUECASE, VALUECASE);
    }

    // ------------------------------> Properties <--------------------------------

    public abstract object Control
    {
      get;
      set;
    }
    
    public ItemBinder Parent
    {
      get { return m_objParent; }
    }

    public bool IsUserChange
    {
      get
      {
				// Reflection on the control's runtime type: controls with a DialogResult or
				// CommandName property, and the binding keyed txtQuery, don't count as user input.
				System.Type type = this.Control.GetType();

        return !(type.GetProperty("DialogResult") != null || type.GetProperty("CommandName") != null || BoundKey == "txtQuery");
      }
    }

    protected string BoundKey
    {
      get { return m_strBoundKey; }
    }
    
    // ----------------------------> Public methods <------------------------------

    public Item GetItem(SortedList objPosition)
    {
      ItemSet objItemSet = this.Parent.Model;

      // Without a model there is nothing to search; otherwise the found object is cast to Item,
      // which throws if Find returns another type.
      if (objItemSet == null) 
      {
        return null;
      }

      return (Item)objItemSet.Find(this.BoundKey, objPosition);
    }

    public Item GetItem()
    {
      return this.GetItem(new SortedList());
    }

    public Item GetSelfItem()
    {
      SortedList objItemPosition = new SortedList();
      ItemBinder itemBinder = this.Parent;

      // Walks up the binder chain, recording each binder's current position under its bound key,
      // e.g. an inner binder Rows at 2 under an outer Orders at 0 gives {Orders:0, Rows:2}; the
      // walk stops at the first parent that is not an ItemBinder, and an outer binder with a
      // repeated key overwrites the inner entry.
      while (itemBinder != null)
      {
        objItemPosition[itemBinder.BoundKey] = itemBinder.Position;

        BinderContainer parent = itemBinder.Parent;

        if (parent is ItemBinder)
        {
          itemBinder = (ItemBinder)parent;
        } 
        else
        {
          itemBinder = null;
        }
      }

      return this.GetItem(objItemPosition);
    }

    public override void InitializeValues(SortedList objPosition)
    {
      Item objItem = this.GetItem(objPosition);

      if (objItem != null) this.PutInitialValueInItem(objItem);
    }

    public override void Initialize(SortedList objPosition)
    {
      Item objItem = this.GetItem(objPosition);

      if (objItem != null) objItem.OnInitialize(objItem, null);
    }

    public override int Validate(SortedList objPosition)
    {
      return this.Validate(objPosition, null);
    }

    public override int Validate(SortedList objPosition, IOperation op)
    {
      // Saved for PutValueInItem overrides, which read the position from this field.
      this._storedPosition = objPosition;

      int nRsl = 0;
      Item objItem = this.GetItem(objPosition);

      if (!object.Equals(objItem, null))
      {
        // A change by the user marks the item's containing list as no longer having an empty first
        // line.
        if (this.IsUserChange)
        {
          ItemSetList objItemSet = objItem.Parent.Parent;

          if (objItemSet != null)
          {
            objItemSet.IsFirstLineEmpty = false;
          }
        }

        // The base PutValueInItem returns false, so bindings that don't override it return 0
        // without validating.
        if (this.PutValueInItem(objItem))
        {
          nRsl = 1;
          // With an operation, validation is deferred into a ValidateOperation and the result is 1
          // even if it later fails; IsUserChange is read now, when the operation is built.
          if(op != null)
            op.Insert(new ValidateOperation(this, objItem, new ItemValidateEventArgs(IsUserChange)));
          else
          {
            objItem.OnValidate(this, new ItemValidateEventArgs(this.IsUserChange));

            // On error the control is marked, RestoreValueInControl lets the subclass undo its
            // copy, and -1 is returned; on success the binding is removed from the parent's
            // changed list.
            if (!objItem.ErrSumSev.IsEmpty())
            {
              this.SetError(objItem);
              this.RestoreValueInControl(objItem);
              nRsl = -1;
            }
            else
              this.Parent.GetItemBinderList().RemoveChanged(this.GetKeyInParentCollection());
          }
        }
      }

      return nRsl;
    }

    public override void ClearAllBindings()
    {
      this.Parent.Remove(this.GetKeyInParentCollection());
    }
    
    // --------------------------> Protected methods <-----------------------------

    protected virtual bool PutValueInItem(IItem item)
    {
      return false;
    }

    protected virtual bool PutInitialValueInItem(Item objItem)
    {
      return false;
    }

    protected virtual void RestoreValueInControl(IItem item)
    {
    }

    // ---------------------------> Public members <------------------------------
    
    public event ControlBindingDoneHandler ControlBindingDone;
    
    protected virtual void OnControlBindingDone(ControlBindingDoneArgs e)
    {
      // Copy this delegate to a temp variable and check for null, because an event could be
      // removed between the time you check for null and the invocation.

      ControlBindingDoneHandler obj = this.ControlBindingDone;
    
      if (!object.Equals(obj, null))
      {
        obj(this, e);
      }
    }
    
    // --------------------------> Protected methods <-----------------------------
    protected string GetKeyInParentCollection()
    {
      // Finds this binding's key by looking up its index among the parent's values.
      return (string)this.Parent.GetKey(this.Parent.IndexOfValue(this));
    }

    // --------------------------> Protected methods <-----------------------------

    protected static string PositionToString(SortedList position)
    {
      StringBuilder posSb = new StringBuilder("");

      bool first = true;

      // SortedList returns values in key order, so the string follows sorted keys, not the order
      // they were added; an empty position gives an empty string.
      foreach (object obj in position.Values)
      {
        if (!first)
        {
          posSb.Append("_");
        }
        else
        {
          first = false;
        }
        posSb.Append(obj.ToString());
      }

      return posSb.ToString();
    }

    protected static string GetItemID(string itemName, SortedList position)
    {
      // Underscores in the name are doubled before the single underscore and the position are
      // appended: name a_b with position {K:0, L:2} gives a__b_0_2.
      return itemName.Replace("_", "__") + "_" + PositionToString(position);
    }

    protected static ILayoutContainer GetLayoutContainer(object objControl)
    {
      // Prefers a Page property, then TopLevelControl, both read by reflection; a control with
      // neither gives null, and a value that is not an ILayoutContainer makes the cast throw.
      if (!object.Equals(objControl.GetType().GetProperty("Page"), null))
      {
        return 
          (ILayoutContainer)objControl.GetType().InvokeMember(
            "Page", 
            System.Reflection.BindingFlags.GetProperty, 
            null, 
            objControl, 
            new object[]{});
      } 
      else if (!object.Equals(objControl.GetType().GetProperty("TopLevelControl"), null))
      {
        return 
          (ILayoutContainer)objControl.GetType().InvokeMember(
            "TopLevelControl", 
            System.Reflection.BindingFlags.GetProperty, 
            null, 
            objControl, 
            new object[]{});
      } 

      return null;
    }

    // --------------------------> Protected methods <-----------------------------

    protected void SetError(IItem objItem) 
    {
      SetError(this.Control, objItem);
    }

    public static void SetError(object ctrl, IItem objItem)
    {
      // objItem must be an Item; otherwise itemHost is null and reading its Model throws.
      Item itemHost = objItem as Item;
      ILayoutContainer objLayoutContainer = ((ItemSet)itemHost.Model).LayoutContainer;

      if (objLayoutContainer != null && !objItem.IsRestrictionOnRequestError)
      {
        objLayoutContainer.SetError(ctrl, objItem.ErrSumDescr, objItem.ErrSumSev);
      }
      // The error summary is cleared even when nothing was shown, so later ErrSumSev checks see no
      // error and each error is handled once.
      objItem.ErrSumSev = SevLevel.Empty;
      objItem.ErrSumDescr = "";
    }
    
		// ------------------------------> Declaration <--------------------------------

    protected SortedList m_objPropertyValues;
    /// <summary>
    /// Deferred validation added by Validate to a caller's operation; Execute repeats Validate's
    /// immediate branch but returns 0 on success instead of 1.
    /// </summary>
    private class ValidateOperation : IOperation, System.Collections.IEnumerable
     {
       ItemBinding binding;
       Item        item;
       ItemValidateEventArgs e;
  #region IEnumerable Members

       IEnumerator System.Collections.IEnumerable.GetEnumerator()
       {
         return null;
       }

  #endregion

       object IOperation.Execute(params object[] parms)
       {
         int nRsl = 0;
         item.OnValidate(binding, e);

         if (!item.ErrSumSev.IsEmpty())
          {
            binding.SetError(item);
            binding.RestoreValueInControl(item);
            nRsl = -1;
          }
         else
           binding.Parent.GetItemBinderList().RemoveChanged(binding.GetKeyInParentCollection());
         return nRsl;
       }
   
       void IOperation.Insert(IOperation val)
       {
       }
   
       void IOperation.Remove(IOperation val)
       {
       }

       internal ValidateOperation(ItemBinding binding, Item item, ItemValidateEventArgs e)
       {
         this.binding = binding;
         this.item    = item;
         this.e       = e;
       }
   }

    protected static SortedList m_objPropertyKeys;

    protected static string TEXT = "Text";
    protected static string VALUE = "Value";
    protected static string ENABLED = "Enabled";
    protected static string READONLY = "ReadOnly";
    protected static string VISIBLE = "Visible";
    protected static string TAG = "Tag";
    protected static string MAXLENGTH = "MaxLength";
    protected static string REQUIREDLEVEL = "RequiredLevel";
    protected static string VALUECASE = "ValueCase";

    private ItemBinder m_objParent = null;
    private string m_strBoundKey = "";
    /// <summary>
    /// Null until Validate first runs.
    /// </summary>
    protected IDictionary _storedPosition = null;
    
    protected ItemBinding()
    {
      // Per-instance slots keyed by the property names, all starting as null;
      // DataColumnItemBinding keeps the item's previous value under VISIBLE.
      m_objPropertyValues = new SortedList();

      m_objPropertyValues.Add(VALUE, null);
      m_objPropertyValues.Add(ENABLED, null);
      m_objPropertyValues.Add(READONLY, null);
      m_objPropertyValues.Add(VISIBLE, null);
      m_objPropertyValues.Add(REQUIREDLEVEL, null);
      m_objPropertyValues.Add(VALUECASE, null);
    }

    public static ItemBinding CreateBinding(string strBoundKey, object objControl, ItemBinder objParent)
    {
      ItemBinding objRsl;

      // DataTable and DataColumn, or their subclasses, get the matching binding; any other object
      // gets DefaultItemBinding.
      if (objControl.GetType() == typeof(DataTable) ||
        objControl.GetType().IsSubclassOf(typeof(DataTable)))
    {
      objRsl = new DataTableItemBinding((DataTable)objControl);
    }
    else if (objControl.GetType() == typeof(System.Data.DataColumn) ||
      objControl.GetType().IsSubclassOf(typeof(System.Data.DataColumn)))
    {
      objRsl = new DataColumnItemBinding((DataColumn)objControl);
    }
    else
    {
      objRsl = new DefaultItemBinding(objControl);
    }

      // The key and parent are private and set only here, so a binding built directly through a
      // constructor keeps an empty key and a null Parent.
      objRsl.m_strBoundKey = strBoundKey;
      objRsl.m_objParent = objParent;

      return objRsl;
    }
  }
}
