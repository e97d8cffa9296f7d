using System;

namespace Brironix.UISigma
{
	/// <summary>
	/// Thrown when a transaction is used out of order: Begin twice, or Commit or Rollback without
	/// Begin.
	/// </summary>
	public class TransactionException : Exception
	{
		public TransactionException(string message) : base(message)
		{
		}
	}
}
