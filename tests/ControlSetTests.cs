/*
 * Checks how ShopLayout's control sets follow the records of the nested shop model. Each test
 * builds a layout and calls Binders.Update(false), which creates one control set per order record
 * with a nested "lines" list, and copies item values into TestControl.Text. It then changes
 * records, positions or text and asserts what the sets, bindings and items hold. Update(true)
 * carries Text back into the items, and TestControl.Edit raises the control's ValidateEvent.
 * Errors collect in TestLayout.Errors.
 */
using Xunit;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout.Tests
{
	/// <summary>
	/// Control sets per record, kept by BinderList, Binder and Binding.
	/// </summary>
	public class ControlSetTests
	{
		#region form use
		[Fact]
		public void ControlSetsFollowTheRecords()
		{
			// Two orders with one line each: Sample.Shop sets Number to "O" plus the order index,
			// and Qty to the order and line indexes joined, so "00" and "10".
			ShopLayout shop = new ShopLayout(2, 1);
			IControlSetLists lists = ((ILayout)shop.Layout).ControlSetLists;
			// No nested "lines" list exists before the first Update.
			Assert.Null(lists.Find("lines"));

			shop.Binders.Update(false);

			IControlSetList orders = shop.Orders;
			ItemSetList orderList = (ItemSetList)shop.Model["Orders"];
			Assert.Equal(2, orders.Count);
			Assert.Same(orderList[1], orders[1].ItemSet);
			// Each order set holds its own copy of the "lines" proto list, bound to that order's
			// Lines record list.
			IControlSetList lines = (IControlSetList)orders[1]["lines"];
			Assert.Same(((ItemSet)orderList[1])["Lines"], lines.ItemSetList);
			// Each path is the set's path, a backslash and the control name, as
			// TestControl.PathName builds it; here GetPos equals the set's index.
			Assert.Equal(
				"\\orders\n" +
				"\\orders\\[0]\n\\orders\\[0]\\Number = 'O0'\n\\orders\\[0]\\GetPos = '0'\n" +
				"\\orders\\[0]\\lines\n\\orders\\[0]\\lines\\[0]\n\\orders\\[0]\\lines\\[0]\\Qty = '00'\n" +
				"\\orders\\[1]\n\\orders\\[1]\\Number = 'O1'\n\\orders\\[1]\\GetPos = '1'\n" +
				"\\orders\\[1]\\lines\n\\orders\\[1]\\lines\\[0]\n\\orders\\[1]\\lines\\[0]\\Qty = '10'",
				orders.Dump());
			Assert.Same(orders, lists["orders"]);
			// Find also searches nested lists and returns the "lines" list of order 0, the first
			// one there.
			Assert.Same(orders[0]["lines"], lists.Find("lines"));
			Assert.Null(lists.Find("parts"));
		}

		[Fact]
		public void BindersShowEachRecordInItsSet()
		{
			// Order 1's Number is changed and a third, empty order is appended before the second
			// Update.
			ShopLayout shop = new ShopLayout(2, 2);
			shop.Binders.Update(false);
			ItemSetList orderList = (ItemSetList)shop.Model["Orders"];
			((Item)((ItemSet)orderList[1])["Number"]).Value = "changed";
			orderList.Append();

			shop.Binders.Update(false);

			Assert.Equal("changed", shop.Control(1, "Number").Text);
			Assert.Equal("", shop.Control(2, "Number").Text);
			Assert.Equal("2", shop.Control(2, "GetPos").Text);
			Assert.Equal("11", shop.LineControl(1, 1).Text);
			Assert.Equal(0, ((IControlSetList)((IControlSetList)shop.Orders)[2]["lines"]).Count);
			Assert.Same(shop.LinesBinder, shop.Binders.FindBinder("lines"));
			Assert.Null(shop.Binders.FindBinder("parts"));
		}

		[Fact]
		public void EditIsCommittedInOneTransaction()
		{
			ShopLayout shop = new ShopLayout(1, 2);
			shop.Binders.Update(false);
			Item qty = (Item)((ItemSet)((ItemSetList)((ItemSet)((ItemSetList)shop.Model["Orders"])[0])["Lines"])[1])["Qty"];

			shop.LineControl(0, 1).Edit("5");
			Assert.Equal("5", qty.Value);
			Assert.Empty(shop.Layout.Errors);

			// "many" fails the integer check, so the item keeps "5" and the control is expected to
			// show "5" again.
			shop.LineControl(0, 1).Edit("many");
			Assert.Equal("5", qty.Value);
			Assert.Equal("5", shop.LineControl(0, 1).Text);
			Assert.Equal(new[] { "Qty: 'many' is not a valid integer." }, shop.Layout.Errors);
		}
		#endregion

		#region rules
		[Fact]
		public void UpdateAlignsTheSetsWithTheRecords()
		{
			ShopLayout shop = new ShopLayout(3, 0);
			shop.Binders.Update(false);
			IControlSetList orders = shop.Orders;
			IControlSet first = orders[0];
			ItemSetList orderList = (ItemSetList)shop.Model["Orders"];

			// The existing set object moves to index 1 and is not rebuilt. After the insert the
			// records are new, O0, O1, O2.
			orderList.InsertWithStateChange(0);
			orders.Update(false);
			Assert.Equal(4, orders.Count);
			Assert.Same(first, orders[1]);

			// Removing index 3 before index 2 keeps both indexes valid; the other order fails,
			// since 3 would no longer exist. New and O0 are left.
			orderList.Remove(3);
			orderList.Remove(2);
			orders.Update(false);
			Assert.Equal(2, orders.Count);
			Assert.Same(orderList[0], orders[0].ItemSet);
			Assert.Same(first, orders[1]);
		}

		[Fact]
		public void MappedListsFollowCreateAndRemove()
		{
			ShopLayout shop = new ShopLayout(2, 0);
			// A second list over the same Orders records with no proto; the test expects it to
			// mirror Orders.
			ControlSetList totals = new ControlSetList(null, "totals", (ItemSetList)shop.Model["Orders"], null);
			shop.Orders.Insert(totals);
			shop.Binders.Update(false);
			IControlSetList orders = shop.Orders;
			IControlSetList mapped = totals;
			Assert.Equal(2, mapped.Count);
			IControlSet second = orders[1];
			IControlSet mappedSecond = mapped[1];
			ItemSet record = new ItemSet("Order");

			// The new set goes before second, so created takes index 1 and second moves to 2. The
			// mapped list gains a set for record at index 1, making three sets.
			IControlSet created = orders.CreateControlSet(second, record);
			Assert.Equal(1, orders.IndexOf(created));
			Assert.Equal(2, orders.IndexOf(second));
			Assert.Same(record, mapped[1].ItemSet);
			Assert.Same(mappedSecond, mapped[2]);

			// Removing by object and then by index each drop the mapped counterpart, so the count
			// goes 3, 2, 1.
			orders.Remove(created);
			Assert.Equal(2, mapped.Count);
			Assert.Same(mappedSecond, mapped[1]);
			orders.Remove(0);
			Assert.Same(mappedSecond, mapped[0]);
			Assert.Equal(1, mapped.Count);
		}

		[Fact]
		public void NewPositionRevalidatesTheBindings()
		{
			ShopLayout shop = new ShopLayout(2, 0);
			shop.Binders.Update(false);
			ItemSetList orderList = (ItemSetList)shop.Model["Orders"];
			IBinding number = shop.OrdersBinder.Bindings["Number"];

			// A new position marks the binding invalid and points its Item at the record there.
			shop.OrdersBinder.Position = 1;
			Assert.False(number.Valid);
			Assert.Same(((ItemSet)orderList[1])["Number"], number.Item);

			shop.OrdersBinder.Position = 0;
			number.Valid = true;
			Assert.Same(((ItemSet)orderList[0])["Number"], number.Item);
			Assert.Same(number.Item, ((IMyControl)shop.Control(0, "Number")).Item);

			// A binding created after Update to the same item gets that item at once.
			IBinding late = shop.Binders.CreateBinding(shop.OrdersBinder, "Late", "Number", new TestControl("Late"));
			Assert.Same(number.Item, late.Item);
		}

		[Fact]
		public void FailedUpdateKeepsTheQueueAndSuccessEmptiesIt()
		{
			ShopLayout shop = new ShopLayout(1, 2);
			// AutoUpdate is copied into each instance by Instantiate, and the test expects edits
			// to wait for Update(true).
			shop.Qty.AutoUpdate = false;
			shop.Binders.Update(false);
			TestControl first = shop.LineControl(0, 0);
			TestControl second = shop.LineControl(0, 1);
			IItem firstQty = ((IMyControl)first).Item;
			IItem secondQty = ((IMyControl)second).Item;
			first.Edit("5");
			second.Edit("");
			((Item)secondQty).RequiredLevel = RequiredLevel.RequiredModifiable;

			// The required empty value fails the whole update, so even the valid "5" is not
			// written and both items keep "00" and "01".
			shop.Binders.Update(true);
			Assert.Equal("00", firstQty.Value);
			Assert.Equal("01", secondQty.Value);
			Assert.Equal(new[] { "Qty: a value is required." }, shop.Layout.Errors);

			second.Text = "6";
			shop.Binders.Update(true);
			Assert.Equal("5", firstQty.Value);
			Assert.Equal("6", secondQty.Value);

			// Text set without Edit raises no ValidateEvent. After the last success the item stays
			// "5", and there is still only one error.
			first.Text = "9";
			shop.Binders.Update(true);
			Assert.Equal("5", firstQty.Value);
			Assert.Single(shop.Layout.Errors);
		}

		[Fact]
		public void RemovedControlNoLongerReachesItsBinding()
		{
			ShopLayout shop = new ShopLayout(1, 0);
			shop.Binders.Update(false);
			TestControl number = shop.Control(0, "Number");
			IItem item = ((IMyControl)number).Item;

			// Once the control is out of its binding's Controls, its edit no longer reaches the
			// item, which keeps "O0".
			shop.OrdersBinder.Bindings["Number"].Controls.Remove(number);
			number.Edit("changed");

			Assert.Equal("O0", item.Value);
		}
		#endregion
	}
}
