/*
 * Tests the item model on sample orders and shops. Find resolves a dotted path by taking each list
 * at the index stored in a SortedList under that list's path, and uses SelectedIndex when there is
 * no entry. Validation fills an item's error summary and the model's list of error items. Lists
 * copy their prototype on insert, and FillGenericQueryTable copies a query result by column name.
 */
using System.Collections;
using System.Data;
using Xunit;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout.Tests
{
	public class ModelTests
	{
		[Fact]
		public void FindWalksTheBoundKeyThroughTheListPositions()
		{
			ModelBase order = Sample.Order(3);
			SortedList position = new SortedList();
			position["Order.Lines"] = 2;

			// "Order.Lines" maps to 2, so Product is read from the third line; a path ending at
			// the list or the root returns that object itself.
			Assert.Same(Sample.Field(order, 2, "Product"), order.Find("Order.Lines.Product", position));
			Assert.Same(order["Lines"], order.Find("Order.Lines", position));
			Assert.Same(order, order.Find("Order", position));

			Sample.Lines(order).SelectedIndex = 1;
			// The position list is empty, so Find uses SelectedIndex 1.
			Assert.Same(Sample.Field(order, 1, "Product"), order.Find("Order.Lines.Product", new SortedList()));

			// Find returns null for an unknown field, an unknown root, or index 3 when only three
			// lines exist.
			Assert.Null(order.Find("Order.Lines.Price", position));
			Assert.Null(order.Find("Invoice.Customer", position));
			position["Order.Lines"] = 3;
			Assert.Null(order.Find("Order.Lines.Product", position));
		}

		[Fact]
		public void FindTakesEachNestedListAtItsOwnPosition()
		{
			ModelBase shop = Sample.Shop(2, 2, 0);
			SortedList position = new SortedList();
			// Each nested list has its own key, so this resolves the first line of the second
			// order.
			position["Shop.Orders"] = 1;
			position["Shop.Orders.Lines"] = 0;

			IObject qty = shop.Find("Shop.Orders.Lines.Qty", position);

			Assert.Equal("10", ((Item)qty).Value);
			Assert.Equal("Shop.Orders.Lines.Qty", qty.PathName);
		}

		/// <summary>
		/// Each OnValidate rebuilds the item's errors, so there is one error after the second call,
		/// not two. The model lists a failing item once and drops it when the item becomes valid.
		/// </summary>
		[Fact]
		public void ValidateChecksEachRuleAndTheModelKeepsTheErrorItems()
		{
			ModelBase order = Sample.Order(0);
			Item customer = (Item)order["Customer"];

			customer.Value = "";
			customer.OnValidate(this, new ItemValidateEventArgs(true));
			Assert.False(customer.ErrSumSev.IsEmpty());
			Assert.Equal("Customer: a value is required.", customer.ErrSumDescr);
			Assert.Equal(new object[] { customer }, order.ErrorItems);

			customer.Value = new string('x', 21);
			customer.OnValidate(this, new ItemValidateEventArgs(true));
			Assert.Equal("Customer: at most 20 characters are allowed.", customer.ErrSumDescr);
			Assert.Single(customer.Errors);
			Assert.Single(order.ErrorItems);

			customer.Value = "Jones";
			customer.OnValidate(this, new ItemValidateEventArgs(true));
			Assert.True(customer.ErrSumSev.IsEmpty());
			Assert.Empty(customer.Errors);
			Assert.Empty(order.GetErrorItems());
		}

		/// <summary>
		/// Each bad value is rejected by its XML Schema type: a fraction for integer, a comma
		/// separator for decimal, a dotted day-first date, and "yes" for boolean.
		/// </summary>
		[Theory]
		[InlineData("integer", "12", "1.5")]
		[InlineData("decimal", "-1.25", "1,25")]
		[InlineData("date", "2024-05-31", "31.05.2024")]
		[InlineData("boolean", "1", "yes")]
		public void ValidateParsesXmlSchemaTypes(string type, string good, string bad)
		{
			Item item = new Item("Field", good);
			item.Type = type;

			item.OnValidate(this, new ItemValidateEventArgs(true));
			Assert.True(item.ErrSumSev.IsEmpty());

			item.Value = bad;
			item.OnValidate(this, new ItemValidateEventArgs(true));
			Assert.Equal("Field: '" + bad + "' is not a valid " + type + ".", item.ErrSumDescr);
		}

		[Fact]
		public void RolledBackItemTransactionRestoresTheValue()
		{
			Item item = (Item)Sample.Order(0)["Customer"];
			ITransaction transaction = item.ActionTransaction;
			transaction.Begin();
			item.Value = "";

			// The empty value breaks the Customer rule, so Commit fails; Rollback then restores
			// the value held before Begin.
			transaction.Commit();
			Assert.Equal(TransactionState.Failed, transaction.State);
			transaction.Rollback();

			Assert.Equal("Smith", item.Value);
			Assert.Equal(TransactionState.RolledBack, transaction.State);
		}

		[Fact]
		public void ListsCopyThePrototypeAndKeepTheOrder()
		{
			ModelBase order = Sample.Order(2);
			ItemSetList lines = Sample.Lines(order);

			// From two lines, the insert puts a blank line at 1 and Append adds index 3. Removing
			// index 0 leaves blank, P1, P3, and the new lines take Qty's type and value from the
			// prototype.
			lines.InsertWithStateChange(1);
			lines.Append();
			Sample.Field(order, 3, "Product").Value = "P3";
			lines.Remove(0);

			Assert.Equal(3, lines.Count);
			Assert.Equal(new[] { "", "P1", "P3" }, new[] { Sample.Field(order, 0, "Product").Value, Sample.Field(order, 1, "Product").Value, Sample.Field(order, 2, "Product").Value });
			Item qty = Sample.Field(order, 0, "Qty");
			Assert.Equal("integer", qty.Type);
			Assert.Equal("1", qty.Value);
			Assert.Same(order, qty.Model);
			Assert.Same(lines, qty.Parent.Parent);
			Assert.Same(order, ((IItemSetList)lines).Model);
		}

		[Fact]
		public void QueryTableIsCopiedIntoTheTableByColumnName()
		{
			System.Data.DataTable result = new System.Data.DataTable();
			result.Columns.Add("Id", typeof(int));
			result.Columns.Add("Name");
			result.Rows.Add(1, "Smith");
			result.Rows.Add(2, "Jones");
			Item search = new Item("Search", "");
			search.QueryTable = result;
			System.Data.DataTable table = new System.Data.DataTable();
			table.Columns.Add("Name");
			table.Rows.Add("old");

			// The second call replaces rows instead of adding them, so the old row goes and two
			// remain; the Id column is added to the target, since Rows[1]["Id"] reads 2.
			search.FillGenericQueryTable(table);
			search.FillGenericQueryTable(table);

			Assert.Equal(2, table.Rows.Count);
			Assert.Equal("Jones", table.Rows[1]["Name"]);
			Assert.Equal(2, table.Rows[1]["Id"]);
		}
	}
}
