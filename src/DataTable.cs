/*
 * A System.Data.DataTable that also acts as a UI control list whose rows are control sets. A
 * prototype table is cloned per position by Instantiate or CopyProto. Each copy is stored in
 * mappedTables under the current mappingPosition, and every prototype column is handed its
 * counterpart in the copy. After the first clone the prototype forwards its IControl and
 * IControlList members to the copy chosen by mappingPosition, or, for nested tables, by a path of
 * positions gathered from ancestor tables and binder positions. Unmapped tables keep control
 * properties in ExtendedProperties and raise a change event when a stored value changes.
 */
using System;

namespace Brironix.UISigma.Layout
{
	/// <summary>
	/// A table is either a prototype, whose mappingTable_ is itself and which holds its copies, or
	/// a copy made by Instantiate, whose mappingTable_ points back to the prototype.
	/// </summary>
	public class DataTable : System.Data.DataTable, IControlList, IControl, IProtoControl, IMyControl, IControlSetList
	{
		string _name;
		IProperties _properties;

		/// <summary>
		/// Reported by IsProto and checked by Instantiate, which throws when it is false.
		/// </summary>
		bool isproto_ = true;
		ControlState _state = ControlState.Initial;
		IControlSet _controlSet = null;
		Brironix.UISigma.Behaviour.IItem _item = null;
		/// <summary>
		/// Copies of this table, keyed by the boxed int position that was current when each was
		/// made; a later copy at the same key replaces the earlier one.
		/// </summary>
		System.Collections.IDictionary mappedTables = new System.Collections.Hashtable();
		/// <summary>
		/// Set by the first Instantiate; from then on the control members forward to a copy instead
		/// of using this table's own state.
		/// </summary>
		bool _isMapping = false;
		/// <summary>
		/// Set by CopyProto; makes lookups follow a path of positions through nested copies rather
		/// than mappingPosition alone.
		/// </summary>
		bool _isHierarchicalMapping = false;
		/// <summary>
		/// Maps a binder's BoundKey to that binder's position; GetMappingPositions uses it when it
		/// is given no dictionary.
		/// </summary>
		System.Collections.IDictionary _binderPositions = null;

		IBinding myControlBinding_;
		ItemBinding binding_ = null;

		string oldValue = string.Empty;
		/// <summary>
		/// Stays -1 until a position is set, so a copy instantiated before that is stored under key
		/// -1; the Position setter resets it to -1 on a table that is not mapping.
		/// </summary>
		int mappingPosition = -1; 
		/// <summary>
		/// Gates AcceptChanges in IControlList.Accept.
		/// </summary>
		bool enableAcceptChanges = true;

		/// <summary>
		/// Points to this table for a prototype and to the prototype for a copy made by
		/// Instantiate.
		/// </summary>
		DataTable mappingTable_;

		/// <summary>
		/// Every constructor makes the table its own mapping table and creates its Properties with
		/// this table as owner.
		/// </summary>
		public DataTable(string name)
		{
			_name = name;
			mappingTable_ = this;

			_properties = new Brironix.UISigma.Properties(this);
		}

		/// <summary>
		/// Nested tables record their parent so GetMappingPositions and CopyProto can walk up the
		/// chain.
		/// </summary>
		public DataTable(string name, DataTable parentTable) 
		{
			_name = name;
			mappingTable_ = this;
			_parentTable = parentTable;

			_properties = new Brironix.UISigma.Properties(this);
		}

		public DataTable()
		{
			mappingTable_ = this;

			_properties = new Brironix.UISigma.Properties(this);
		}

		bool IProtoControl.IsProto()
		{
			return isproto_;
		}

		/// <summary>
		/// Clones the schema into a new copy and registers it under the current mappingPosition.
		/// base.Clone copies the table schema but not these subclass fields, so the name, the link
		/// back to this prototype and the binding are set on the copy here.
		/// </summary>
		object IProtoControl.Instantiate()
		{
			if (!isproto_) 
			{				
				throw new InvalidOperationException(this.GetType().Name + "[" + GetHashCode() + "] is not a proto control");
			}

			// Switching the prototype to mapping mode here means every later call to its control
			// members is forwarded to a copy.
			_isMapping = true;

 			DataTable newTable = base.Clone() as DataTable;
			newTable._name = _name;
			newTable.mappingTable_ = this;
			newTable.binding_ = binding_;

