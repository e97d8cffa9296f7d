using System.Collections;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// The attributes of a field that a control shows: its state, its limits, its help and its
	/// errors. The name comes from IObject.
	/// </summary>
	public interface IMyItem
	{
		bool Enabled { get; set; }
		bool ReadOnly { get; set; }
		bool Visible { get; set; }
		int MaxLength { get; set; }
		RequiredLevel RequiredLevel { get; set; }
		ValueCase ValueCase { get; set; }

		/// <summary>
		/// The severity and text of the errors found by the last validation.
		/// </summary>
		SevLevel ErrSumSev { get; set; }
		string ErrSumDescr { get; set; }

		bool IsRestrictionOnRequestError { get; }
		string Type { get; }
		string Help { get; }
		/// <summary>
		/// The IError objects of the last validation.
		/// </summary>
		ICollection Errors { get; }

		/// <summary>
		/// Copies the rows of the field's query result into the given table.
		/// </summary>
		void FillGenericQueryTable(System.Data.DataTable table);
	}
}
