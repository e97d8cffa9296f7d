/*
 * Tests transactions. Enlist opens a ComplexTransaction and nests each item's ActionTransaction in
 * it, so one Commit covers several items. When one item fails, every enlisted change is undone.
 * Calls made out of the Begin, Commit and Rollback order throw, and SetLayoutError reports to a
 * form or, when there is none, to Trace.
 */
using System.Diagnostics;
using System.IO;
using Xunit;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout.Tests
{
	public class TransactionTests
	{
		private static ComplexTransaction Enlist(params Item[] items)
		{
			ComplexTransaction transaction = new ComplexTransaction(null);
			((ITransaction)transaction).Begin();
			foreach (Item item in items)
			{
				// Each item transaction is begun before it is inserted, keeping the
				// Begin-before-Commit order that TransactionUsedOutOfOrderThrows enforces.
				item.ActionTransaction.Begin();
				transaction.Transactions.Insert(item.ActionTransaction);
			}
			return transaction;
		}

		[Fact]
		public void AllEnlistedTransactionsCommit()
		{
			ModelBase order = Sample.Order(1);
			Item customer = (Item)order["Customer"];
			Item qty = Sample.Field(order, 0, "Qty");
			ITransaction transaction = Enlist(customer, qty);
			customer.Value = "Jones";
			qty.Value = "7";

			transaction.Commit();

			Assert.Equal(TransactionState.Committed, transaction.State);
			Assert.Equal(TransactionState.Committed, qty.ActionTransaction.State);
			Assert.Equal("Jones", customer.Value);
			Assert.Equal("7", qty.Value);
		}

		[Fact]
		public void OneFailedTransactionRollsAllBack()
		{
			ModelBase order = Sample.Order(1);
			Item customer = (Item)order["Customer"];
			Item qty = Sample.Field(order, 0, "Qty");
			ITransaction transaction = Enlist(customer, qty);
			customer.Value = "Jones";
			// "many" is not a valid integer, so Commit fails; the valid customer change is undone
			// too, and only qty lands in ErrorItems.
			qty.Value = "many";

			transaction.Commit();

			Assert.Equal(TransactionState.Failed, transaction.State);
			Assert.Equal("Smith", customer.Value);
			Assert.Equal("1", qty.Value);
			Assert.Equal(new object[] { qty }, order.ErrorItems);
		}

		[Fact]
		public void TransactionUsedOutOfOrderThrows()
		{
			ITransaction transaction = new ComplexTransaction(null);
			// Commit or Rollback before Begin throws, and so does a second Begin; Clear after
			// Commit returns to None, where Rollback throws again.
			Assert.Throws<TransactionException>(() => transaction.Commit());
			Assert.Throws<TransactionException>(() => transaction.Rollback());
			transaction.Begin();
			Assert.Throws<TransactionException>(() => transaction.Begin());

			transaction.Commit();
			transaction.Clear();
			Assert.Equal(TransactionState.None, transaction.State);
			Assert.Throws<TransactionException>(() => transaction.Rollback());
		}

		[Fact]
		public void LayoutErrorReachesTheContainerOrTheTrace()
		{
			TestForm form = new TestForm();
			ModelBase order = Sample.Order(0);

			LayoutContainerUtils.SetLayoutError(form, order, "SY", "UIBEHAVIOUR", 14, 5);

			Assert.Equal(new[] { "Order: SY-UIBEHAVIOUR-14 at most 5 records are allowed" }, form.Errors);

			// With a null form the error goes to Trace, so a listener is attached, flushed before
			// reading, and removed in finally so it does not stay registered for later tests.
			StringWriter trace = new StringWriter();
			TextWriterTraceListener listener = new TextWriterTraceListener(trace);
			Trace.Listeners.Add(listener);
			try
			{
				LayoutContainerUtils.SetLayoutError(null, order, "SY", "UIBEHAVIOUR", 15, 1);
				listener.Flush();
			}
			finally
			{
				Trace.Listeners.Remove(listener);
			}
			Assert.Contains("Order: SY-UIBEHAVIOUR-15 at least 1 records are required", trace.ToString());
		}
	}
}
