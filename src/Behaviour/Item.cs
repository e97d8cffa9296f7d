using System;
using System.Data;
using System.Xml;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// A field of a record in a model. It validates its value against its attributes, keeps the
	/// model's error items in step with ErrSumSev, and its ActionTransaction commits a value only
	/// when it is valid.
	/// </summary>
	public class Item : ItemBase
	{
		#region variable declarations
		private string _initialValue;
		internal ItemSet _parent = null;
		private string _dataId = null;
		private DataTable _queryTable = null;
		private ITransaction _actionTransaction = null;

		private static readonly string[] DATE_FORMATS = new string[] { "yyyy-MM-dd", "yyyy-MM-ddK" };
		#endregion

		/// <summary>
		/// The value given here is the one OnInitialize goes back to.
		/// </summary>
		public Item(string name, string value) : base(name)
		{
			_initialValue = value;
			Value = value;
		}

		#region properties
		/// <summary>
		/// The model at the top of the tree, or null for a field outside a model.
		/// </summary>
		public ModelBase Model
		{
			get
			{
				return _parent == null ? null : _parent.Model;
			}
		}

		/// <summary>
		/// The record that holds the field.
		/// </summary>
		public ItemSet Parent
		{
			get
			{
				return _parent;
			}
		}

		public string DataID
		{
			get { return _dataId; }
			set { _dataId = value; }
		}

		/// <summary>
		/// The query result the application gives the field; FillGenericQueryTable copies it.
		/// </summary>
		public DataTable QueryTable
		{
			get { return _queryTable; }
			set { _queryTable = value; }
		}

		/// <summary>
		/// The bound key of the field, e.g. "Order.Lines.Qty".
		/// </summary>
		public override string PathName
		{
			get
			{
				return _parent == null ? Name : _parent.PathName + "." + Name;
			}
		}

		/// <summary>
		/// A severity that is not empty puts the field into its model's error items; Empty takes it
		/// out.
		/// </summary>
		public override SevLevel ErrSumSev
		{
			get
			{
				return base.ErrSumSev;
			}
			set
			{
				base.ErrSumSev = value;
				ModelBase model = Model;
				if (model != null)
				{
					model.RemoveErrorItem(this);
					if (!value.IsEmpty())
						model.ErrorItems.Add(this);
				}
			}
		}

		/// <summary>
		/// Begin keeps the value, Commit validates it and fails on errors, Rollback puts the kept
		/// value back.
		/// </summary>
		public override ITransaction ActionTransaction
		{
			get
			{
				if (_actionTransaction == null)
					_actionTransaction = new ItemTransaction(this);
				return _actionTransaction;
			}
		}
		#endregion

		#region methods
		/// <summary>
		/// Goes back to the value the field was made with and clears its errors.
		/// </summary>
		public void OnInitialize(object sender, EventArgs e)
		{
			Value = _initialValue;
			_errors.Clear();
			ErrSumDescr = "";
			ErrSumSev = SevLevel.Empty;
		}

		/// <summary>
		/// Checks the value: a RequiredModifiable field needs one, it may not be longer than
		/// MaxLength, and a field of type "integer", "decimal", "date" or "boolean" must hold an XML
		/// Schema value of that type. The errors found fill Errors, ErrSumDescr and ErrSumSev.
		/// </summary>
		public void OnValidate(object sender, ItemValidateEventArgs e)
		{
			_errors.Clear();
			string value = Value;
			if (value == null || value.Length == 0)
			{
				if (RequiredLevel == RequiredLevel.RequiredModifiable)
					_errors.Add(new ItemError(Name + ": a value is required."));
			}
			else
			{
				if (value.Length > MaxLength)
					_errors.Add(new ItemError(Name + ": at most " + MaxLength + " characters are allowed."));
				if (!IsOfType(value))
					_errors.Add(new ItemError(Name + ": '" + value + "' is not a valid " + Type + "."));
			}

			string descr = "";
			foreach (IError error in _errors)
				descr += (descr.Length == 0 ? "" : " ") + error.ToString();
			ErrSumDescr = descr;
			ErrSumSev = _errors.Count == 0 ? SevLevel.Empty : SevLevel.Error;
		}

		/// <summary>
		/// Replaces the rows of the table with those of the query result, adding the columns the
		/// table lacks by name. Without a query result the table is left as it is.
		/// </summary>
		public override void FillGenericQueryTable(DataTable table)
		{
			if (_queryTable == null)
				return;

			table.Rows.Clear();
			foreach (DataColumn column in _queryTable.Columns)
			{
				if (!table.Columns.Contains(column.ColumnName))
					table.Columns.Add(column.ColumnName, column.DataType);
			}
			foreach (DataRow row in _queryTable.Rows)
			{
				DataRow newRow = table.NewRow();
				foreach (DataColumn column in _queryTable.Columns)
					newRow[column.ColumnName] = row[column];
				table.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// A new field with this field's value and attributes, for a record copied from a
		/// prototype; it has no parent and no errors.
		/// </summary>
		internal Item Copy()
		{
			Item copy = new Item(Name, Value);
			copy.Enabled = Enabled;
			copy.ReadOnly = ReadOnly;
			copy.Visible = Visible;
			copy.MaxLength = MaxLength;
			copy.RequiredLevel = RequiredLevel;
			copy.ValueCase = ValueCase;
			copy.Type = Type;
			copy.Help = Help;
			copy.DataID = DataID;
			copy.QueryTable = QueryTable;
			return copy;
		}

		private bool IsOfType(string value)
		{
			try
			{
				switch (Type)
				{
					case "integer":
						XmlConvert.ToInt64(value);
						break;
					case "decimal":
						XmlConvert.ToDecimal(value);
						break;
					case "date":
						XmlConvert.ToDateTime(value, DATE_FORMATS);
						break;
					case "boolean":
						XmlConvert.ToBoolean(value);
						break;
				}
				return true;
			}
			catch (FormatException)
			{
				return false;
			}
			catch (OverflowException)
			{
				return false;
			}
		}
		#endregion

		#region internal classes
		private class ItemError : IError
		{
			private string _text;

			internal ItemError(string text)
			{
				_text = text;
			}

			public override string ToString()
			{
				return _text;
			}
		}

		private class ItemTransaction : Transaction
		{
			private Item _item;
			private string _keptValue = null;

			internal ItemTransaction(Item item)
			{
				_item = item;
			}

			protected override void OnBegin()
			{
				_keptValue = _item.Value;
			}

			protected override bool OnCommit()
			{
				_item.OnValidate(this, new ItemValidateEventArgs(true));
				return _item.ErrSumSev.IsEmpty();
			}

			protected override void OnRollback()
			{
				_item.Value = _keptValue;
			}
		}
		#endregion
	}
}
