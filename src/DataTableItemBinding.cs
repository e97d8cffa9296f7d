using System;
using System.Data;
using System.Collections;
using System.Windows.Forms;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
	internal class DataTableItemBinding : ItemBinding
	{

		// ------------------------------> Declaration <--------------------------------

    private IControlList m_ControlList;
    
		// ------------------------------> Properties <--------------------------------
		
		private IControlList ControlList
		{
			get { return this.m_ControlList; }
		}
	
		private DataTable Table
		{
			get { return this.m_ControlList as DataTable; }
		}

		public override object Control
		{
			get 
			{
				return this.m_ControlList;
			}
			set
			{
        System.Type type = value.GetType();

        if (type != typeof(DataTable) &&
            !type.IsSubclassOf(typeof(DataTable)))
        {
          throw new Exception("value should be of type DataTable");
        }

				this.m_ControlList = value as DataTable;
			}
		}

		// ------------------------------> Public Methods <--------------------------------

    internal DataTableItemBinding(DataTable table)
		{
			this.m_ControlList = table;
		}

    public override void Bind(SortedList objPosition)
		{
			bool blnDataBound = false;
		
			// Query Table 

			if (this.BoundKey != "")
			{
				// Bind the Query Table
				this.Parent.GetBindingItem(this.BoundKey, objPosition).FillGenericQueryTable(this.Table);

                // Looks the bound item up a second time to copy its DataID.
                this.ControlList.DataID = ((Item)(Parent.GetBindingItem(this.BoundKey, objPosition))).DataID;

				blnDataBound = true;
			}

			// normal Tabel Binding

			else
			{
				ItemSetList objItemSetList = (ItemSetList)((ItemSet)this.Parent.Model).Find(this.Parent.BoundKey, objPosition);

				// stop binding if table has no data set member

				if (!object.Equals(objItemSetList, null))
				{
					// hook from current table to positions filter cube

					this.Table.StoreBinderPositions(objPosition);

					// list-/tablespecific binding refresh

					ItemBinder objParentBinder = this.Parent.Parent as ItemBinder;

					// A nested table moves to the row its parent binder has chosen in the
					// position.
					if (objParentBinder != null)
					{
						object obj = objPosition[objParentBinder.BoundKey];

						if (obj != null)
						{
							this.ControlList.Position = ((int)obj);
						}
					}

					// read-only state

					this.ControlList.ReadOnly = (objItemSetList.ReadOnly != 0);

					this.ControlList.DataID = objItemSetList.DataID;

					// count check

					int intCtrlListCount = this.ControlList.Count;

					int intRowDelta = 0;

					// A count of -1 skips row syncing; otherwise rows are added or the last ones
					// removed until the counts match, for example 5 items and 3 rows gives two
					// inserts.
					if (intCtrlListCount != -1)
					{
						intRowDelta = objItemSetList.Count - intCtrlListCount;

						for(int i=0; i<intRowDelta; i++)
						{
							this.ControlList.Insert();
						}

						for(int i=0; i < -intRowDelta; i++)
						{
							this.ControlList.Remove(this.ControlList.Count-1);
						}
					}

					// create only non-empty bindings

					if (objItemSetList.Count != 0)
					{
						// hook rows of table to itemsetcube 

						this.ControlList.Accept();

						// flag indicating successful binding

						blnDataBound = true;
					}
				} 
			}
			
			// invoke ControlBindingDone-event last because user can RejectChanges() this caused event within event
			OnControlBindingDone(new ControlBindingDoneArgs(blnDataBound));
		}
	}
}
