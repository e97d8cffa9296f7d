using System.Collections;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// A named field with default attributes: enabled, visible and editable, optional, no length
	/// limit, of type "string", without help and without errors.
	/// </summary>
	public class ItemBase : IItem, IMyItem, IObject
	{
		#region variable declarations
		private string _name;
		private string _value = null;
		private bool _enabled = true;
		private bool _readOnly = false;
		private bool _visible = true;
		private int _maxLength = int.MaxValue;
		private RequiredLevel _requiredLevel = RequiredLevel.Optional;
		private ValueCase _valueCase = ValueCase.None;
		private string _type = "string";
		private string _help = "";
		private SevLevel _errSumSev = SevLevel.Empty;
		private string _errSumDescr = "";
		/// <summary>
		/// The IError objects of the last validation.
		/// </summary>
		protected ArrayList _errors = new ArrayList();
		#endregion

		public ItemBase(string name)
		{
			_name = name;
		}

		#region IObject members
		public string Name
		{
			get
			{
				return _name;
			}
		}

		public virtual string PathName
		{
			get
			{
				return _name;
			}
		}

		public ITransaction StateTransaction
		{
			get
			{
				return null;
			}
		}

		public virtual ITransaction ActionTransaction
		{
			get
			{
				return null;
			}
		}
		#endregion

		#region IItem members
		public string Value
		{
			get
			{
				return _value;
			}
			set
			{
				_value = value;
			}
		}

		/// <summary>
		/// Reads and writes a public property by name through reflection; an unknown name throws
		/// NullReferenceException.
		/// </summary>
		public object this[string propertyName]
		{
			get
			{
				return GetType().GetProperty(propertyName).GetValue(this, null);
			}
			set
			{
				GetType().GetProperty(propertyName).SetValue(this, value, null);
			}
		}
		#endregion

		#region IMyItem members
		public bool Enabled
		{
			get { return _enabled; }
			set { _enabled = value; }
		}

		public bool ReadOnly
		{
			get { return _readOnly; }
			set { _readOnly = value; }
		}

		public bool Visible
		{
			get { return _visible; }
			set { _visible = value; }
		}

		public int MaxLength
		{
			get { return _maxLength; }
			set { _maxLength = value; }
		}

		public RequiredLevel RequiredLevel
		{
			get { return _requiredLevel; }
			set { _requiredLevel = value; }
		}

		public ValueCase ValueCase
		{
			get { return _valueCase; }
			set { _valueCase = value; }
		}

		public virtual SevLevel ErrSumSev
		{
			get { return _errSumSev; }
			set { _errSumSev = value; }
		}

		public string ErrSumDescr
		{
			get { return _errSumDescr; }
			set { _errSumDescr = value; }
		}

		public bool IsRestrictionOnRequestError
		{
			get { return false; }
		}

		/// <summary>
		/// The XML Schema type of the value: "string", "integer", "decimal", "date" or "boolean".
		/// </summary>
		public string Type
		{
			get { return _type; }
			set { _type = value; }
		}

		public string Help
		{
			get { return _help; }
			set { _help = value; }
		}

		public ICollection Errors
		{
			get { return _errors; }
		}

		/// <summary>
		/// A field without a query result leaves the table as it is.
		/// </summary>
		public virtual void FillGenericQueryTable(System.Data.DataTable table)
		{
		}
		#endregion
	}
}
