using System.Xml;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// Converts the XML Schema text of a field's value for a control.
	/// </summary>
	public class ScaTypeConverter
	{
		/// <summary>
		/// "true" or "1" gives "True", "false" or "0" gives "False"; other text throws
		/// FormatException.
		/// </summary>
		public static string XmlStringToBoolean(string value)
		{
			return XmlConvert.ToBoolean(value).ToString();
		}
	}
}
