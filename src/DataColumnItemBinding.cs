/*
 * Binds a DataColumn to one item per row of a list in the parent binder's model. Bind walks the
 * column's rows and moves the column's IControlList position and the bound-key entry of the shared
 * position dictionary together, so each row gets the value of the item at the matching list index.
 * When Validate in ItemBinding runs, it calls PutValueInItem to copy the current row's value into
 * the item. If validation reports an error, it calls RestoreValueInControl to undo that copy, and
 * the two methods pass the old value through m_objPropertyValues.
 */
using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
	internal class DataColumnItemBinding : ItemBinding
	{
    
		// ------------------------------> Declaration <--------------------------------

		private DataColumn m_Column;

		// ------------------------------> Properties <--------------------------------

		private DataColumn Column
		{
			get { return m_Column; }
		}

		private IControlList ControlList
		{
			get { return (IControlList)m_Column; }
		}

		public override object Control
		{
			get 
			{
				return m_Column;
			}
			set
			{
        // Only DataColumn or a subclass is accepted; any other type throws before the field
        // changes.
        System.Type type = value.GetType();

        if (type != typeof(DataColumn) &&
            !type.IsSubclassOf(typeof(DataColumn)))
        {
          throw new Exception("value should be DataColumn");
        }
        m_Column = value as DataColumn;
      }
		}

		// ------------------------------> Public Methods <--------------------------------

    internal DataColumnItemBinding(DataColumn column)
		{
			m_Column = column;
		}

    protected override bool PutValueInItem(IItem item)
		{
			IControlList obj = this.ControlList;
			// _storedPosition is the position Validate saved just before calling this method; the
			// column position is then set to the parent's row so obj.Value reads that row.
			this.Column.StoreBinderPositions(this._storedPosition);
			obj.Position = this.Parent.Position;

      object objValue = obj.Value;
      // The item's previous value is kept under the VISIBLE key so RestoreValueInControl can put
      // it back; a non-string column value makes the cast below throw.
      m_objPropertyValues[VISIBLE] = item.Value;
      item.Value = (string)objValue;

			// Always true, so Validate always goes on to validate the item.
			return true;
		}

    protected override void RestoreValueInControl(IItem item)
    {
      string strOldVisibleValue = (string)m_objPropertyValues[VISIBLE];
      // Only the item's value is put back; the column's cell is left as it is and its position
      // returns to the parent's row.
      item.Value = strOldVisibleValue;
      IControlList obj = this.ControlList;
      obj.Position = this.Parent.Position;
    }

    public override void Bind(SortedList objPosition)
		{
      int intRowCount;

			// For position-typed columns each row cell gets its own copy of the position with the
			// bound key set to the row index, e.g. rows 0 to 2 store {key:0}, {key:1}, {key:2};
			// without Clone every cell would share one dictionary ending at the last index.
			// AcceptChanges keeps these writes out of the table's pending changes.
			if (Column.DataType == typeof(System.Collections.SortedList))
			{
				intRowCount = this.Column.Table.Rows.Count;
        for(int x = 0; x < intRowCount; x++)
        {
          objPosition[Parent.BoundKey] = x;
          this.Column.Table.Rows[x].BeginEdit();
          this.Column.Table.Rows[x][this.Column.ColumnName] = objPosition.Clone();          
          this.Column.Table.Rows[x].AcceptChanges();

        }
			}

			objPosition[Parent.BoundKey] = Parent.Position;

			object objModel = ((ItemSet)this.Parent.Model).Find(this.Parent.BoundKey, objPosition);

			if (!object.Equals(objModel, null))
			{
				IControlList objList = this.Column;

				// An empty column gets one row, plus one more per extra list entry: a list of 3
				// gives 3 rows, while a non-list model or an empty list gives 1.
				if (objList.Count == 0)
				{
          DataTable datTable = (DataTable)this.Column.Table;
          if (datTable != null)
          {
            datTable.Rows.Add(datTable.NewRow());

            ItemSetList itemSetList = objModel as ItemSetList;
            if (itemSetList !=  null)
            {
              for (int i = 0; i < itemSetList.Count - 1; i++)
              {
                datTable.Rows.Add(datTable.NewRow());
              }
            }
          }

          
				}

				intRowCount = objList.Count;

				for (int rowIdx = 0; rowIdx < intRowCount; rowIdx++)
				{
					this.Column.StoreBinderPositions(objPosition);

					objList.Position = rowIdx;

          // Rows past the end of the list keep the index set for the previous row (or the parent's
          // position for row 0); non-list models always read index 0.
          ItemSetList objItemSetList = objModel as ItemSetList;
          if (objItemSetList != null)
          {
            if (rowIdx < objItemSetList.Count)
              objPosition[Parent.BoundKey] = rowIdx;
          }
          else
            objPosition[Parent.BoundKey] = 0;


					IItem objItem = Parent.GetBindingItem(this.BoundKey, objPosition);

					if (!object.Equals(objItem, null))
					{
						// SetError also clears the item's error summary, so each error is reported
						// once.
						if(!objItem.ErrSumSev.IsEmpty())
						{
							this.SetError(objItem);
						}
            string strValue = objItem.Value;
            // With a CustomDateFormat extended property, non-empty values are parsed and rewritten
            // in that format with invariant culture; text that fails to parse is shown as is.
            if(strValue != null && 
              strValue != "" && 
              Column.ExtendedProperties.Contains("CustomDateFormat"))
            {
              try
              {
                objList.Value =
                  System.DateTime.Parse(strValue).ToString(Column.ExtendedProperties["CustomDateFormat"].ToString(), 
                                                              System.Globalization.DateTimeFormatInfo.InvariantInfo);
              }
              catch(Exception)
              {
                objList.Value = strValue;
              }
            }
            else
            {
              objList.Value = objItem.Value;
            }
						

						// Item metadata is copied once, from the first row, and applies to the
						// whole column; Tag mirrors Visible.
						if (rowIdx == 0)
						{
							objList.ItemType = objItem.Type;
							objList.ItemID = ItemBinding.GetItemID(objItem.Name, objPosition);
							objList.Visible = objItem.Visible;
							objList.Enabled = objItem.Enabled;
							objList.ReadOnly = objItem.ReadOnly;
							objList.Tag = objItem.Visible;
							objList.MaxLength = objItem.MaxLength;
							objList.ToolTip = objItem.Help;
							objList.RequiredLevel = objItem.RequiredLevel;
							objList.ValueCase = objItem.ValueCase;
						}
					}					
				}
				
				// Restores the caller's dictionary, which the loop changed.
				objPosition[Parent.BoundKey] = Parent.Position;
			}

			// invoke ControlBindingDone-event last because user can RejectChanges() this caused event within event

			OnControlBindingDone(new ControlBindingDoneArgs(true));
		}

	}
}
