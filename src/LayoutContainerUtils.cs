using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
	/// <summary>
	/// Reports the layout errors of the binders to the hosting form.
	/// </summary>
	public class LayoutContainerUtils
	{
		/// <summary>
		/// Sends one text naming the model and the error, e.g. "Order: SY-UIBEHAVIOUR-14 at most 5
		/// records are allowed", to the container, or to the trace when there is no container.
		/// </summary>
		public static void SetLayoutError(ILayoutContainer container, ModelBase model, string area, string module, int number, int limit)
		{
			string text = model.Name + ": " + area + "-" + module + "-" + number + " ";
			switch (number)
			{
				case 14:
					text += "at most " + limit + " records are allowed";
					break;
				case 15:
					text += "at least " + limit + " records are required";
					break;
				case 20:
					text += "the position must lie between 0 and " + limit;
					break;
				default:
					text += "limit " + limit;
					break;
			}

			if (container != null)
				container.SetError(text);
			else
				Tracer.Write(text);
		}
	}
}
