/*
 * Turns a System.Data.DataColumn into a UI control. The column's cell in the row at the current
 * position is the control's value, and settings such as Visible, Enabled, ReadOnly, ToolTip and
 * MaxLength are kept in the column's ExtendedProperties under the key names held in Properties. A
 * column can also act as a mapping: once Add has registered other columns by position, most
 * IControl and IControlList members forward to the column picked by mappingPosition or, in
 * hierarchical mode, by walking the table's mapping positions. Setters raise their change event
 * when a value is first stored or when it differs from the stored one. The file also holds
 * event-argument classes, delegates, enums, and the Utilities helper that copies values between a
 * control and the item of its binding.
 */
namespace Brironix.UISigma.Layout
{
	using System;

	/// <summary>
	/// The position field is the index of the row whose cell this column reads and writes, and -1
	/// means no row. Row() turns the position into a DataRow. Both Value getters put the position
	/// back to -1 when they find that row detached, so that later reads return null until a new
	/// position is set.
	/// </summary>
	public class DataColumn : System.Data.DataColumn, IControlList, IControl, IProtoControl, IMyControl, Brironix.UISigma.IObject, IDisposable
	{
		public event System.EventHandler VisibleChanged ;
		public event System.EventHandler EnabledChanged ;
		public event System.EventHandler ReadOnlyChanged ;
		public event System.EventHandler RequiredLevelChanged ;
		public event System.EventHandler ValueCaseChanged ;
		public event System.EventHandler MaxLengthChanged ;
		public event System.EventHandler ItemIDChanged ;
		public event System.EventHandler ItemTypeChanged ;
		public event System.EventHandler ToolTipChanged ;
		public event System.EventHandler TagChanged ;
		public event ControlValidateEventHandler ValidateEvent;

		/// <summary>
		/// Handlers are stored per row position in valueChangedHandlers. A handler added while
		/// position is 2 is only called for changes made while position is 2 again. While position
		/// is -1 the add stores nothing.
		/// </summary>
		public event Brironix.UISigma.Layout.ValueChangedEventHandler ValueChanged
		{
			add
			{
				if (position != -1)
				{
					System.Delegate handler = valueChangedHandlers[position] as System.Delegate;
					// A second handler for the same position is merged into that position's
					// multicast delegate instead of being added under a new key, because
					// Hashtable.Add throws on a duplicate key.
					if (handler != null)
						valueChangedHandlers[position] = System.Delegate.Combine(handler, value);
					else
						valueChangedHandlers.Add(position, value);
				}
			}
			// Removal looks up the current position, so it only finds a handler if position still
			// has the value it had when the handler was added.
			remove
			{
				// The handler leaves the position's combined delegate; the entry goes with the last one.
				System.Delegate handler = System.Delegate.Remove(valueChangedHandlers[position] as System.Delegate, value);
				if (handler == null)
					valueChangedHandlers.Remove(position);
				else
					valueChangedHandlers[position] = handler;
			}
		}


		/// <summary>
		/// Both constructors create the Properties object for this column. All other fields keep
		/// their initializers, so a new column starts as a proto control with position -1 and with
		/// no mapping.
		/// </summary>
		public DataColumn()
		{
			_properties = new Brironix.UISigma.Properties(this);
		}

		public DataColumn(string name):base(name)
		{
			_properties = new Brironix.UISigma.Properties(this);
		}

		#region IProtoControl MEMBERS
		bool IProtoControl.IsProto()
		{
			return isproto_;
		}

		/// <summary>
		/// Instantiate and CopyProto both require isproto_ and return a shallow MemberwiseClone.
		/// The copy therefore shares the _properties object, the valueChangedHandlers table and the
		/// mappedColumns dictionary with the prototype, and keeps its position.
		/// </summary>
		object IProtoControl.Instantiate()
		{
			if (! isproto_)
				throw new System.InvalidOperationException(this.GetType().Name + "[" + this.GetHashCode() + "] is not a proto control");

			return this.MemberwiseClone();
		}

		IProtoControl IProtoControl.CopyProto()
		{
			if (! isproto_)
				throw new System.InvalidOperationException(this.GetType().Name + "[" + this.GetHashCode() + "] is not a proto control");

			return this.MemberwiseClone() as IProtoControl;
		}
		#endregion

