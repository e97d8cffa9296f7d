using System;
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
			Item qty = new Item("Qty", "1");
			qty.Type = "integer";
			line.Insert(qty, null);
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

namespace Brironix.UISigma.Layout.Tests
{
	/// <summary>
	/// A control of a control set as a form hands it in: it shows Text, takes it from its item on
	/// Update(false) and gives it to its item on Update(true); its transaction is its item's. Its
	/// copies join its binding.
	/// </summary>
	internal class TestControl : IMyControl
	{
		private string _name;
		private IControlSet _controlSet = null;
		private IBinding _binding = null;
		private IItem _item = null;
		internal string Text = null;
		internal bool AutoUpdate = true;

		public event ControlValidateEventHandler ValidateEvent;

		internal TestControl(string name)
		{
			_name = name;
		}

		/// <summary>
		/// The user types a value and leaves the control.
		/// </summary>
		internal void Edit(string text)
		{
			Text = text;
			if (ValidateEvent != null)
				ValidateEvent(this, ControlValidateEventArgs.Empty);
		}

		string IObject.Name { get { return _name; } }
		string IObject.PathName { get { return (_controlSet == null ? "" : _controlSet.PathName) + "\\" + _name; } }
		ITransaction IObject.StateTransaction { get { return null; } }
		ITransaction IObject.ActionTransaction { get { return _item.ActionTransaction; } }
		IProperties IMyControl.Properties { get { return null; } }
		ControlState IMyControl.State { get { return ControlState.Ready; } }
		object IMyControl.Value { get { return Text; } set { Text = (string)value; } }
		bool IMyControl.AutoUpdate { get { return AutoUpdate; } }
		ILayout IMyControl.Layout { get { return null; } }
		IControlSet IMyControl.ControlSet { get { return _controlSet; } set { _controlSet = value; } }
		IBinding IMyControl.Binding { get { return _binding; } set { _binding = value; } }
		IItem IMyControl.Item { get { return _item; } set { _item = value; } }
		IPosition IMyControl.Position { get { return null; } }

		/// <summary>
		/// A refresh reaches only the controls of the set the binder is on.
		/// </summary>
		void IMyControl.Update(bool updateItem)
		{
			if (updateItem)
				_item.Value = Text;
			else if (_controlSet != null && _controlSet == _binding.Parent.ControlSet)
				Text = _item.Value;
		}

		string IMyControl.Dump()
		{
			return Utilities.Dump(this);
		}

		IMyControl IMyControl.Instantiate(IControlSet parent)
		{
			TestControl copy = new TestControl(_name);
			copy.AutoUpdate = AutoUpdate;
			copy._binding = _binding;
			_binding.Controls.Insert(copy);
			return copy;
		}

		void IDisposable.Dispose()
		{
		}
	}

	/// <summary>
	/// The form of the control-set binders: its layout, which also shows the errors.
	/// </summary>
	internal class TestLayout : ILayout, ILayoutContainer
	{
		internal List<string> Errors = new List<string>();
		private ControlSetLists _lists = new ControlSetLists();
		private BinderList _binderList;

		internal TestLayout()
		{
			_binderList = new BinderList(this);
		}

		IBinderList ILayout.BinderList { get { return _binderList; } }
		IControlSetLists ILayout.ControlSetLists { get { return _lists; } }
		Brironix.UISigma.Behaviour.IModels ILayout.Models { get { return ((IBinderList)_binderList).Models; } }

		string ILayout.Dump()
		{
			throw new NotSupportedException();
		}

		IControlSetList ILayout.CreateControlSetList(IControlSet parent, string name, Brironix.UISigma.Behaviour.IItemSetList itemSetList)
		{
			throw new NotSupportedException();
		}

		IControlSetList ILayout.CreateProtoControlSetList(IControlSet parent, string name, string itemSetListName)
		{
			throw new NotSupportedException();
		}

		IControlSetList ILayout.FindProtoControlSetList(string name)
		{
			return ((IControlSetLists)_lists).Find(name);
		}

		void ILayoutContainer.SetError(string errors)
		{
			Errors.Add(errors);
		}

		void ILayoutContainer.SetError(object control, string description, Brironix.UISigma.Behaviour.SevLevel severity)
		{
			Errors.Add(description);
		}
	}

	/// <summary>
	/// A shop form of control sets: a set per order with a Number control, a position control and a
	/// nested list "lines" with a set per line holding a Qty control.
	/// </summary>
	internal class ShopLayout
	{
		internal ModelBase Model;
		internal TestLayout Layout = new TestLayout();
		internal IBinderList Binders;
		internal ControlSetList Orders;
		internal IBinder OrdersBinder;
		internal IBinder LinesBinder;
		internal TestControl Number = new TestControl("Number");
		internal TestControl Pos = new TestControl("GetPos");
		internal TestControl Qty = new TestControl("Qty");

		internal ShopLayout(int orders, int lines)
		{
			Model = Sample.Shop(orders, lines, 0);
			Binders = ((ILayout)Layout).BinderList;
			ControlSet orderProto = new ControlSet(null, null);
			ControlSetList linesProto = new ControlSetList(null, "lines", "Lines");
			((IObjects)orderProto).Insert(Number, null);
			((IObjects)orderProto).Insert(Pos, null);
			((IObjects)orderProto).Insert(linesProto, null);
			((IObjects)((IControlSetList)linesProto).ProtoControlSet).Insert(Qty, null);
			ItemSetList orderList = (ItemSetList)Model["Orders"];
			Orders = new ControlSetList(null, "orders", orderList, orderProto);
			((ILayout)Layout).ControlSetLists.Insert(Orders, null);

			OrdersBinder = Binders.Binders.Create("orders", orderList, Orders);
			LinesBinder = OrdersBinder.Binders.Create("lines", "Lines", "lines");
			Binders.CreateBinding(OrdersBinder, "Number", "Number", Number);
			Binders.CreateBinding(OrdersBinder, "GetPos", "GetPos", Pos);
			Binders.CreateBinding(LinesBinder, "Qty", "Qty", Qty);
		}

		/// <summary>
		/// The control of that name in the set of the order, e.g. Control(1, "Number").
		/// </summary>
		internal TestControl Control(int order, string name)
		{
			return (TestControl)((IControlSetList)Orders)[order][name];
		}

		internal TestControl LineControl(int order, int line)
		{
			IControlSetList lines = (IControlSetList)((IControlSetList)Orders)[order]["lines"];
			return (TestControl)lines[line]["Qty"];
		}
	}
}
