using System.Collections.Generic;
using System.Windows.Forms;
using Brironix.UISigma.Behaviour;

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