		#region IObject MEMBERS
		/// <summary>
		/// Name and PathName both return ColumnName. The column carries no transactions, so both
		/// transaction properties return null.
		/// </summary>
		string Brironix.UISigma.IObject.Name
		{
			get
			{
				return ColumnName;
			}
		}

		string Brironix.UISigma.IObject.PathName
		{
			get
			{
				return ColumnName;
			}
		}

		Brironix.UISigma.ITransaction Brironix.UISigma.IObject.StateTransaction
		{
			get
			{
				return null;
			}
		}

		Brironix.UISigma.ITransaction Brironix.UISigma.IObject.ActionTransaction
		{
			get
			{
				return null;
			}
		}
		#endregion


		#region IMyControl MEMBERS
		Brironix.UISigma.IProperties IMyControl.Properties
		{
			get
			{
				return _properties;
			}
		}

		ControlState IMyControl.State
		{
			get
			{
				return _state;
			}
		}

		/// <summary>
		/// Reads this column's cell in the row at position. When there is no row the result is
		/// null. A cell that is not a string, such as DBNull.Value, also gives null because of the
		/// as cast.
		/// </summary>
		object IMyControl.Value
		{
			get
			{
				System.Data.DataRow myRow = Row();
				if (myRow == null)
					return null;

				// A detached row is no longer in the table, so position cannot point at it. The
				// position drops to -1 and every later read returns null until Position is set
				// again.
				if (myRow.RowState == System.Data.DataRowState.Detached)
				{
					position = -1;
					return null;
				}
				else
					return myRow[this] as string;
			}

			// Needs a current row: Row() returns null when position is -1 or past the row count,
			// and the indexing below then throws. Writes made through this setter do not call
			// OnValueChanged.
			set
			{
				System.Data.DataRow myRow = this.Row();
				string oldValue = myRow[this] as string;
				// The string operator compares contents, so writing "abc" over "abc" does nothing.
				// A cell that is not a string reads as null, and any non-null value then counts as
				// a change.
				if (oldValue != (string)value)
				{
					myRow.BeginEdit();
					myRow[this] = value;
					// AcceptChanges ends the edit opened by BeginEdit and commits it at once, so
					// the row goes back to Unchanged and keeps no pending original value.
					myRow.AcceptChanges();
				}
			}
		}

		bool IMyControl.AutoUpdate
		{
			get
			{
				return true;
			}
		}

		ILayout IMyControl.Layout
		{
			get
			{
				return null;
			}
		}

		IControlSet IMyControl.ControlSet
		{
			get
			{
				return _controlSet;
			}
			set
			{
				_controlSet = value;
			}
		}

		Brironix.UISigma.Layout.IBinding IMyControl.Binding
		{
			get
			{
				return myControlBinding_;
			}
			set
			{
				myControlBinding_ = value;
			}
		}

		Brironix.UISigma.Behaviour.IItem IMyControl.Item
		{
			get
			{
				return _item;
			}
			set
			{
				_item = value;
			}
		}

		/// <summary>
		/// Exceptions from validate handlers are caught and passed to Tracer.Write, so they never
		/// reach the caller. A throwing handler still stops the handlers after it in the same
		/// multicast delegate.
		/// </summary>
		protected void RaiseValidateEvent(ControlValidateEventArgs e)
		{
			if (this.ValidateEvent != null)
			{
				try
				{
					this.ValidateEvent(this,e);
				}
				catch(Exception exc)
				{
					Tracer.Write(exc);
				}
			}
		}

		/// <summary>
		/// Needs a binding. With updateItem true, the binding's item receives this control's Value;
		/// otherwise the item's value is put into the control.
		/// </summary>
		void IMyControl.Update(bool updateItem)
		{
			Utilities.Update(this, updateItem);
		}

		Brironix.UISigma.Layout.IPosition IMyControl.Position
		{
			get
			{
				return null;
			}
		}

		string IMyControl.Dump()
		{
			return Utilities.Dump(this);
		}

		/// <summary>
		/// Attaches the column to the given control set and returns this same object, not a copy as
		/// IProtoControl.Instantiate does.
		/// </summary>
		IMyControl IMyControl.Instantiate(IControlSet parent)
		{
			this._controlSet = parent;
			return this;
		}