			// Example: with mappingPosition 3 the copy is stored at key 3, replacing any copy made
			// earlier at 3.
			if (mappedTables.Contains(mappingPosition))
				mappedTables[mappingPosition] = newTable;
			else
				mappedTables.Add(mappingPosition, newTable);

			// Each prototype column receives the same-named column of the copy, keyed by the same
			// position as the table-level entry.
			foreach(DataColumn c in this.Columns)
			{
				DataColumn nc = newTable.Columns[c.ColumnName] as DataColumn;
				c.Add(mappingPosition, nc);
			}

			return newTable;
		}

		/// <summary>
		/// Makes a nested copy. The prototype is marked hierarchical and takes the parent table's
		/// current position as its key, so the copy is registered under the parent row it belongs
		/// to. Needs _parentTable to be set; the copy gets the same parent table as the prototype.
		/// </summary>
		IProtoControl IProtoControl.CopyProto()
		{
			_isHierarchicalMapping = true;
			mappingPosition = _parentTable.mappingPosition;
			
			DataTable newTable = ((IProtoControl)this).Instantiate() as DataTable;
			newTable._parentTable = _parentTable;

			// Only the prototype's columns are marked hierarchical, and only after the copy has
			// been made.
			foreach(DataColumn c in Columns)
			{
				c.HierarchicalMapping = true;
			}

			return newTable;
		}
		
		#region Implementation of IObject
		string Brironix.UISigma.IObject.Name
		{
			get	{ return _name; }
		}

		string Brironix.UISigma.IObject.PathName
		{
			get { return _name; }
		}

		ITransaction Brironix.UISigma.IObject.StateTransaction
		{
			get { return null; }
		}

		ITransaction Brironix.UISigma.IObject.ActionTransaction
		{
			get	{ return null; }
		}
		#endregion

		#region Implementation of Brironix.UISigma.Layout.IControl
		
		Brironix.UISigma.IProperties IMyControl.Properties
		{
			get { return _properties; }
		}

		ControlState IMyControl.State
		{
			get	{ return _state; }
		}

		object IMyControl.Value
		{
			get	{ return null; }
			set	{ }			
		}	

		bool IMyControl.AutoUpdate
		{
			get { return true; }
		}

		ILayout IMyControl.Layout
		{
			get	{ return null; }
		}

		IControlSet IMyControl.ControlSet
		{
			get { return _controlSet; }
			set	{ _controlSet = value; }
		}

		IBinding IMyControl.Binding
		{
			get { return myControlBinding_; }
			set { myControlBinding_ = value; }
		}

		Brironix.UISigma.Behaviour.IItem IMyControl.Item
		{
			get { return _item; }
			set { _item = value; }
		}

		public event ControlValidateEventHandler ValidateEvent;

		/// <summary>
		/// Handler exceptions are traced rather than propagated; an exception from one handler
		/// stops the remaining handlers of the multicast delegate.
		/// </summary>
		protected void RaiseValidateEvent(ControlValidateEventArgs e)
		{
			if (null != ValidateEvent)
			{
				try
				{
					ValidateEvent(this, e);
				}
				catch (Exception exc)
				{
					Tracer.Write(exc);
				}
			}
		}

		void IMyControl.Update(bool updateItem)
		{
			Utilities.Update(this, updateItem);
		}


		IPosition IMyControl.Position
		{
			get	{ return null; }
		}

		string IMyControl.Dump()
		{
			return Utilities.Dump(this);
		}

		/// <summary>
		/// Returns this table itself rather than a copy, after attaching it to the given control
		/// set.
		/// </summary>
		IMyControl IMyControl.Instantiate(IControlSet parent)
		{
			_controlSet = parent;
			return this;
		}
		#endregion

		public DataTable MappingTable
		{
			get { return mappingTable_; }
		}

		/// <summary>
		/// Settable from outside, which switches forwarding on or off without creating any copies.
		/// </summary>
		public bool IsMapping
		{
			get { return _isMapping; }
			set { _isMapping = value; }
		}

		/// <summary>
		/// Store the binder positions, primarily for maps from a binder whose context is lower in the hierarchy than its context
		/// </summary>
		/// <param name="positions"></param>
		internal void StoreBinderPositions(System.Collections.IDictionary positions)
		{
			// The dictionary is kept by reference and replaces any earlier one.
			_binderPositions = positions;
		}

