namespace Brironix.UISigma
{
	/// <summary>
	/// The states a transaction passes through: None until Begin and after Clear, Active between
	/// Begin and Commit, then Committed or Failed; RolledBack after Rollback.
	/// </summary>
	public enum TransactionState
	{
		None = 0,
		Active = 1,
		Committed = 2,
		Failed = 3,
		RolledBack = 4
	}
}
