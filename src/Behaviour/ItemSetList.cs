using System.Collections;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// A named list of records, each a copy of the prototype record, held by a record of the
	/// model. Like every object of the library, it keeps no transactions of its own.
	/// </summary>
	public class ItemSetList : Brironix.UISigma.Object, IItemSetList
	{
		#region variable declarations
		private string _name;
		private ItemSet _proto;
		internal ItemSet _parent = null;
		private ArrayList _records = new ArrayList();
		private int _minOccurs = 0;
		private int _maxOccurs = int.MaxValue;
		private int _selectedIndex = 0;
		private ItemSetReadOnlyState _readOnly = ItemSetReadOnlyState.Editable;
		private bool _isFirstLineEmpty = true;
		private string _dataId = null;
		#endregion

		/// <summary>
		/// The list starts without records; Append and InsertWithStateChange copy the prototype.
		/// </summary>
		public ItemSetList(string name, ItemSet proto)
		{
			_name = name;
			_proto = proto;
		}

		#region IObject members
		public string Name
		{
			get
			{
				return _name;
			}
		}

		/// <summary>
		/// The bound key of the list, e.g. "Order.Lines".
		/// </summary>
		public string PathName
		{
			get
			{
				return _parent == null ? _name : _parent.PathName + "." + _name;
			}
		}
		#endregion

		#region IItemSetList members
		public int Count
		{
			get
			{
				return _records.Count;
			}
		}

		public IItemSet this[int index]
		{
			get
			{
				return (IItemSet)_records[index];
			}
		}

		public ModelBase Model
		{
			get
			{
				return _parent == null ? null : _parent.Model;
			}
		}

		IModel IItemSetList.Model
		{
			get
			{
				return Model;
			}
		}
		#endregion

		#region properties
		/// <summary>
		/// The fewest records the list may keep; 0 by default.
		/// </summary>
		public int MinOccurs
		{
			get { return _minOccurs; }
			set { _minOccurs = value; }
		}

		/// <summary>
		/// The most records the list may hold; no limit by default.
		/// </summary>
		public int MaxOccurs
		{
			get { return _maxOccurs; }
			set { _maxOccurs = value; }
		}

		/// <summary>
		/// The record a bound key passes through when no position names the list.
		/// </summary>
		public int SelectedIndex
		{
			get { return _selectedIndex; }
			set { _selectedIndex = value; }
		}

		public ItemSetReadOnlyState ReadOnly
		{
			get { return _readOnly; }
			set { _readOnly = value; }
		}

		/// <summary>
		/// True until the user edits a field of the list.
		/// </summary>
		public bool IsFirstLineEmpty
		{
			get { return _isFirstLineEmpty; }
			set { _isFirstLineEmpty = value; }
		}

		public string DataID
		{
			get { return _dataId; }
			set { _dataId = value; }
		}
		#endregion

		#region methods
		public void Append()
		{
			InsertWithStateChange(_records.Count);
		}

		/// <summary>
		/// Puts a new copy of the prototype at the index; the records from there on move down.
		/// </summary>
		public void InsertWithStateChange(int index)
		{
			ItemSet record = _proto.Copy();
			record._parent = this;
			_records.Insert(index, record);
		}

		public void Remove(int index)
		{
			_records.RemoveAt(index);
		}

		/// <summary>
		/// A new list with the same prototype, limits and copies of the records, for a record
		/// copied from a prototype.
		/// </summary>
		internal ItemSetList Copy()
		{
			ItemSetList copy = new ItemSetList(_name, _proto);
			copy.MinOccurs = MinOccurs;
			copy.MaxOccurs = MaxOccurs;
			copy.ReadOnly = ReadOnly;
			copy.DataID = DataID;
			foreach (ItemSet record in _records)
			{
				ItemSet recordCopy = record.Copy();
				recordCopy._parent = copy;
				copy._records.Add(recordCopy);
			}
			return copy;
		}
		#endregion
	}
}
