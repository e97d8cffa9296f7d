using System.Drawing;
using System.Windows.Forms;
using Xunit;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout.Tests
{
	public class FormBindingTests
	{
		[Fact]
		public void BindShowsTheRecordInTheControls()
		{
			OrderForm form = new OrderForm(2);
			Sample.Field(form.Model, 0, "Qty").Value = "3";
			Item customer = (Item)form.Model["Customer"];
			customer.MaxLength = 20;

			form.Binders.Bind();

			Assert.Equal("Smith", form.Customer.Text);
			Assert.Equal("3", form.Qty.Text);
			Assert.Equal(20, form.Customer.MaxLength);
			Assert.Equal(true, form.Customer.Tag);
			Assert.Equal(Color.Black, form.Customer.ForeColor);
			Assert.Equal("Who ordered", form.Binders.GetHelp(form.Customer));
		}
	}
}