		/// <summary>
		/// Builds the path of positions from the outermost ancestor down to this table's parent. A
		/// null argument falls back to the stored binder positions, and the chosen dictionary is
		/// passed up so every level reads the same one. A table with no parent returns null, and
		/// the first level that has a parent starts a new list.
		/// </summary>
		protected internal System.Collections.IList GetMappingPositions(System.Collections.IDictionary binderPositions)
		{
			System.Collections.IDictionary positions;
			if (null == binderPositions)
				positions = _binderPositions;
			else
				positions = binderPositions;

			System.Collections.IList list = null;
				
			if (null != _parentTable)
			{
				list = _parentTable.GetMappingPositions(positions);
	
				if (null == list)
					list = new System.Collections.ArrayList();

				// The position for this level is looked up by the BoundKey of the parent of the
				// parent table's binding, and a missing entry adds nothing. Example: with root A,
				// parent B and this table C, if the keys give 2 for A and 5 for B, B returns [2]
				// and C returns [2, 5].
				object obj = positions[_parentTable.binding_.Parent.BoundKey];

				if (null != obj)
					list.Add(obj);
			}
			
			return list;
		}

		/// <summary>
		/// Resolves the table that control members forward to: this table when not mapping, the
		/// copy at mappingPosition for flat mapping, or, for nested mapping, the copy reached by
		/// this table's own position path. Null when no copy exists at that key.
		/// </summary>
		private Brironix.UISigma.Layout.IControl MappedControl
		{
			get	
			{
				IControl control;

				if (_isMapping)
				{
					if (_isHierarchicalMapping)
					{
						System.Collections.IList mappingPositions = GetMappingPositions(_binderPositions);
						control = MappedObjectByPositions(mappingPositions) as IControl;
					}
					else
						control = mappedTables[mappingPosition] as IControl;
				}
				else
					control = this;

				return control;
			}
		}

		/// <summary>
		/// Walks the copies level by level: the first position picks a copy here, and the rest are
		/// resolved inside that copy. Example: [2, 5] returns the copy stored at 5 inside the copy
		/// stored at 2. Null for a null or empty list, or when a level has no copy.
		/// </summary>
		private object MappedObjectByPositions(System.Collections.IList positions)
		{
			if (null == positions) return null;
			if (positions.Count == 0) return null;

			int pos = (int) positions[0];
			object control;

			if (positions.Count == 1)
			{
				control = mappedTables[pos];
			}
			else
			{
				// The list is consumed in place; GetMappingPositions builds a fresh list on every
				// call.
				positions.RemoveAt(0);
				control = mappedTables[pos];	
		
				if (null != control)
					control = ((DataTable) control).MappedObjectByPositions(positions);
			}

			return control;
		}

		/// <summary>
		/// Same selection as MappedControl, typed as IControlList; for nested mapping the path
		/// comes from the parent table's GetMappingPositions.
		/// </summary>
		private Brironix.UISigma.Layout.IControlList MappedControlList
		{
			get	
			{
				Brironix.UISigma.Layout.IControlList control;

				if (_isMapping)
				{
					if (_isHierarchicalMapping)
					{
						System.Collections.IList mappingPositions = _parentTable.GetMappingPositions(_binderPositions);
						control = MappedObjectByPositions(mappingPositions) as IControlList;
					}
					else
						control = mappedTables[mappingPosition] as IControlList;
				}
				else
					control = this;

				return control;
			}
		}

		#region Overrides of System.Data.DataTable
		public override System.Data.DataTable Clone()
		{
			return base.Clone();
		}
		#endregion

		#region Implementation of IControl
		string IControl.Name
		{
			get	{ return _name; }
		}

		string IControl.Value
		{
			get
			{
				return null;
			}
			set {}
		}

		string IControl.ItemID
		{
			get { return null; }
			set {}
		}

