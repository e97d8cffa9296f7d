namespace Brironix.UISigma
{
	/// <summary>
	/// A unit of work begun, then committed or rolled back; Clear makes it ready for a new Begin.
	/// </summary>
	public interface ITransaction
	{
		void Begin();
		void Commit();
		void Rollback();
		void Clear();

		TransactionState State { get; }
	}
}
