using System.Collections;

namespace Brironix.UISigma
{
	/// <summary>
	/// A transaction over the transactions enlisted in Transactions: all of them commit, or, when
	/// one ends Failed, all of them are rolled back and this one ends Failed.
	/// </summary>
	public class ComplexTransaction : Transaction
	{
		private object _owner;
		private Transactions _transactions = new Transactions();

		public ComplexTransaction(object owner)
		{
			_owner = owner;
		}

		public Transactions Transactions
		{
			get
			{
				return _transactions;
			}
		}

		#region steps
		/// <summary>
		/// The enlisted transactions are begun by whoever enlists them.
		/// </summary>
		protected override void OnBegin()
		{
		}

		/// <summary>
		/// Every enlisted transaction is committed, so each reports its own errors, before any is
		/// rolled back.
		/// </summary>
		protected override bool OnCommit()
		{
			bool failed = false;
			foreach (ITransaction transaction in _transactions)
			{
				transaction.Commit();
				if (transaction.State == TransactionState.Failed)
					failed = true;
			}
			if (failed)
				OnRollback();
			return !failed;
		}

		protected override void OnRollback()
		{
			foreach (ITransaction transaction in _transactions)
				transaction.Rollback();
		}

		protected override void OnClear()
		{
			_transactions.Clear();
		}
		#endregion
	}

	/// <summary>
	/// The transactions enlisted in a ComplexTransaction, in the order they were inserted.
	/// </summary>
	public class Transactions : ArrayList
	{
		public void Insert(ITransaction val)
		{
			Add(val);
		}
	}
}