		/// <summary>
		/// The IControl properties below share this pattern. While mapping, get and set go to the
		/// mapped copy; when no copy exists a default is returned and a set value is dropped.
		/// Otherwise the value lives in ExtendedProperties, and the change event fires only when
		/// the key was unset or the value differs.
		/// </summary>
		string IControl.ItemType
		{
			get	
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						return control.ItemType;
					else
						return string.Empty;
				}
				else
					return (string)ExtendedProperties[Brironix.UISigma.Layout.Properties.ITEMTYPE]; 
			}
			set
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						control.ItemType = value;
				}
				else
				{
					object obj = ExtendedProperties[Properties.ITEMTYPE];
					if (null == obj)
					{
						ExtendedProperties[Properties.ITEMTYPE] = value;
						OnItemTypeChanged(EventArgs.Empty);
					}
					else
					{
						if ((string)obj != value)
						{
							ExtendedProperties[Properties.ITEMTYPE] = value;
							OnItemTypeChanged(EventArgs.Empty);
						}
					}
				}
			}
		}

		string IControl.ToolTip
		{
			get
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						return control.ToolTip;
					else
						return string.Empty;
				}
				else
					return (string)ExtendedProperties[Brironix.UISigma.Layout.Properties.TOOLTIP]; 
			}
			set
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						control.ToolTip = value;
				}
				else
				{
					object obj = ExtendedProperties[Properties.TOOLTIP];
					if (null == obj)
					{
						ExtendedProperties[Properties.TOOLTIP] = value;
						OnToolTipChanged(EventArgs.Empty);
					}
					else
					{
						if ((string)obj != value)
						{
							ExtendedProperties[Properties.TOOLTIP] = value;
							OnToolTipChanged(EventArgs.Empty);
						}
					}
				}
			}
		}

		bool IControl.Visible
		{
			get	
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						return control.Visible;
					else
						return true;
				}
				else
					return (bool)ExtendedProperties[Brironix.UISigma.Layout.Properties.VISIBLE]; 
			}
			set
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						control.Visible = value;
				}
				else
				{
					object obj = ExtendedProperties[Properties.VISIBLE];
					if (null == obj)
					{
						ExtendedProperties[Properties.VISIBLE] = value;
						OnVisibleChanged(EventArgs.Empty);
					}
					else
					{
						if ((bool)obj != value)
						{
							ExtendedProperties[Properties.VISIBLE] = value;
							OnVisibleChanged(EventArgs.Empty);
						}
					}
				}
			}
		}

		bool IControl.Enabled
		{
			get
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						return control.Enabled;
					else
						return true;
				}
				else
					return (bool)ExtendedProperties[Brironix.UISigma.Layout.Properties.ENABLED]; 
			}
			set
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						control.Enabled = value;
				}
				else
				{
					object obj = ExtendedProperties[Properties.ENABLED];
					if (null == obj)
					{
						ExtendedProperties[Properties.ENABLED] = value;
						OnEnabledChanged(EventArgs.Empty);
					}
					else
					{
						if ((bool)obj != value)
						{
							ExtendedProperties[Properties.ENABLED] = value;
							OnEnabledChanged(EventArgs.Empty);
						}
					}
				}
			}
		}

		bool IControl.ReadOnly
		{
			// Unlike the other getters, an unset key reads as false here, while mapping with no
			// copy reads as true.
			get
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						return control.ReadOnly;
					else
						return true;
				}
				else
				{
					object obj = ExtendedProperties[Layout.Properties.READONLY];
					if (null != obj)
						return (bool)obj;
					else
						return false;
				}
			}
			set
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						control.ReadOnly = value;

				}
				else
				{
					object obj = ExtendedProperties[Properties.READONLY];
					if (null == obj)
					{
						ExtendedProperties[Properties.READONLY] = value;
						OnReadOnlyChanged(EventArgs.Empty);
					}
					else
					{
						if ((bool)obj != value)
						{
							ExtendedProperties[Properties.READONLY] = value;
							OnReadOnlyChanged(EventArgs.Empty);		
						}
					}
				}
			}
		}

		Brironix.UISigma.Behaviour.RequiredLevel IControl.RequiredLevel
		{
			get	
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						return control.RequiredLevel;
					else
						return Brironix.UISigma.Behaviour.RequiredLevel.Optional;
				}
				else
					return (Brironix.UISigma.Behaviour.RequiredLevel)ExtendedProperties[Layout.Properties.REQUIREDLEVEL]; 
			}
			set
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						control.RequiredLevel = value;
				}
				else
				{
					object obj = ExtendedProperties[Properties.REQUIREDLEVEL];
					if (null == obj)
					{
						ExtendedProperties[Properties.REQUIREDLEVEL] = value;
						OnRequiredLevelChanged(EventArgs.Empty);
					}
					else
					{
						if ((Brironix.UISigma.Behaviour.RequiredLevel)obj != value)
						{
							ExtendedProperties[Properties.REQUIREDLEVEL] = value;
							OnRequiredLevelChanged(EventArgs.Empty);
						}
					}
				}
			}
		}

		Brironix.UISigma.Behaviour.ValueCase IControl.ValueCase
		{
			get	
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						return control.ValueCase;
					else
						return Brironix.UISigma.Behaviour.ValueCase.None;
				}
				else
					return (Brironix.UISigma.Behaviour.ValueCase)ExtendedProperties[Layout.Properties.VALUECASE]; 
			}
			set
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						control.ValueCase = value;
				}
				else
				{
					object obj = ExtendedProperties[Properties.VALUECASE];
					if (null == obj)
					{
						ExtendedProperties[Properties.VALUECASE] = value;
						OnValueCaseChanged(EventArgs.Empty);
					}
					else
					{
						if ((Brironix.UISigma.Behaviour.ValueCase)obj != value)
						{
							ExtendedProperties[Properties.VALUECASE] = value;
							OnValueCaseChanged(EventArgs.Empty);		
						}
					}
				}
			}
		}

		object IControl.Tag
		{
			get
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						return control.Tag;
					else
						return null;
				}
				else
					return ExtendedProperties[Layout.Properties.TAG]; 
			}
			set
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						control.Tag = value;
				}
				else
				{
					object obj = ExtendedProperties[Properties.TAG];
					if (null == obj)
					{
						ExtendedProperties[Properties.TAG] = value;
						OnTagChanged(EventArgs.Empty);
					}
					else
					{
						// Objects are compared by reference, so an equal but distinct value, such
						// as a newly boxed number, still replaces the stored one and raises
						// TagChanged.
						if (obj != value)
						{
							ExtendedProperties[Properties.TAG] = value;
							OnTagChanged(EventArgs.Empty);
						}
					}
				}
			}
		}

		int IControl.MaxLength
		{
			get
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						return control.MaxLength;
					else
						return 0;
				}
				else
					return (int)ExtendedProperties[Layout.Properties.MAXLENGTH]; 
			}
			set
			{ 
				if (_isMapping)
				{
					IControl control = this.MappedControl;
					if (null != control)
						control.MaxLength = value;
				}
				else
				{
					object obj = ExtendedProperties[Properties.MAXLENGTH];
					if (null == obj)
					{
						ExtendedProperties[Properties.MAXLENGTH] = value;
						OnMaxLengthChanged(EventArgs.Empty);
					}
					else
					{
						if ((int)obj != value)
						{
							ExtendedProperties[Properties.MAXLENGTH] = value;
							OnMaxLengthChanged(EventArgs.Empty);
						}
					}
				}
			}
		}

		/// <summary>
		/// Instantiate passes this binding on to each copy, and GetMappingPositions reads the
		/// parent table's binding.
		/// </summary>
		ItemBinding IControl.Binding
		{
			get { return binding_; }
			set { binding_ = value; }
		}

		bool  IControl.Dirty
		{
			get	{ return false;	}
		}

		void IControl.Rollback(){}
		void IControl.Commit(){}

		#region visible event
		public event EventHandler VisibleChanged;
		/// <summary>
		/// Like the other On*Changed methods, handler exceptions are swallowed, and a throwing
		/// handler keeps later subscribers from running.
		/// </summary>
		protected virtual void OnVisibleChanged(EventArgs e)
		{
			if (VisibleChanged != null)
			{
				try
				{
					VisibleChanged(this, e);
				}
				catch (Exception) {}
			}
		}
		#endregion

		#region enabled event
		public event EventHandler EnabledChanged;
		protected virtual void OnEnabledChanged(EventArgs e)
		{
			if (EnabledChanged != null)
			{
				try
				{
					EnabledChanged(this, e);
				}
				catch (Exception) {}		
			}
		}
		#endregion

		#region readonly event
		public event EventHandler ReadOnlyChanged;
		protected virtual void OnReadOnlyChanged(EventArgs e)
		{
			if (ReadOnlyChanged != null)
			{
				try
				{
					ReadOnlyChanged(this, e);
				}
				catch (Exception) {}
			}
		}
		#endregion

		#region required event
		public event EventHandler RequiredLevelChanged;
		protected virtual void OnRequiredLevelChanged(EventArgs e)
		{
			if (RequiredLevelChanged != null)
			{
				try
				{
					RequiredLevelChanged(this, e);
				}
				catch (Exception) {}
			}
		}
		#endregion

		#region valuecase event
		public event EventHandler ValueCaseChanged;
		protected virtual void OnValueCaseChanged(EventArgs e)
		{
			if (ValueCaseChanged != null)
			{
				try
				{
					ValueCaseChanged(this, e);
				}
				catch (Exception) {}
			}
		}
		#endregion

		#region maxlength event
		public event EventHandler MaxLengthChanged;
		protected virtual void OnMaxLengthChanged(EventArgs e)
		{
			if (MaxLengthChanged != null)
			{
				try
				{
					MaxLengthChanged(this, e);
				}
				catch (Exception) {}
			}
		}
		#endregion

		#region itemtype event
		public event EventHandler ItemTypeChanged;
		protected virtual void OnItemTypeChanged(EventArgs e)
		{
			if (ItemTypeChanged != null)
			{
				try
				{
					ItemTypeChanged(this, e);
				}
				catch (Exception) { }
			}
		}
		#endregion

		#region tooltip event
		public event EventHandler ToolTipChanged;
		protected virtual void OnToolTipChanged(EventArgs e)
		{
			if (ToolTipChanged != null)
			{
				try
				{
					ToolTipChanged(this, e);
				}
				catch (Exception) { }
			}
		}
		#endregion

		#region tag event
		public event System.EventHandler TagChanged;
		protected virtual void OnTagChanged(System.EventArgs e)
		{
			if (TagChanged != null)
			{
				try
				{
					TagChanged(this, e);
				}
				catch (Exception) { }
			}
		}
		#endregion

		#region Value Event
		protected virtual void OnValueChanged(ValueChangedEventArgs e)
		{
			if (ValueChanged != null)
			{
				try
				{
					ValueChanged(this, e);
				}
				catch(Exception) {}
			}
		}

		public event ValueChangedEventHandler ValueChanged;
		#endregion

		#endregion


		#region Implementation of IControlList
		string IControlList.DataID
		{
			get
			{
				if (_isMapping)
				{
					IControlList controlList = this.MappedControlList;
					if (null != controlList)
						return controlList.DataID;
					else
						return string.Empty;
				}
				else
					return (string)ExtendedProperties[Layout.Properties.DATAID];
			}
			set
			{
				if (_isMapping)
				{
					IControlList controlList = this.MappedControlList;
					if (null != controlList)
						controlList.DataID = value;
				}
				else
				{
					string strValue = ExtendedProperties[Layout.Properties.DATAID] as string;
	
					if (null == strValue)
					{
						ExtendedProperties[Properties.DATAID] = value;
						OnTagChanged(EventArgs.Empty);
					}
					else
					{
						if (strValue != value)
						{
							ExtendedProperties[Properties.DATAID] = value;
							OnTagChanged(EventArgs.Empty);
						}
					}
				}
			}
		}

		/// <summary>
		/// Pushes a position path down the chain of copies: the first entry becomes the table's
		/// mappingPosition, and the rest go to the copy stored under it. Needs at least one entry.
		/// Example: [2, 5] sets this table to 2 and the copy at key 2 to 5; if no copy exists at 2,
		/// the walk stops there.
		/// </summary>
		static void SetMappingPositions(DataTable table, System.Collections.IList positions)
		{
			int pos = (int)positions[0];
			table.mappingPosition = pos;

			if (positions.Count > 1)
			{
				positions.RemoveAt(0);
				object obj = table.mappedTables[table.mappingPosition];
				if (null != obj)
					SetMappingPositions((DataTable)obj, positions);
			}
		}

		int IControlList.Position
		{
			get
			{ 
				return mappingPosition;
			}
			set
			{ 
				Tracer.Write("DataTable[" + _name + "] pos = " + value);
				if (_isMapping)
				{
					if (_isHierarchicalMapping)
					{
						// For nested copies the new position is appended after the ancestor
						// positions, so the whole path is refreshed at once. A parent without a
						// parent of its own gives no list, and the path starts empty.
						System.Collections.IList mappingPositions = _parentTable.GetMappingPositions(_binderPositions);
						if (null == mappingPositions)
							mappingPositions = new System.Collections.ArrayList();
						mappingPositions.Add(value);
						SetMappingPositions(this, mappingPositions);
					}
					else
					{
						// Flat mapping: the new position is also passed to every column, so the
						// columns point at the same copy as the table.
						mappingPosition = value;
						foreach(DataColumn c in Columns)
							c.MappingPosition = value;
					}
				}
				else
					mappingPosition = -1; 
			}
		}

		int IControlList.Count
		{
			get	
			{ 
				// -1 signals that no copy exists at the current position, distinct from an empty
				// table's 0.
				if (_isMapping)
				{
					IControlList controlList = this.MappedControlList;
					if (null != controlList)
						return controlList.Count;
					else
						return -1;
				}
				else
					return this.Rows.Count; 
			}
		}

		object IControlList.this[int index]
		{
			get	
			{ 
				if (_isMapping)
				{
					IControlList controlList = this.MappedControlList;
				if (null != controlList)
						return controlList[index];
					else
						return null;
				}
				else
					return Rows[index]; 
			}
		}

		/// <summary>
		/// NewRow builds the row through NewRowFromBuilder, so the appended row is a Row.
		/// </summary>
		void IControlList.Insert()
		{
			if (_isMapping)
			{
				IControlList controlList = this.MappedControlList;
				if (null != controlList)
					controlList.Insert();
			}
			else
			{
				System.Data.DataRow row = NewRow();
				Rows.Add(row);
			}
		}

		/// <summary>
		/// Returns the removed row; Rows.RemoveAt detaches it from the table.
		/// </summary>
		object IControlList.Remove(int index)
		{
			if (_isMapping)
			{
				IControlList controlList = this.MappedControlList;
				if (null != controlList)
					return controlList.Remove(index);
				else
					return null;
			}
			else
			{
				System.Data.DataRow row = Rows[index];
				Rows.RemoveAt(index);
				return row;
			}
		}

		protected override void OnRowDeleted(System.Data.DataRowChangeEventArgs e)
		{
			base.OnRowDeleted (e);
		}

		public bool EnableAcceptChanges
		{
			get { return enableAcceptChanges; }
			set { enableAcceptChanges = value; }
		}

		/// <summary>
		/// When EnableAcceptChanges is false, pending row changes are left unaccepted.
		/// </summary>
		void IControlList.Accept()
		{
			if (_isMapping)
			{
				IControlList controlList = this.MappedControlList;
				if (null != controlList)
					controlList.Accept();
			}
			else
			{
				if (enableAcceptChanges) 
					AcceptChanges();
			}
		}
		#endregion

		#region Implementation of System.Collections.IEnumerable
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return null;
		}
		#endregion
		#region Implementation of System.Collections.ICollection
		int System.Collections.ICollection.Count
		{
			get { return 0; }
		}

		bool System.Collections.ICollection.IsSynchronized
		{
			get { return false; }
		}

		object System.Collections.ICollection.SyncRoot
		{
			get { return null; }
		}

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
		}
		#endregion
		#region Implementation of IControlSetList

		IBinder _binder = null;
		Brironix.UISigma.Behaviour.IItemSetList _itemSetList= null;
		IControlSet _parent = null;
		/// <summary>
		/// Null for a top-level table; CopyProto copies it onto each nested copy.
		/// </summary>
		DataTable _parentTable = null;

		/// <summary>
		/// A DataRow that also serves as a control set, so each row of this table can be handed out
		/// through IControlSetList.
		/// </summary>
		private class Row : System.Data.DataRow, IControlSet
		{
			Brironix.UISigma.Behaviour.IItemSet _itemSet;
			int _index = -1;

			public Row(System.Data.DataRowBuilder builder) : base(builder)
			{
			}

			#region Implementation of IDisposable
			void IDisposable.Dispose()
			{
			}
			#endregion
			#region Implementation of IObject
			/// <summary>
			/// Name is the index in brackets, and PathName prefixes it with the parent list and a
			/// backslash.
			/// </summary>
			string Brironix.UISigma.IObject.Name
			{
				get	{ return "[" + (this as IControlSet).Index + "]"; }
			}

			string Brironix.UISigma.IObject.PathName
			{
				get { return (this as IControlSet).Parent + @"\" + (this as Brironix.UISigma.IObject).Name; }
			}

			ITransaction Brironix.UISigma.IObject.StateTransaction
			{
				get { return null; }
			}

			ITransaction Brironix.UISigma.IObject.ActionTransaction
			{
				get	{ return null; }
			}
			#endregion
			#region Implementation of IEnumerable
			System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
			{
				return ItemArray.GetEnumerator();
			}
			#endregion
			#region Implementation of ICollection
			int System.Collections.ICollection.Count
			{
				get { return 0; }
			}

			bool System.Collections.ICollection.IsSynchronized
			{
				get { return ItemArray.IsSynchronized; }
			}

			object System.Collections.ICollection.SyncRoot
			{
				get { return ItemArray.SyncRoot; }
			}

			void System.Collections.ICollection.CopyTo(Array array, int index)
			{
				ItemArray.CopyTo(array, index);
			}

			#endregion
			#region Implementation of IObjects
			Brironix.UISigma.IObject Brironix.UISigma.IObjects.this[string name]
			{
				get { return null; }
			}

			void Brironix.UISigma.IObjects.Insert(Brironix.UISigma.IObject val, Brironix.UISigma.IObject before)
			{
			}
			#endregion
			#region Implementation of IControlSet
			int IControlSet.Index
			{
				get	{ return _index; }
			}

			Brironix.UISigma.Behaviour.IItemSet IControlSet.ItemSet
			{
				get	{ return _itemSet; }
			}

			IControlSetList IControlSet.Parent
			{
				// The owning table acts as the parent list of each row.
				get	{ return this.Table as IControlSetList; }
			}

			/// <summary>
			/// Example: columns A and B holding 1 and x give A = '1' and B = 'x' on separate lines,
			/// with no trailing newline.
			/// </summary>
			string IControlSet.Dump()
			{
				string dump = string.Empty;
				foreach(System.Data.DataColumn column in Table.Columns)
				{
					if (dump != string.Empty)
						dump += "\n";
					dump += column.ColumnName;
					dump += " = " + "'" + this[column] + "'";
				}

				return dump;
			}

			void IControlSet.Update(bool updateItems)
			{
			}

			IControlSet IControlSet.Instantiate(IControlSetList parent, Brironix.UISigma.Behaviour.IItemSet itemSet)
			{
				return null;
			}
			#endregion
		}


		IBinder IControlSetList.Binder
		{
			get
			{
				return _binder;
			}
			set
			{
				_binder = value;
			}
		}

		Brironix.UISigma.Behaviour.IItemSetList IControlSetList.ItemSetList
		{
			get
			{
				return _itemSetList;
			}
		}

		IControlSet IControlSetList.Parent
		{
			get
			{
				return _parent;
			}
		}

		/// <summary>
		/// Rows are Row instances, so the cast yields the control set at that position; an
		/// out-of-range position throws from Rows.
		/// </summary>
		IControlSet IControlSetList.this[int position]
		{
			get
			{
				return Rows[position] as IControlSet;
			}
		}

		IControlSet IControlSetList.this[Brironix.UISigma.Behaviour.IItemSet itemSet]
		{
			get
			{
				return null;
			}
		}
		IControlSet IControlSetList.ProtoControlSet
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// itemSet must be non-null. With before given, the new row is inserted at that set's
		/// index, so it lands just ahead of it, and a before that is not in this table throws.
		/// Without before, the row is appended.
		/// </summary>
		IControlSet IControlSetList.CreateControlSet(IControlSet before, Brironix.UISigma.Behaviour.IItemSet itemSet)
		{
			if (null == itemSet)
				throw new ArgumentNullException("itemSet");

			System.Data.DataRow row = NewRow();

			if (null != before)
			{
				int index = (this as IControlSetList).IndexOf(before);
				if (index == -1)
					throw new ArgumentException("before is invalid");

				Rows.InsertAt(row, index);
			}
			else
				this.Rows.Add(row);

			return row as IControlSet;
		}

		void IControlSetList.Remove(IControlSet val)
		{
		}

		IControlSet IControlSetList.Remove(int position)
		{
			return null;
		}

		/// <summary>
		/// Linear scan by reference identity in Rows order; -1 when the set is not found.
		/// </summary>
		int IControlSetList.IndexOf(IControlSet val)
		{
			int index = 0;
			foreach(IControlSet set in Rows)
			{
				if (object.ReferenceEquals(set, val))
					return index;

				index ++;
			}

			return -1;
		}

		void IControlSetList.Update(bool updateItems)
		{
		}

		ILayout IControlSetList.Layout
		{
			get
			{
				return null;
			}
		}

		string IControlSetList.Dump()
		{
			return string.Empty;
		}

		IControlSetList IControlSetList.Instantiate(IControlSet parent)
		{
			return null;
		}

		internal DataTable ParentTable
		{
			get	{ return _parentTable; }
		}
		#endregion

		protected override System.Data.DataRow NewRowFromBuilder(System.Data.DataRowBuilder builder)
		{
			// Rows are created as the nested Row type so that each DataRow also serves as an
			// IControlSet.
			return new Row(builder);
		}

		
	}
}