		/// <summary>
		/// Forwards to the public Dispose that DataColumn inherits from MarshalByValueComponent.
		/// </summary>
		void IDisposable.Dispose()
		{
			Dispose();
		}
		#endregion

		#region IControl MEMBERS
		string IControl.Name
		{
			get
			{
				return ColumnName;
			}
		}

		/// <summary>
		/// In mapping mode the value comes from the mapped control, or is an empty string when none
		/// is found. Otherwise the current row is read exactly as in IMyControl.Value.
		/// </summary>
		string IControl.Value
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl == null)
						return string.Empty;

					return myControl.Value;
				}

				System.Data.DataRow myRow = this.Row();
				if (myRow == null)
					return null;

				if (myRow.RowState == System.Data.DataRowState.Detached)
				{
					// Same reset as in IMyControl.Value.
					position = -1;
					return null;
				}
				else
					return myRow[this] as string;

			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.Value = value;

					return;
				}

				System.Data.DataRow myRow = this.Row();

				string oldValue = myRow[this] as string;
				if (oldValue != (string)value)
				{
					myRow.BeginEdit();
					myRow[this] = value;
					myRow.AcceptChanges();
					// The cell is written and committed before OnValueChanged runs, so handlers
					// that read the column see the new value. The event arguments carry the old
					// string and the new value.
					OnValueChanged(oldValue,value);
				}
			}
		}

		string IControl.ItemID
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl == null)
						return string.Empty;

					return myControl.ItemID;
				}

				// Returns the raw ExtendedProperties entry, so an ItemID that was never set comes
				// back as null.
				return (string) ExtendedProperties[Properties.ITEMID];
			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.ItemID = value;

					return;
				}

				// If not already here add it with this value
				object itemId = ExtendedProperties[Properties.ITEMID];
				if (itemId == null)
				{
					ExtendedProperties[Properties.ITEMID] = value;
					OnItemIDChanged(System.EventArgs.Empty);
					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if ((string)itemId != value)
				{
					ExtendedProperties[Properties.ITEMID] = value;
					OnItemIDChanged(System.EventArgs.Empty);
				}
			}
		}

		string IControl.ItemType
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl == null)
						return string.Empty;

					return myControl.ItemType;
				}

				return (string) ExtendedProperties[Properties.ITEMTYPE];
			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.ItemType = value;

					return;
				}

				// If not already here add it with this value
				object itemType = ExtendedProperties[Properties.ITEMTYPE];
				if (itemType == null)
				{
					ExtendedProperties[Properties.ITEMTYPE] = value;
					OnItemTypeChanged(System.EventArgs.Empty);

					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if ((string)itemType != value)
				{
					ExtendedProperties[Properties.ITEMTYPE] = value;
					OnItemTypeChanged(System.EventArgs.Empty);
				}
			}
		}

		string IControl.ToolTip
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl == null)
						return string.Empty;

					return myControl.ToolTip;
				}

				return (string) ExtendedProperties[Properties.TOOLTIP];
			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.ToolTip = value;

					return;
				}

				// If not already here add it with this value
				object toolTip = ExtendedProperties[Properties.TOOLTIP];
				if (toolTip == null)
				{
					ExtendedProperties[Properties.TOOLTIP] = value;
					OnToolTipChanged(System.EventArgs.Empty);

					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if ((string)toolTip != value)
				{
					ExtendedProperties[Properties.TOOLTIP] = value;

					OnToolTipChanged(System.EventArgs.Empty);
				}
			}
		}

		bool IControl.Visible
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					// With no mapped control found, Visible reports true. Enabled and ReadOnly
					// fall back to true in the same way.
					if (myControl == null)
						return true;

					return myControl.Visible;
				}

				// The (bool) unboxing needs the Visible entry to have been set first, since a
				// missing entry is null. Enabled, ReadOnly, RequiredLevel, ValueCase and MaxLength
				// have the same precondition.
				return (bool) ExtendedProperties[Properties.VISIBLE];
			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.Visible = value;

					return;
				}

				// If not already here add it with this value
				object visible = ExtendedProperties[Properties.VISIBLE];
				if (visible == null)
				{
					ExtendedProperties[Properties.VISIBLE] = value;
					OnVisibleChanged(System.EventArgs.Empty);

					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if ((bool)visible != value)
				{
					ExtendedProperties[Properties.VISIBLE] = value;

					OnVisibleChanged(System.EventArgs.Empty);
				}
			}
		}

		bool IControl.Enabled
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl == null)
						return true;

					return myControl.Enabled;
				}

				return (bool) ExtendedProperties[Properties.ENABLED];
			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.Enabled = value;

					return;
				}

				// If not already here add it with this value
				object enabled = ExtendedProperties[Properties.ENABLED];
				if (enabled == null)
				{
					ExtendedProperties[Properties.ENABLED] = value;
					OnEnabledChanged(System.EventArgs.Empty);

					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if ((bool)enabled != value)
				{
					ExtendedProperties[Properties.ENABLED] = value;

					OnEnabledChanged(System.EventArgs.Empty);
				}
			}
		}

		bool IControl.ReadOnly
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl == null)
						return true;

					return myControl.ReadOnly;
				}

				return (bool) ExtendedProperties[Properties.READONLY];
			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.ReadOnly = value;

					return;
				}

				// If not already here add it with this value
				object readOnly = ExtendedProperties[Properties.READONLY];
				if (readOnly == null)
				{
					ExtendedProperties[Properties.READONLY] = value;
					OnReadOnlyChanged(System.EventArgs.Empty);

					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if ((bool)readOnly != value)
				{
					ExtendedProperties[Properties.READONLY] = value;

					OnReadOnlyChanged(System.EventArgs.Empty);
				}
			}
		}

		Brironix.UISigma.Behaviour.RequiredLevel IControl.RequiredLevel
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					// The fallbacks when no mapped control is found are Optional here,
					// ValueCase.None for ValueCase and 0 for MaxLength.
					if (myControl == null)
						return Brironix.UISigma.Behaviour.RequiredLevel.Optional;

					return myControl.RequiredLevel;
				}

				return (Brironix.UISigma.Behaviour.RequiredLevel) ExtendedProperties[Properties.REQUIREDLEVEL];
			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.RequiredLevel = value;

					return;
				}

				// If not already here add it with this value
				object requiredLevel = ExtendedProperties[Properties.REQUIREDLEVEL];
				if (requiredLevel == null)
				{
					ExtendedProperties[Properties.REQUIREDLEVEL] = value;
					OnRequiredLevelChanged(System.EventArgs.Empty);

					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if ((Brironix.UISigma.Behaviour.RequiredLevel)requiredLevel != value)
				{
					ExtendedProperties[Properties.REQUIREDLEVEL] = value;

					OnRequiredLevelChanged(System.EventArgs.Empty);
				}
			}
		}

		Brironix.UISigma.Behaviour.ValueCase IControl.ValueCase
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl == null)
						return Brironix.UISigma.Behaviour.ValueCase.None;

					return myControl.ValueCase;
				}

				return (Brironix.UISigma.Behaviour.ValueCase) ExtendedProperties[Properties.VALUECASE];
			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.ValueCase = value;

					return;
				}

				// If not already here add it with this value
				object valueCase = ExtendedProperties[Properties.VALUECASE];
				if (valueCase == null)
				{
					ExtendedProperties[Properties.VALUECASE] = value;
					OnValueCaseChanged(System.EventArgs.Empty);

					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if ((Brironix.UISigma.Behaviour.ValueCase)valueCase != value)
				{
					ExtendedProperties[Properties.VALUECASE] = value;

					OnValueCaseChanged(System.EventArgs.Empty);
				}
			}		
		}
		
		object IControl.Tag
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl == null)
						return null;

					return myControl.Tag;
				}

				return ExtendedProperties[Properties.TAG];
			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.Tag = value;

					return;
				}

				// If not already here add it with this value
				object tag = ExtendedProperties[Properties.TAG];
				if (tag == null)
				{
					ExtendedProperties[Properties.TAG] = value;
					OnTagChanged(System.EventArgs.Empty);

					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if (tag != value)
				{
					ExtendedProperties[Properties.TAG] = value;

					OnTagChanged(System.EventArgs.Empty);
				}
			}
		}

		int IControl.MaxLength
		{
			get
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl == null)
						return 0;

					return myControl.MaxLength;
				}

				return (int) ExtendedProperties[Properties.MAXLENGTH];
			}

			set
			{
				if (_isMapping)
				{
					IControl myControl = MappedControl;

					if (myControl != null)
						myControl.MaxLength = value;

					return;
				}

				// If not already here add it with this value
				object maxLength = ExtendedProperties[Properties.MAXLENGTH];
				if (maxLength == null)
				{
					ExtendedProperties[Properties.MAXLENGTH] = value;
					OnMaxLengthChanged(System.EventArgs.Empty);

					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if ((int)maxLength != value)
				{
					ExtendedProperties[Properties.MAXLENGTH] = value;

					OnMaxLengthChanged(System.EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// IControl.Binding and IMyControl.Binding use two separate fields, binding_ and
		/// myControlBinding_. Utilities.Update reads only the IMyControl one.
		/// </summary>
		ItemBinding IControl.Binding
		{
			get
			{
				return binding_;
			}
			set
			{
				binding_ = value;

			}
		}

		/// <summary>
		/// Dirty always reports false, and Rollback and Commit do nothing. Cell writes made through
		/// the Value setters are already committed by AcceptChanges.
		/// </summary>
		bool IControl.Dirty
		{
			get
			{
				return false;
			}
		}

		void IControl.Rollback()
		{
		}

		void IControl.Commit()
		{
		}
		#endregion

		#region Protected Code
		/// <summary>
		/// Each On...Changed method raises its event and throws away any exception, so a failing
		/// listener cannot break the property setter that called it. A throw still skips the
		/// listeners after it in the invocation list.
		/// </summary>
		protected virtual void OnVisibleChanged(System.EventArgs e)
		{
			if (VisibleChanged != null)
			{
				try
				{
					VisibleChanged(this, e);
				}
				catch (System.Exception)
				{
				}
			}
		}

		protected virtual void OnEnabledChanged(System.EventArgs e)
		{
			if (EnabledChanged != null)
			{
				try
				{
					EnabledChanged(this, e);
				}
				catch (System.Exception)
				{
				}
			}
		}

		protected virtual void OnReadOnlyChanged(System.EventArgs e)
		{
			if (ReadOnlyChanged != null)
			{
				try
				{
					ReadOnlyChanged(this, e);
				}
				catch (System.Exception)
				{
				}
			}
		}

		protected virtual void OnRequiredLevelChanged(System.EventArgs e)
		{
			if (RequiredLevelChanged != null)
			{
				try
				{
					RequiredLevelChanged(this, e);
				}
				catch (System.Exception)
				{
				}
			}
		}

		protected virtual void OnValueCaseChanged(System.EventArgs e)
		{
			if (ValueCaseChanged != null)
			{
				try
				{
					ValueCaseChanged(this, e);
				}
				catch (System.Exception)
				{
				}
			}
		}

		protected virtual void OnMaxLengthChanged(System.EventArgs e)
		{
			if (MaxLengthChanged != null)
			{
				try
				{
					MaxLengthChanged(this, e);
				}
				catch (System.Exception)
				{
				}
			}
		}

		protected virtual void OnItemIDChanged(System.EventArgs e)
		{
			if (ItemIDChanged != null)
			{
				try
				{
					ItemIDChanged(this, e);
				}
				catch (System.Exception)
				{
				}
			}
		}

		protected virtual void OnItemTypeChanged(System.EventArgs e)
		{
			if (ItemTypeChanged != null)
			{
				try
				{
					ItemTypeChanged(this, e);
				}
				catch (System.Exception)
				{
				}
			}
		}

		protected virtual void OnToolTipChanged(System.EventArgs e)
		{
			if (ToolTipChanged != null)
			{
				try
				{
					ToolTipChanged(this, e);
				}
				catch (System.Exception)
				{
				}
			}
		}

		protected virtual void OnTagChanged(System.EventArgs e)
		{
			if (TagChanged != null)
			{
				try
				{
					TagChanged(this, e);
				}
				catch (System.Exception)
				{
				}
			}
		}

		/// <summary>
		/// Looks up the handler chain stored for the current position and calls it through
		/// DynamicInvoke with this and a ValueChangedEventArgs holding the old value, the new value
		/// and the position. DynamicInvoke wraps handler exceptions in TargetInvocationException,
		/// and the bare catch drops them.
		/// </summary>
		protected virtual void OnValueChanged(object oldValue, object newValue)
		{
			System.Delegate handler = valueChangedHandlers[position] as System.Delegate;
			if (handler != null)
			{
				ValueChangedEventArgs e = new ValueChangedEventArgs(oldValue,newValue,position);
				try
				{
					handler.DynamicInvoke(new object[]{this,e});
				}
				catch
				{
				}
			}
		}
		#endregion

		#region IControlList MEMBERS
		string IControlList.DataID
		{
			get
			{
				if (_isMapping)
				{
					IControlList myControl = MappedControlList;

					if (myControl == null)
						return string.Empty;

					return myControl.DataID;
				}

				return (string) ExtendedProperties[Properties.DATAID];
			}

			set
			{
				if (_isMapping)
				{
					IControlList myControl = MappedControlList;

					if (myControl != null)
						myControl.DataID = value;

					return;
				}

				// If not already here add it with this value
				string dataId = ExtendedProperties[Properties.DATAID] as string;
				if (dataId == null)
				{
					ExtendedProperties[Properties.DATAID] = value;
					OnTagChanged(System.EventArgs.Empty);

					return;
				}

				// Otherwise, check that were not the same and then run the old logic
				if (dataId != value)
				{
					ExtendedProperties[Properties.DATAID] = value;

					OnTagChanged(System.EventArgs.Empty);
				}
			}
		}
		#endregion

		#region IControlList subroutine MEMBERS
		/// <summary>
		/// The row at the list position. A position at or past the row count gives null instead of
		/// throwing.
		/// </summary>
		private System.Data.DataRow Row()
		{
			if (position == -1 || position >= Table.Rows.Count)
				return null;

			return Table.Rows[position];
		}

		/// <summary>
		/// Write-only. It chooses which entry of mappedColumns non-hierarchical forwarding uses.
		/// The default -1 finds a column only if Add was called with pos -1; otherwise the lookup
		/// gives null and the members fall back to their default values.
		/// </summary>
		internal int MappingPosition
		{
			set
			{
				mappingPosition = value;
			}
		}
		#endregion

		#region IControlList Position MEMBERS
		/// <summary>
		/// Setting Position changes the row that Value reads and writes, and also which handler
		/// chain OnValueChanged and the ValueChanged accessors use. The value is not range-checked
		/// here.
		/// </summary>
		int IControlList.Position
		{
			get
			{
				if (_isMapping)
				{
					IControlList myControlList = MappedControlList;

					if (myControlList == null)
						return -1; 

					return myControlList.Position;
				}

				return position;
			}
			set
			{
				if (_isMapping)
				{
					IControlList myControlList = MappedControlList;

					if (myControlList != null)
						myControlList.Position = value;

					return;
				}

				position = value;
			}
		}
		#endregion

		#region IControlList Count MEMBERS
		int IControlList.Count
		{
			get
			{
				if (_isMapping)
				{
					IControlList myControlList = MappedControlList;

					if (myControlList == null)
						return 0;

					return myControlList.Count;
				}

				// Counts every row in the table's Rows collection, including rows whose RowState
				// is Deleted.
				return Table.Rows.Count;
			}
		}
		#endregion

		#region IControlList Indexer MEMBERS
		object IControlList.this[int index]
		{
			get
			{
				if (_isMapping)
				{
					IControlList myControl = MappedControlList;

					if (myControl == null)
						return null;

					return myControl[index];
				}

				// Returns the raw cell object, which can be DBNull.Value, not the string-or-null
				// that Value gives. An index outside the rows throws from DataRowCollection.
				return Table.Rows[index][this];
			}
		}
		#endregion

		#region IControlList Insert,Remove,Accept MEMBERS
		/// <summary>
		/// Insert, Remove and Accept do nothing, and Remove always returns null.
		/// </summary>
		void IControlList.Insert()
		{
		}

		object IControlList.Remove(int index)
		{
			return null;
		}

		void IControlList.Accept()
		{
		}
		#endregion


		private Brironix.UISigma.IProperties _properties;
		/// <summary>
		/// Starts true. Instantiate and CopyProto throw unless it is true.
		/// </summary>
		private bool isproto_ = true;
		private ControlState _state = ControlState.Initial;
		private IControlSet _controlSet = null;
		private Brironix.UISigma.Behaviour.IItem _item = null;
		private ItemBinding binding_ = null;

		private string oldValue = string.Empty;
		/// <summary>
		/// Keys are boxed row positions and values are the combined ValueChanged delegates for that
		/// position.
		/// </summary>
		private System.Collections.Hashtable valueChangedHandlers = new System.Collections.Hashtable();
		private IBinding myControlBinding_;

		#region Mapping Private Code
		private int mappingPosition = -1;
		private int position = -1;
		/// <summary>
		/// Turned on by Add. From then on the forwarding members answer for the mapped column
		/// instead of for this one.
		/// </summary>
		private bool _isMapping = false;
		private bool _isHierarchicalMapping = false;
		/// <summary>
		/// Maps an int position to the DataColumn registered for it by Add.
		/// </summary>
		private System.Collections.IDictionary mappedColumns = new System.Collections.Hashtable();

		internal bool HierarchicalMapping
		{
			set
			{
				_isHierarchicalMapping = value;
			}
		}

		/// <summary>
		/// Registering any column turns this column into a mapping. A second Add with the same pos
		/// replaces the earlier column instead of throwing.
		/// </summary>
		internal void Add(int pos, Brironix.UISigma.Layout.DataColumn col)
		{
			_isMapping = true;
			if (mappedColumns.Contains(pos))
				mappedColumns[pos] = col;
			else
				mappedColumns.Add(pos,col);
		}

		/// <summary>
		/// Chooses the forwarding target. In hierarchical mode it walks the table's mapping
		/// positions; otherwise it looks up mappingPosition. A missing key gives null, which
		/// callers turn into their fallback values. When the column is not mapping, it returns
		/// itself.
		/// </summary>
		private IControl MappedControl
		{
			get
			{
				IControl myControl;
				if (_isMapping)
				{
					if (_isHierarchicalMapping)
					{
						System.Collections.IList positions = MappingPositions;
						myControl = MappedObjectByPositions(positions) as IControl;
					}
					else
						myControl = mappedColumns[mappingPosition] as IControl;
				}
				else
					myControl = this;

				return myControl;
			}
		}

		private IControlList MappedControlList
		{
			get
			{
				IControlList myControl;
				if (_isMapping)
				{
					if (_isHierarchicalMapping)
					{
						System.Collections.IList positions = MappingPositions;
						myControl = MappedObjectByPositions(positions) as IControlList;
					}
					else
						myControl = mappedColumns[mappingPosition] as IControlList;
				}
				else
					myControl = this;

				return myControl;
			}
		}

		/// <summary>
		/// Walks nested mappings one level per list entry, and it removes entries from the list it
		/// is given. Example: for [2, 0] it removes 2, takes mappedColumns[2], and asks that column
		/// with [0], which returns that column's mappedColumns[0]. An empty list, a null list or a
		/// missing key gives null.
		/// </summary>
		private object MappedObjectByPositions(System.Collections.IList positions)
		{
			if (positions == null)
				return null;

			if (positions.Count == 0)
				return null;

			int firstPos = (int)positions[0];

			object col;
			if (positions.Count == 1)
			{
				// This is the column
				col = mappedColumns[firstPos];
			}
			else
			{
				positions.RemoveAt(0);
				col = mappedColumns[firstPos];
				if (col != null)
					col = ((Brironix.UISigma.Layout.DataColumn)col).MappedObjectByPositions(positions);
			}

			return col;
		}

		/// <summary>
		/// Passes the positions on to the owning Brironix.UISigma.Layout.DataTable, which keeps
		/// them.
		/// </summary>
		internal void StoreBinderPositions(System.Collections.IDictionary positions)
		{
			Table.StoreBinderPositions(positions);
		}

		/// <summary>
		/// Asks the table for a new list on each read. That list is what MappedObjectByPositions
		/// shortens as it walks.
		/// </summary>
		protected System.Collections.IList MappingPositions 
		{
			get
			{
				return Table.GetMappingPositions(null);
			}
		}

		/// <summary>
		/// The cast means the column must belong to a Brironix.UISigma.Layout.DataTable. In any
		/// other DataTable, every member that reads Table throws InvalidCastException.
		/// </summary>
		protected Brironix.UISigma.Layout.DataTable Table
		{
			get
			{
				return (Brironix.UISigma.Layout.DataTable)base.Table;
			}
		}

		#endregion
	}

	// Class for the ControlBindingDone event args
	public class ControlBindingDoneArgs : System.EventArgs
	{
		public bool DataChanged;
		public ControlBindingDoneArgs(bool dataChanged)
		{
			DataChanged = dataChanged;
		}

		private ControlBindingDoneArgs(){}

		public static ControlBindingDoneArgs Empty
		{
			get
			{
				return empty;
			}
		}

		/// <summary>
		/// Empty is one shared instance built by the private constructor, so its DataChanged is
		/// false.
		/// </summary>
		private static ControlBindingDoneArgs empty = new ControlBindingDoneArgs();
	}
	// Delegate for BindingDone event
	public delegate void ControlBindingDoneHandler(object sender, ControlBindingDoneArgs e);

	public delegate void ControlEventHandler(IMyControl sender);


	public enum ControlState { Initial, Ready, Editing, Validating};


	public class ControlValidateEventArgs : System.EventArgs
	{
		public static ControlValidateEventArgs Empty
		{
			get
			{
				return _empty;
			}
		}

		public ControlValidateEventArgs()
		{

		}

		/// <summary>
		/// The shared Empty instance. The class carries no data of its own.
		/// </summary>
		private static ControlValidateEventArgs _empty = new ControlValidateEventArgs();

	}

	public delegate void ControlValidateEventHandler(IMyControl sender, ControlValidateEventArgs e);
		

	public enum Direction
	{
		/// <summary>
		/// The numbers are set explicitly, so stored or cast integers keep their meaning if the
		/// members are reordered.
		/// </summary>
		In = 0,
		Out = 1,
		InOut = 2,
	}

	public interface IAssignable
	{
		void Assign(object val);
	}

	public interface IBindItem
	{
		void Bind(System.Collections.SortedList objPosition);
		void InitializeValues(System.Collections.SortedList objPosition);
		void Initialize(System.Collections.SortedList objPosition);
		int Validate(string strKey,System.Collections.SortedList objPosition);
		int Validate(string strKey,System.Collections.SortedList objPosition, IOperation op);
		int Validate(System.Collections.SortedList objPosition);
		int Validate(System.Collections.SortedList objPosition,IOperation op);
		void FindChanged(System.Collections.SortedList objChanged, System.Collections.SortedList objPosition);
		Brironix.UISigma.Layout.ILayoutContainer GetLayoutContainer();
		void Refresh();
		void ClearAllBindings();
	}

	public class Properties
	{
		/// <summary>
		/// Key names under which DataColumn stores its settings in ExtendedProperties. The fields
		/// are static but not readonly, so reassigning one changes the key that every later lookup
		/// uses.
		/// </summary>
		public static string TEXT				= "Text";
		public static string VALUE				= "Value";
		public static string ITEMTYPE			= "ItemType";
		public static string TOOLTIP			= "ToolTip";
		public static string ENABLED			= "Enabled"; 
		public static string READONLY			= "ReadOnly";
		public static string REQUIREDLEVEL		= "RequiredLevel";
		public static string VALUECASE			= "ValueCase";
		public static string VISIBLE			= "Visible";
		public static string TAG				= "Tag";
		public static string MAXLENGTH			= "MaxLength";
		public static string DATAID				= "DataID";
		public static string ITEMID				= "ItemID";

	}

	public class Utilities
	{
		/// <summary>
		/// Builds "PathName = 'value'". For example, a control named Col holding abc gives Col =
		/// 'abc', and a null value gives Col = ''.
		/// </summary>
		public static string Dump(IMyControl control)
		{
			string hold = control.PathName;
			hold += " = '";
			hold += control.Value;
			hold += "'";
			return hold;
		}

		/// <summary>
		/// Moves the value between the control and its binding's item: with updateItem true the
		/// item receives the control's Value, otherwise the control receives the item's value. A
		/// missing binding throws.
		/// </summary>
		internal static void Update(IMyControl control, bool updateItem)
		{
			if (control.Binding == null)
				throw new Exception("Binding for Control[" + control.Name + "] is null");

			// The cast needs the control's Value to be a string or null. Both DataColumn Value
			// getters return only a string or null.
			if (updateItem)
				control.Binding.Item.Value = (string)control.Value;
			else
				control.Value = control.Binding.Item.Value;
		}

		public Utilities()
		{
		}
	}
}
