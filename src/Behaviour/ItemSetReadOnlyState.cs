namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// Whether the records of a list may be edited.
	/// </summary>
	public enum ItemSetReadOnlyState
	{
		Editable = 0,
		ReadOnly = 1
	}
}
