using System;
using System.Drawing;
using System.Windows.Forms;
using Brironix.UISigma.Behaviour;
using Brironix.UISigma.Layout;

namespace Brironix.UISigma.Examples
{
	/// <summary>
	/// The library's example: an order with a customer and up to five lines, shown in text boxes
	/// bound through ItemBinderList. The form is the layout container and shows errors in a label.
	/// </summary>
	public class OrderForm : Form, ILayoutContainer
	{
		private ModelBase _order = CreateOrder();
		private ItemBinderList _binders = new ItemBinderList();
		private Label _errors = new Label();
		private int _top = 12;
		private int _buttonLeft = 12;

		[STAThread]
		public static void Main()
		{
			Application.Run(new OrderForm());
		}

		/// <summary>
		/// "Order": Customer (required, at most 20 characters) and Lines (Product, Qty of type
		/// "integer"; at most 5 records), with one line.
		/// </summary>
		private static ModelBase CreateOrder()
		{
			ModelBase order = new ModelBase("Order");
			Item customer = new Item("Customer", "");
			customer.RequiredLevel = RequiredLevel.RequiredModifiable;
			customer.MaxLength = 20;
			customer.Help = "The customer's name, at most 20 characters";
			order.Insert(customer, null);

			ItemSet line = new ItemSet("Line");
			line.Insert(new Item("Product", ""), null);
			Item qty = new Item("Qty", "1");
			qty.Type = "integer";
			qty.Help = "How many, a whole number";
			line.Insert(qty, null);
			ItemSetList lines = new ItemSetList("Lines", line);
			lines.MaxOccurs = 5;
			order.Insert(lines, null);
			lines.Append();
			return order;
		}

		public OrderForm()
		{
			Text = "Order";
			ClientSize = new Size(420, 230);
			_order.LayoutContainer = this;
			_binders.LayoutContainer = this;
			_binders.InitHelp();
			_binders.AddBinder(_order, "order", "Order");
			_binders.AddBinder("order", "lines", "Order.Lines");

			_binders.AddBinding("order", "txtCustomer", AddTextBox("Customer"), "Order.Customer");
			_binders.AddBinding("lines", "txtProduct", AddTextBox("Product"), "Order.Lines.Product");
			_binders.AddBinding("lines", "txtQty", AddTextBox("Qty"), "Order.Lines.Qty");
			Label position = new Label();
			position.SetBounds(100, _top, 100, 20);
			Controls.Add(position);
			_binders.AddBinding("lines", "lblPosition", position, "GetPosCnt");

			_top += 28;
			AddButton("Previous", delegate { Move(-1); });
			AddButton("Next", delegate { Move(1); });
			AddButton("Append", delegate { _binders.AppendItemSet("lines"); Move(_binders.GetCount("lines")); });
			AddButton("Remove", delegate { _binders.RemoveItemSet("lines"); });
			AddButton("Validate", delegate { ValidateAll(); });
			_errors.SetBounds(12, _top + 36, 396, 60);
			_errors.ForeColor = Color.DarkRed;
			Controls.Add(_errors);

			_binders.Bind();
		}

		#region ILayoutContainer members
		void ILayoutContainer.SetError(string errors)
		{
			_errors.Text = errors;
		}

		void ILayoutContainer.SetError(object control, string description, SevLevel severity)
		{
			_errors.Text = description;
		}
		#endregion

		#region controls
		private TextBox AddTextBox(string caption)
		{
			Label label = new Label();
			label.Text = caption;
			label.SetBounds(12, _top + 3, 80, 20);
			TextBox box = new TextBox();
			box.SetBounds(100, _top, 200, 20);
			Controls.Add(label);
			Controls.Add(box);
			_top += 28;
			return box;
		}

		private void AddButton(string caption, EventHandler click)
		{
			Button button = new Button();
			button.Text = caption;
			button.SetBounds(_buttonLeft, _top, 75, 25);
			_buttonLeft += 80;
			button.Click += delegate(object sender, EventArgs e) { _errors.Text = ""; click(sender, e); };
			Controls.Add(button);
		}
		#endregion

		#region actions
		/// <summary>
		/// Moves to the line before or after the current one, as far as the first and last line.
		/// </summary>
		private void Move(int step)
		{
			int position = Math.Max(0, Math.Min(_binders.GetPosition("lines") + step, _binders.GetCount("lines") - 1));
			_binders.SetPosition("lines", position);
		}

		/// <summary>
		/// Takes every edited text box back into the order; the first invalid value is shown.
		/// </summary>
		private void ValidateAll()
		{
			foreach (string key in new string[] { "txtCustomer", "txtProduct", "txtQty" })
			{
				if (_binders.Validate(key) < 0)
					return;
			}
		}
		#endregion
	}
}
