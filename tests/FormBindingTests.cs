/*
 * Drives ItemBinderList with Windows Forms, web and grid controls bound to the fixtures' order and
 * shop models. OrderForm ties the model and the binders to a TestForm, which records each error
 * text and, where given, its control. Tests add bindings by binder name and model path, and call
 * Bind to push item values and attributes into controls. Validate and FindChanged take edits back,
 * and SetPosition and the ItemSet commands move through or change the Lines list. DataTable and
 * DataColumn bindings act as grids, and proto tables copied per parent position act as nested
 * grids.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Xunit;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout.Tests
{
	/// <summary>
	/// A form bound to a model through ItemBinderList.
	/// </summary>
	public class FormBindingTests
	{
		/// <summary>
		/// A text box with an Initial value, which InitializeValues is expected to copy into its
		/// item.
		/// </summary>
		private class InitialTextBox : System.Windows.Forms.TextBox
		{
			public string Initial { get; set; }
		}

		#region form use
		[Fact]
		public void BindShowsTheRecordInTheControls()
		{
			OrderForm form = new OrderForm(2);
			Item qty = Sample.Field(form.Model, 0, "Qty");
			qty.Value = "3";
			qty.Enabled = false;
			qty.ReadOnly = true;

			form.Binders.Bind();

			Assert.Equal("Smith", form.Customer.Text);
			Assert.Equal(20, form.Customer.MaxLength);
			// The test expects Tag true for the required customer, black text for it, and DarkGray
			// text for the disabled quantity.
			Assert.Equal(true, form.Customer.Tag);
			Assert.Equal(Color.Black, form.Customer.ForeColor);
			Assert.Equal("Who ordered", form.Binders.GetHelp(form.Customer));
			Assert.Equal("3", form.Qty.Text);
			Assert.False(form.Qty.Enabled);
			Assert.True(form.Qty.ReadOnly);
			Assert.Equal(Color.DarkGray, form.Qty.ForeColor);
		}

		[Fact]
		public void BindShowsTheRecordInAWebControl()
		{
			OrderForm form = new OrderForm(0);
			// A web text box is bound to the same customer item, which is then hidden; the help
			// goes to its ToolTip.
			System.Web.UI.WebControls.TextBox web = new System.Web.UI.WebControls.TextBox();
			form.Binders.AddBinding("order", "webCustomer", web, "Order.Customer");
			((Item)form.Model["Customer"]).Visible = false;

			form.Binders.Bind();

			Assert.Equal("Smith", web.Text);
			Assert.False(web.Visible);
			Assert.Equal("Who ordered", web.ToolTip);
			Assert.Equal("Customer_0", web.Attributes["itemId"]);
		}

		[Fact]
		public void ValidateTakesTheEditBack()
		{
			OrderForm form = new OrderForm(1);
			form.Binders.Bind();
			form.Customer.Text = "Jones";

			// Validate returns 1 when the edit is taken: the item gets "Jones", the control is no
			// longer changed and no error is set.
			Assert.Equal(1, form.Binders.Validate("txtCustomer"));

			Assert.Equal("Jones", ((Item)form.Model["Customer"]).Value);
			Assert.False(form.Binders.IsChanged("txtCustomer"));
			Assert.Empty(form.Form.Errors);
		}

		[Fact]
		public void ValidateOperationWaitsUntilExecute()
		{
			OrderForm form = new OrderForm(1);
			form.Binders.Bind();
			Item qty = Sample.Field(form.Model, 0, "Qty");
			form.Customer.Text = "";
			form.Qty.Text = "7";
			// Validations go into the operation. The quantity reaches its item at once, but the
			// required-customer error is reported only by Execute, which also refreshes Qty from
			// the item's later "8".
			IOperation op = new ValidateOperationContainer(form.Binders);

			Assert.Equal(1, form.Binders.Validate("txtCustomer", op));
			Assert.Equal(1, form.Binders.Validate("txtQty", op));
			Assert.Empty(form.Form.Errors);
			Assert.Equal("7", qty.Value);
			qty.Value = "8";

			op.Execute();

			Assert.Equal(new[] { "Customer: a value is required." }, form.Form.Errors);
			Assert.Equal("Smith", ((Item)form.Model["Customer"]).Value);
			Assert.Equal("8", form.Qty.Text);
		}

		[Fact]
		public void PositionMovesThroughTheRecords()
		{
			OrderForm form = new OrderForm(3);
			Label pos = new Label(), cnt = new Label(), posCnt = new Label(), mapPos = new Label(), count = new Label();
			form.Binders.AddBinding("lines", "lblPos", pos, "GetPos");
			form.Binders.AddBinding("lines", "lblCnt", cnt, "GetCnt");
			form.Binders.AddBinding("lines", "lblPosCnt", posCnt, "GetPosCnt");
			form.Binders.AddBinding("lines", "lblMapPos", mapPos, "GetMapPos");
			Sample.Field(form.Model, 1, "Qty").Value = "8";

			form.Binders.SetPosition("lines", 1);
			form.Binders.ShowCount(count, "lines");

			Assert.Equal(1, form.Binders.GetPosition("lines"));
			Assert.Equal(3, form.Binders.GetCount("lines"));
			Assert.Equal("8", form.Qty.Text);
			// Position 1 of 3 lines is shown one-based as "2 / 3"; GetMapPos is expected to show
			// "0".
			Assert.Equal("2 / 3", count.Text);
			Assert.Equal("2", pos.Text);
			Assert.Equal("3", cnt.Text);
			Assert.Equal("2 / 3", posCnt.Text);
			Assert.Equal("0", mapPos.Text);
		}

		[Fact]
		public void RecordListsChangeAtThePosition()
		{
			OrderForm form = new OrderForm(2);
			ItemSetList lines = Sample.Lines(form.Model);
			form.Binders.SetPosition("lines", 1);

			// Insert at position 1 gives P0, "", P1. Append adds a fourth record. Remove at
			// position 1 drops the inserted one, leaving P0, P1, "".
			form.Binders.InsertItemSet("lines");
			Assert.Equal(new[] { "P0", "", "P1" }, Products(form.Model));

			form.Binders.AppendItemSet("lines");
			Assert.Equal(4, lines.Count);

			form.Binders.RemoveItemSet("lines");
			Assert.Equal(new[] { "P0", "P1", "" }, Products(form.Model));

			form.Binders.SelectItemSet("lines");
			Assert.Equal(1, lines.SelectedIndex);
			Assert.Empty(form.Form.Errors);
		}

		[Fact]
		public void GridShowsOneRowPerRecordAndTakesCellEditsBack()
		{
			OrderForm form = new OrderForm(3);
			DataTable grid = Grid();
			form.Binders.AddBinding("lines", "grid", grid, "");
			form.Binders.AddBinding("lines", "gridProduct", grid.Columns["Product"], "Order.Lines.Product");
			form.Binders.AddBinding("lines", "gridQty", grid.Columns["Qty"], "Order.Lines.Qty");
			// The DataID of the lines list is expected to reach the grid.
			Sample.Lines(form.Model).DataID = "lines-1";

			form.Binders.Bind();

			Assert.Equal(3, grid.Rows.Count);
			Assert.Equal("P2", grid.Rows[2]["Product"]);
			IControl qty = (IControl)grid.Columns["Qty"];
			Assert.Equal("integer", qty.ItemType);
			Assert.Equal("Qty_0_0", qty.ItemID);
			// Qty sets no MaxLength, and the column reports int.MaxValue.
			Assert.Equal(int.MaxValue, qty.MaxLength);
			Assert.Equal("lines-1", ((IControlList)grid).DataID);

			form.Binders.SetPosition("lines", 1);
			grid.Rows[1]["Qty"] = "7";
			Assert.Equal(1, form.Binders.Validate("gridQty"));
			Assert.Equal("7", Sample.Field(form.Model, 1, "Qty").Value);
		}

		[Fact]
		public void GridBoundWithAKeyShowsTheQueryResult()
		{
			OrderForm form = new OrderForm(0);
			// A System.Data table set as the QueryTable of item Search; the grid bound to that
			// item shows its two rows.
			System.Data.DataTable result = new System.Data.DataTable();
			result.Columns.Add("Customer");
			result.Rows.Add("Smith");
			result.Rows.Add("Jones");
			Item search = new Item("Search", "");
			search.QueryTable = result;
			search.DataID = "customers";
			form.Model.Insert(search, null);
			DataTable grid = new DataTable("search");
			form.Binders.AddBinding("order", "grid", grid, "Order.Search");

			form.Binders.Bind();

			Assert.Equal(2, grid.Rows.Count);
			Assert.Equal("Jones", grid.Rows[1]["Customer"]);
			Assert.Equal("customers", ((IControlList)grid).DataID);
		}

		[Fact]
		public void ProtoGridKeepsOneCopyPerParentRecord()
		{
			// Two orders without lines; order 1 then gets one line with the default Qty "1".
			ModelBase shop = Sample.Shop(2, 0, 0);
			((ItemSetList)((ItemSet)((ItemSetList)shop["Orders"])[1])["Lines"]).Append();
			ItemBinderList binders = ShopBinders(shop);
			DataTable lines = new DataTable("lines");
			lines.Columns.Add(new DataColumn("Qty"));
			// The copies are made before the bindings are added.
			DataTable[] copies = InstantiatePerOrder(lines, 2);
			binders.AddBinding("lines", "lines", lines, "");
			binders.AddBinding("lines", "linesQty", lines.Columns["Qty"], "Shop.Orders.Lines.Qty");

			binders.Bind();
			// Copy 0 stays empty and copy 1 shows its line. Setting the proto's Position switches
			// Count between the copies.
			binders.SetPosition("orders", 1);

			Assert.Equal(0, copies[0].Rows.Count);
			Assert.Equal(1, copies[1].Rows.Count);
			Assert.Equal("1", copies[1].Rows[0]["Qty"]);
			IControlList list = lines;
			list.Position = 0;
			Assert.Equal(0, list.Count);
			list.Position = 1;
			Assert.Equal(1, list.Count);
		}

		[Fact]
		public void InitializeValuesTakesTheControlsInitialValue()
		{
			OrderForm form = new OrderForm(0);
			InitialTextBox box = new InitialTextBox();
			box.Initial = "Initial customer";
			form.Binders.AddBinding("order", "txtInitial", box, "Order.Customer");
			Item customer = (Item)form.Model["Customer"];

			form.Binders.InitializeValues();
			Assert.Equal("Initial customer", customer.Value);

			// Validating the required customer with an empty value leaves errors. Initialize is
			// expected to restore "Smith" and clear both the item's errors and the model's
			// ErrorItems.
			customer.Value = "";
			customer.OnValidate(this, new ItemValidateEventArgs(true));
			form.Binders.Initialize();
			Assert.Equal("Smith", customer.Value);
			Assert.Empty(customer.Errors);
			Assert.Empty(form.Model.ErrorItems);
		}

		[Fact]
		public void ClearAllBindingsForgetsTheControls()
		{
			OrderForm form = new OrderForm(1);
			form.Binders.Bind();
			form.Customer.Text = "Jones";
			form.Binders.FindChanged();

			// The change mark made by FindChanged goes too. Bind then no longer reaches the box,
			// which keeps "Jones", and Validate returns -1 for the unknown name.
			form.Binders.ClearAllBindings();
			((Item)form.Model["Customer"]).Value = "Brown";
			form.Binders.Bind();

			Assert.False(form.Binders.IsChanged("txtCustomer"));
			Assert.Equal("Jones", form.Customer.Text);
			Assert.Equal(-1, form.Binders.Validate("txtCustomer"));
		}
		#endregion

		#region rules
		[Fact]
		public void PositionOutsideTheListIsRefusedAndTheCountAppends()
		{
			OrderForm form = new OrderForm(3);

			// Position 5 lies beyond 3 lines, so it is refused with an error and the position
			// stays 0. Position 3, equal to the count, appends a fourth record.
			form.Binders.SetPosition("lines", 5);
			Assert.Equal(new[] { "Order: SY-UIBEHAVIOUR-20 the position must lie between 0 and 3" }, form.Form.Errors);
			Assert.Equal(0, form.Binders.GetPosition("lines"));

			form.Binders.SetPosition("lines", 3);
			Assert.Equal(3, form.Binders.GetPosition("lines"));
			Assert.Equal(4, form.Binders.GetCount("lines"));
		}

		[Fact]
		public void ListLimitsRefuseTheChangeAndKeepTheList()
		{
			OrderForm form = new OrderForm(5);
			ItemSetList lines = Sample.Lines(form.Model);

			// With five lines and MaxOccurs 5, the append, the insert and the appending position 5
			// are each refused, giving three errors and a count of 5.
			form.Binders.AppendItemSet("lines");
			form.Binders.InsertItemSet("lines");
			form.Binders.SetPosition("lines", 5);
			Assert.Equal(5, lines.Count);
			Assert.Equal(0, form.Binders.GetPosition("lines"));

			// With MinOccurs 5 the remove is refused as well.
			lines.MinOccurs = 5;
			form.Binders.RemoveItemSet("lines");
			Assert.Equal(5, lines.Count);
			Assert.Equal(new[] {
				"Order: SY-UIBEHAVIOUR-14 at most 5 records are allowed",
				"Order: SY-UIBEHAVIOUR-14 at most 5 records are allowed",
				"Order: SY-UIBEHAVIOUR-14 at most 5 records are allowed",
				"Order: SY-UIBEHAVIOUR-15 at least 5 records are required" }, form.Form.Errors);
		}

		[Fact]
		public void RemovingTheLastRecordMovesThePositionBack()
		{
			OrderForm form = new OrderForm(3);
			// Removing the last of three records at position 2 moves the position back to 1.
			form.Binders.SetPosition("lines", 2);

			form.Binders.RemoveItemSet("lines");

			Assert.Equal(1, form.Binders.GetPosition("lines"));
			Assert.Equal(new[] { "P0", "P1" }, Products(form.Model));
		}

		[Fact]
		public void InvalidValueIsReportedAndTheOldValueKept()
		{
			OrderForm form = new OrderForm(1);
			form.Binders.Bind();
			form.Qty.Text = "many";

			// Validate returns -1, the error names the box, the item keeps "1" and the box stays
			// marked changed.
			Assert.Equal(-1, form.Binders.Validate("txtQty"));

			Assert.Equal(new[] { "Qty: 'many' is not a valid integer." }, form.Form.Errors);
			Assert.Same(form.Qty, form.Form.ErrorControls[0]);
			Assert.Equal("1", Sample.Field(form.Model, 0, "Qty").Value);
			Assert.True(form.Binders.IsChanged("txtQty"));
			Assert.Empty(form.Model.ErrorItems);
		}

		[Fact]
		public void FindChangedCountsEachChangeAndBindKeepsTheEdit()
		{
			OrderForm form = new OrderForm(1);
			form.Binders.Bind();
			form.Customer.Text = "Jones";

			// Each FindChanged adds one mark, so two RemoveChanged calls are needed. Bind keeps
			// the marked box's text.
			form.Binders.FindChanged();
			form.Binders.FindChanged();
			form.Binders.Bind();

			Assert.Equal("Jones", form.Customer.Text);
			Assert.False(form.Binders.IsChanged("txtQty"));
			form.Binders.RemoveChanged("txtCustomer");
			Assert.True(form.Binders.IsChanged("txtCustomer"));
			form.Binders.RemoveChanged("txtCustomer");
			Assert.False(form.Binders.IsChanged("txtCustomer"));
		}

		[Fact]
		public void ButtonValidatesItsItemWhileEnabled()
		{
			OrderForm form = new OrderForm(0);
			Item save = new Item("Save", "");
			form.Model.Insert(save, null);
			Button button = new Button();
			form.Binders.AddBinding("order", "btnSave", button, "Order.Save");
			form.Binders.Bind();

			// Validate returns 1 while Save is enabled, and 0 after it is disabled and bound
			// again.
			Assert.Equal(1, form.Binders.Validate("btnSave"));

			save.Enabled = false;
			form.Binders.Bind();
			Assert.Equal(0, form.Binders.Validate("btnSave"));
		}

		[Fact]
		public void WebCheckBoxChangesWithItsCheckedState()
		{
			OrderForm form = new OrderForm(0);
			Item paid = new Item("Paid", "true");
			paid.Type = "boolean";
			form.Model.Insert(paid, null);
			System.Web.UI.WebControls.CheckBox box = new System.Web.UI.WebControls.CheckBox();
			form.Binders.AddBinding("order", "chkPaid", box, "Order.Paid");
			form.Binders.Bind();

			// Checked true matches the item's "true", so nothing is changed; false differs and
			// marks the box.
			box.Checked = true;
			form.Binders.FindChanged();
			Assert.False(form.Binders.IsChanged("chkPaid"));

			box.Checked = false;
			form.Binders.FindChanged();
			Assert.True(form.Binders.IsChanged("chkPaid"));
		}

		[Fact]
		public void GridBindingReportsEachBindAndTakesOnlyLayoutTablesAndColumns()
		{
			OrderForm form = new OrderForm(2);
			DataTable grid = Grid();
			// AddBinding returns the ItemBinding. ControlBindingDone is expected to fire once per
			// Bind with DataChanged true, and Control to refuse System.Data types and keep the
			// grid.
			ItemBinding table = form.Binders.AddBinding("lines", "grid", grid, "");
			ItemBinding column = form.Binders.AddBinding("lines", "gridQty", grid.Columns["Qty"], "Order.Lines.Qty");
			List<bool> bound = new List<bool>();
			table.ControlBindingDone += delegate(object sender, ControlBindingDoneArgs e) { bound.Add(e.DataChanged); };

			form.Binders.Bind();
			form.Binders.Bind();

			Assert.Equal(new[] { true, true }, bound);
			Assert.Throws<System.Exception>(() => table.Control = new System.Data.DataTable());
			Assert.Throws<System.Exception>(() => column.Control = new System.Data.DataColumn("Qty"));
			Assert.Same(grid, table.Control);
			Assert.Same(grid.Columns["Qty"], column.Control);
		}

		[Fact]
		public void HelpGoesToTheToolTipOfAWindowsControlOnly()
		{
			OrderForm form = new OrderForm(1);
			Sample.Field(form.Model, 0, "Qty").Help = "How many";
			form.Binders.Bind();

			Assert.Equal("How many", form.Binders.GetHelp(form.Qty));
			Assert.Equal("Who ordered", form.Binders.GetHelp(form.Customer));

			// An HTML input gets the item's id in its attributes.
			System.Web.UI.HtmlControls.HtmlInputText html = new System.Web.UI.HtmlControls.HtmlInputText();
			form.Binders.AddBinding("order", "htmlCustomer", html, "Order.Customer");
			form.Binders.Bind();
			Assert.Equal("Customer_0", html.Attributes["itemId"]);
		}

		[Fact]
		public void BindReportsTheModelsErrorItemsOnce()
		{
			OrderForm form = new OrderForm(1);
			Item product = Sample.Field(form.Model, 0, "Product");
			// "P0" is longer than MaxLength 1, so validating records an error item. The first Bind
			// reports it against the form and empties ErrorItems, so the second Bind adds nothing.
			product.MaxLength = 1;
			product.OnValidate(this, new ItemValidateEventArgs(false));

			form.Binders.Bind();
			form.Binders.Bind();

			Assert.Equal(new[] { "Product: at most 1 characters are allowed." }, form.Form.Errors);
			Assert.Same(form.Form, form.Form.ErrorControls[0]);
			Assert.Empty(form.Model.ErrorItems);
		}

		[Fact]
		public void CustomDateFormatReformatsDatesAndKeepsOtherText()
		{
			OrderForm form = new OrderForm(2);
			Sample.Field(form.Model, 0, "Product").Value = "2024-05-31";
			DataTable grid = Grid();
			grid.Columns["Product"].ExtendedProperties["CustomDateFormat"] = "dd.MM.yyyy";
			form.Binders.AddBinding("lines", "gridProduct", grid.Columns["Product"], "Order.Lines.Product");

			form.Binders.Bind();

			Assert.Equal("31.05.2024", grid.Rows[0]["Product"]);
			Assert.Equal("P1", grid.Rows[1]["Product"]);
		}

		[Fact]
		public void ThreeLevelsOfProtoGridsFollowEachParentPosition()
		{
			ModelBase shop = Sample.Shop(2, 2, 1);
			ItemBinderList binders = ShopBinders(shop);
			binders.AddBinder("lines", "parts", "Shop.Orders.Lines.Parts");
			DataTable orders = new DataTable("orders");
			((IControl)orders).Binding = binders.AddBinding("orders", "orders", orders, "");
			DataTable lines = new DataTable("lines", orders);
			DataTable[] lineCopies = InstantiatePerOrder(lines, 2);
			((IControl)lines).Binding = binders.AddBinding("lines", "lines", lines, "");
			DataTable parts = new DataTable("parts", lines);
			parts.Columns.Add(new DataColumn("Name"));
			DataTable[,] partCopies = new DataTable[2, 2];
			// For each order position the parts proto is copied as a mapping table. Each copy is
			// instantiated once per line position, giving a two-by-two grid of tables.
			for (int o = 0; o < 2; o++)
			{
				((IControlList)lines).Position = o;
				DataTable copy = (DataTable)((IProtoControl)parts).CopyProto();
				copy.IsMapping = true;
				for (int l = 0; l < 2; l++)
				{
					((IControlList)copy).Position = l;
					partCopies[o, l] = (DataTable)((IProtoControl)copy).Instantiate();
				}
			}
			((IControl)parts).Binding = binders.AddBinding("parts", "parts", parts, "");
			binders.AddBinding("parts", "partsName", parts.Columns["Name"], "Shop.Orders.Lines.Parts.Name");

			binders.Bind();
			binders["lines"].Position = 1;
			binders.Bind();
			binders.SetPosition("orders", 1);

			Assert.Equal(2, orders.Rows.Count);
			Assert.Equal(2, lineCopies[1].Rows.Count);
			Assert.Equal("N000", partCopies[0, 0].Rows[0]["Name"]);
			Assert.Equal("N010", partCopies[0, 1].Rows[0]["Name"]);
			Assert.Equal("N100", partCopies[1, 0].Rows[0]["Name"]);
			Assert.Equal(0, partCopies[1, 1].Rows.Count);
		}
		#endregion

		#region helpers
		/// <summary>
		/// The Product value of each line, in list order.
		/// </summary>
		private static string[] Products(ModelBase order)
		{
			ItemSetList lines = Sample.Lines(order);
			string[] products = new string[lines.Count];
			for (int i = 0; i < lines.Count; i++)
				products[i] = Sample.Field(order, i, "Product").Value;
			return products;
		}

		/// <summary>
		/// A grid named "lines" with Product and Qty columns.
		/// </summary>
		private static DataTable Grid()
		{
			DataTable grid = new DataTable("lines");
			grid.Columns.Add(new DataColumn("Product"));
			grid.Columns.Add(new DataColumn("Qty"));
			return grid;
		}

		/// <summary>
		/// Chains binders shop, orders and lines, each under the one before by name.
		/// </summary>
		private static ItemBinderList ShopBinders(ModelBase shop)
		{
			ItemBinderList binders = new ItemBinderList();
			binders.AddBinder(shop, "shop", "Shop");
			binders.AddBinder("shop", "orders", "Shop.Orders");
			binders.AddBinder("orders", "lines", "Shop.Orders.Lines");
			return binders;
		}

		/// <summary>
		/// Makes the table a mapping proto with one copy per order position.
		/// </summary>
		private static DataTable[] InstantiatePerOrder(DataTable proto, int orders)
		{
			// Each Instantiate copies the proto for the Position set just before it, one copy per
			// order.
			proto.IsMapping = true;
			DataTable[] copies = new DataTable[orders];
			for (int o = 0; o < orders; o++)
			{
				((IControlList)proto).Position = o;
				copies[o] = (DataTable)((IProtoControl)proto).Instantiate();
			}
			return copies;
		}
		#endregion
	}
}
