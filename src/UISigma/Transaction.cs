namespace Brironix.UISigma
{
	/// <summary>
	/// Keeps the order of a transaction's calls and its state; the work of each step is left to
	/// the derived class. Rollback is allowed after Commit, so a committed part of a larger
	/// transaction can still be undone.
	/// </summary>
	public abstract class Transaction : ITransaction
	{
		private TransactionState _state = TransactionState.None;

		#region steps
		protected abstract void OnBegin();

		/// <summary>
		/// Returns false when the work failed; the transaction then ends Failed.
		/// </summary>
		protected abstract bool OnCommit();

		protected abstract void OnRollback();

		protected virtual void OnClear()
		{
		}
		#endregion

		#region ITransaction members
		void ITransaction.Begin()
		{
			if (_state == TransactionState.Active)
				throw new TransactionException("Transaction is already begun");
			OnBegin();
			_state = TransactionState.Active;
		}

		void ITransaction.Commit()
		{
			if (_state != TransactionState.Active)
				throw new TransactionException("Commit without Begin");
			_state = OnCommit() ? TransactionState.Committed : TransactionState.Failed;
		}

		void ITransaction.Rollback()
		{
			if (_state == TransactionState.None)
				throw new TransactionException("Rollback without Begin");
			OnRollback();
			_state = TransactionState.RolledBack;
		}

		void ITransaction.Clear()
		{
			OnClear();
			_state = TransactionState.None;
		}

		TransactionState ITransaction.State
		{
			get
			{
				return _state;
			}
		}
		#endregion
	}
}
