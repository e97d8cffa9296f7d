/*
 * Tests the layout's own DataTable and DataColumn used as controls, by casting them to the control
 * interfaces and checking that attributes, values, rows and change events come back as expected.
 * Nested form classes carry attributes that are read back through reflection. The rule tests cover
 * when attribute events fire, which position a ValueChanged handler belongs to, Accept under
 * EnableAcceptChanges, and how a binding exchanges values with a column. Each test builds its own
 * tables, so no state is shared.
 */
using System.Collections.Generic;
using System.Data;
using Xunit;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout.Tests
{
	/// <summary>
	/// The layout DataTable and DataColumn as controls, and the form attributes.
	/// </summary>
	public class LayoutControlTests
	{
		/// <summary>
		/// The second attribute of each kind leaves out the alias, the type or the description, so
		/// the reflection test can check the defaults: an empty alias, typeof(string) and an empty
		/// description.
		/// </summary>
		[BoundBehaviour("Order", "o")]
		[BoundBehaviour("Customer")]
		[FormParameter("OrderId", typeof(int), Direction.In, "The order to show")]
		[FormParameter("Result", Direction.Out)]
		private class AttributedForm
		{
		}

		/// <summary>
		/// DerivedForm adds nothing, so it shows whether BoundBehaviour is inherited; none is
		/// expected even with inherit set to true.
		/// </summary>
		private class DerivedForm : AttributedForm
		{
		}

		#region form use
		[Fact]
		public void TableAndColumnAreControls()
		{
			DataTable table = new DataTable("lines");
			DataColumn qty = new DataColumn("Qty");
			table.Columns.Add(qty);
			IControlList tableControl = table;
			IControlList column = qty;
			List<string> events = new List<string>();
			// Only these two events are watched, and the expected list holds exactly one entry for
			// each, so setting the other attributes must not raise them.
			table.ReadOnlyChanged += delegate { events.Add("table ReadOnly"); };
			qty.MaxLengthChanged += delegate { events.Add("column MaxLength"); };

			tableControl.ItemType = "string";
			tableControl.ToolTip = "Lines";
			tableControl.Visible = true;
			tableControl.Enabled = false;
			tableControl.ReadOnly = true;
			tableControl.RequiredLevel = RequiredLevel.RequiredModifiable;
			tableControl.ValueCase = ValueCase.None;
			tableControl.Tag = "t";
			tableControl.MaxLength = 4;
			tableControl.DataID = "lines-1";
			column.MaxLength = 3;
			column.ItemID = "Qty_0";

			Assert.Equal(new object[] { "string", "Lines", true, false, true, RequiredLevel.RequiredModifiable, ValueCase.None, "t", 4, "lines-1" },
				new object[] { tableControl.ItemType, tableControl.ToolTip, tableControl.Visible, tableControl.Enabled, tableControl.ReadOnly,
					tableControl.RequiredLevel, tableControl.ValueCase, tableControl.Tag, tableControl.MaxLength, tableControl.DataID });
			// A column keeps MaxLength in its ExtendedProperties under that name.
			Assert.Equal(3, qty.ExtendedProperties["MaxLength"]);
			Assert.Equal("Qty_0", column.ItemID);
			Assert.Equal(new[] { "table ReadOnly", "column MaxLength" }, events);

			// Two inserts give two rows, and Position 1 points the column at the second, so Value,
			// the column indexer and the IMyControl view all use Rows[1].
			tableControl.Insert();
			tableControl.Insert();
			column.Position = 1;
			column.Value = "5";
			Assert.Equal("5", table.Rows[1]["Qty"]);
			Assert.Equal("5", column[1]);
			Assert.Equal("5", ((IMyControl)qty).Value);
			DataRow first = table.Rows[0];
			// Remove returns the removed row itself, and Count drops from 2 to 1.
			Assert.Same(first, tableControl.Remove(0));
			Assert.Equal(1, tableControl.Count);

			IControlSetList sets = table;
			// With null, CreateControlSet adds at the end, which is index 1 after the one
			// remaining row; a second call with last inserts before it, pushing last to index 2.
			IControlSet last = sets.CreateControlSet(null, new ItemSet("Line"));
			IControlSet front = sets.CreateControlSet(last, new ItemSet("Line"));
			Assert.Equal(1, sets.IndexOf(front));
			Assert.Equal(2, sets.IndexOf(last));
			Assert.Same(sets, last.Parent);
			((DataRow)last)["Qty"] = "4";
			Assert.Equal("Qty = '4'", last.Dump());
		}

		[Fact]
		public void FormAttributesAreReadBackByReflection()
		{
			object[] behaviours = typeof(AttributedForm).GetCustomAttributes(typeof(BoundBehaviourAttribute), false);
			object[] parameters = typeof(AttributedForm).GetCustomAttributes(typeof(FormParameterAttribute), false);

			Assert.Equal(2, behaviours.Length);
			Assert.Contains(behaviours, b => ((BoundBehaviourAttribute)b).BehaviourName == "Order" && ((BoundBehaviourAttribute)b).BehaviourAlias == "o");
			Assert.Contains(behaviours, b => ((BoundBehaviourAttribute)b).BehaviourName == "Customer" && ((BoundBehaviourAttribute)b).BehaviourAlias == "");
			Assert.Contains(parameters, p => ((FormParameterAttribute)p).Name == "OrderId" && ((FormParameterAttribute)p).TypeName == typeof(int)
				&& ((FormParameterAttribute)p).Direction == Direction.In && ((FormParameterAttribute)p).Description == "The order to show");
			Assert.Contains(parameters, p => ((FormParameterAttribute)p).Name == "Result" && ((FormParameterAttribute)p).TypeName == typeof(string)
				&& ((FormParameterAttribute)p).Direction == Direction.Out && ((FormParameterAttribute)p).Description == "");
			Assert.Empty(typeof(DerivedForm).GetCustomAttributes(typeof(BoundBehaviourAttribute), true));
		}
		#endregion

		#region rules
		/// <summary>
		/// Across true, true, false, false each watched attribute changes only at the first set and
		/// at the switch to false, so each counter reaches 2.
		/// </summary>
		[Fact]
		public void AttributeEventIsRaisedOnTheFirstSetAndOnAChangeOnly()
		{
			DataTable table = new DataTable("lines");
			DataColumn qty = new DataColumn("Qty");
			table.Columns.Add(qty);
			int tableEvents = 0;
			int columnEvents = 0;
			int itemIdEvents = 0;
			table.VisibleChanged += delegate { tableEvents++; };
			qty.VisibleChanged += delegate { columnEvents++; };
			qty.ItemIDChanged += delegate { itemIdEvents++; };

			foreach (bool visible in new[] { true, true, false, false })
			{
				((IControl)table).Visible = visible;
				((IControl)qty).Visible = visible;
				((IControl)qty).ItemID = visible ? "Qty_0" : "Qty_1";
			}

			Assert.Equal(2, tableEvents);
			Assert.Equal(2, columnEvents);
			Assert.Equal(2, itemIdEvents);
		}

		/// <summary>
		/// A handler belongs to the Position the column had when it was added, so the one added at
		/// position 0 never runs. Setting "5" twice logs one entry, so an unchanged value raises
		/// nothing, and the old value prints empty.
		/// </summary>
		[Fact]
		public void ValueChangedReachesOnlyThePositionItWasAddedAt()
		{
			DataTable table = new DataTable("lines");
			DataColumn qty = new DataColumn("Qty");
			table.Columns.Add(qty);
			IControlList column = qty;
			table.Rows.Add(table.NewRow());
			table.Rows.Add(table.NewRow());
			List<string> changes = new List<string>();
			column.Position = 0;
			column.ValueChanged += delegate(object sender, ValueChangedEventArgs e) { changes.Add("0: " + e.NewValue); };
			column.Position = 1;
			column.ValueChanged += delegate(object sender, ValueChangedEventArgs e) { changes.Add("1: " + e.OldValue + " -> " + e.NewValue + " at " + e.Position); };
			ValueChangedEventHandler removed = delegate { changes.Add("removed"); };
			column.ValueChanged += removed;
			column.ValueChanged -= removed;

			column.Value = "5";
			column.Value = "5";

			Assert.Equal(new[] { "1:  -> 5 at 1" }, changes);
		}

		[Fact]
		public void AcceptHoldsPendingRowsBackWhileDisabled()
		{
			DataTable table = new DataTable("lines");
			table.Columns.Add(new DataColumn("Qty"));
			IControlList list = table;
			list.Insert();

			// With EnableAcceptChanges false, Accept leaves the row Added; once it is re-enabled,
			// the same call makes it Unchanged.
			table.EnableAcceptChanges = false;
			list.Accept();
			Assert.Equal(DataRowState.Added, table.Rows[0].RowState);

			table.EnableAcceptChanges = true;
			list.Accept();
			Assert.Equal(DataRowState.Unchanged, table.Rows[0].RowState);
		}

		[Fact]
		public void ColumnGivesAndTakesItsBindingsItemAtTheListPosition()
		{
			ShopLayout shop = new ShopLayout(2, 0);
			DataTable table = new DataTable("orders");
			DataColumn number = new DataColumn("Number");
			table.Columns.Add(number);
			table.Rows.Add(table.NewRow());
			((IControlList)number).Position = 0;
			shop.OrdersBinder.Position = 1;
			IBinding binding = shop.Binders.CreateBinding(shop.OrdersBinder, "Column", "Number", number);

			// Update(null) writes the binder item at position 1 into the column's row;
			// Update(number) carries the column's value back into binding.Item.
			binding.Update(null);
			Assert.Equal("O1", table.Rows[0]["Number"]);

			((IMyControl)number).Value = "O9";
			binding.Update(number);
			Assert.Equal("O9", binding.Item.Value);
		}

		/// <summary>
		/// A table created under a parent table and then copied through CopyProto accepts Position
		/// 1 even though it has no rows.
		/// </summary>
		[Fact]
		public void CopyUnderATopTableTakesAPosition()
		{
			DataTable orders = new DataTable("orders");
			DataTable lines = new DataTable("lines", orders);
			((IProtoControl)lines).CopyProto();

			((IControlList)lines).Position = 1;

			Assert.Equal(1, ((IControlList)lines).Position);
		}
		#endregion
	}
}
