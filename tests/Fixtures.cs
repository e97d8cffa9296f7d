using System.Collections.Generic;
using System.Windows.Forms;
using Brironix.UISigma.Behaviour;

// Windows Forms under Mono is not safe for concurrent use: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Brironix.UISigma.Layout.Tests
{
	/// <summary>
	/// The models the tests bind: an order with a required customer and a list of lines.
	/// </summary>
	internal static class Sample
	{
		/// <summary>
		/// "Order": Customer (required, at most 20 characters, with help) and Lines (Product, Qty
		/// of type "integer"; at most 5 records), with the given number of lines P0, P1, ...
		/// </summary>
		internal static ModelBase Order(int lines)
		{
			ModelBase order = new ModelBase("Order");
			Item customer = new Item("Customer", "Smith");
			customer.RequiredLevel = RequiredLevel.RequiredModifiable;
			customer.MaxLength = 20;
			customer.Help = "Who ordered";
			order.Insert(customer, null);

			ItemSet line = new ItemSet("Line");
			line.Insert(new Item("Product", ""), null);
			Item qty = new Item("Qty", "1");
			qty.Type = "integer";
			line.Insert(qty, null);
			ItemSetList list = new ItemSetList("Lines", line);
			list.MaxOccurs = 5;
			order.Insert(list, null);
			for (int i = 0; i < lines; i++)
			{
				list.Append();
				Field(order, i, "Product").Value = "P" + i;
			}
			return order;
		}

		/// <summary>
		/// "Shop": a list Orders of records holding a list Lines of records holding a list Parts of
		/// records with a field Name; Lines and Parts get the given number of records each.
		/// </summary>
		internal static ModelBase Shop(int orders, int lines, int parts)
		{
			ItemSet part = new ItemSet("Part");
			part.Insert(new Item("Name", ""), null);
			ItemSet line = new ItemSet("Line");
			line.Insert(new Item("Qty", "1"), null);
			line.Insert(new ItemSetList("Parts", part), null);
			ItemSet order = new ItemSet("Order");
			order.Insert(new Item("Number", ""), null);
			order.Insert(new ItemSetList("Lines", line), null);
			ModelBase shop = new ModelBase("Shop");
			ItemSetList orderList = new ItemSetList("Orders", order);
			shop.Insert(orderList, null);

			for (int o = 0; o < orders; o++)
			{
				orderList.Append();
				ItemSet orderRecord = (ItemSet)orderList[o];
				((Item)orderRecord["Number"]).Value = "O" + o;
				ItemSetList lineList = (ItemSetList)orderRecord["Lines"];
				for (int l = 0; l < lines; l++)
				{
					lineList.Append();
					ItemSet lineRecord = (ItemSet)lineList[l];
					((Item)lineRecord["Qty"]).Value = o + "" + l;
					ItemSetList partList = (ItemSetList)lineRecord["Parts"];
					for (int p = 0; p < parts; p++)
					{
						partList.Append();
						((Item)((ItemSet)partList[p])["Name"]).Value = "N" + o + l + p;
					}
				}
			}
			return shop;
		}

		internal static ItemSetList Lines(ModelBase order)
		{
			return (ItemSetList)order["Lines"];
		}

		internal static Item Field(ModelBase order, int line, string name)
		{
			return (Item)((ItemSet)Lines(order)[line])[name];
		}
	}

	/// <summary>
	/// The hosting form: it keeps the errors it is given.
	/// </summary>
	internal class TestForm : Form, ILayoutContainer
	{
		internal List<string> Errors = new List<string>();
		internal List<object> ErrorControls = new List<object>();

		void ILayoutContainer.SetError(string errors)
		{
			Errors.Add(errors);
		}

		void ILayoutContainer.SetError(object control, string description, SevLevel severity)
		{
			Errors.Add(description);
			ErrorControls.Add(control);
		}
	}

	/// <summary>
	/// An order form as a form builds it: binders "order" and "lines", a customer box and a
	/// quantity box.
	/// </summary>
	internal class OrderForm
	{
		internal ModelBase Model;
		internal TestForm Form = new TestForm();
		internal ItemBinderList Binders = new ItemBinderList();
		internal TextBox Customer = new TextBox();
		internal TextBox Qty = new TextBox();

		internal OrderForm(int lines)
		{
			Model = Sample.Order(lines);
			Model.LayoutContainer = Form;
			Binders.LayoutContainer = Form;
			Binders.InitHelp();
			Form.Controls.Add(Customer);
			Form.Controls.Add(Qty);
			Binders.AddBinder(Model, "order", "Order");
			Binders.AddBinder("order", "lines", "Order.Lines");
			Binders.AddBinding("order", "txtCustomer", Customer, "Order.Customer");
			Binders.AddBinding("lines", "txtQty", Qty, "Order.Lines.Qty");
		}
	}
}
