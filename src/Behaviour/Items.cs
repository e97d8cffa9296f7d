using System.Collections;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// A list of fields looked up by name; the first match wins, and an unknown name gives null.
	/// </summary>
	public class Items : ArrayList, IItems
	{
		#region IItems members
		IItem IItems.this[string name]
		{
			get
			{
				foreach (IItem item in this)
				{
					if (item.Name == name)
						return item;
				}
				return null;
			}
		}

		IItem IItems.Create(string name)
		{
			IItem item = new Item(name, string.Empty);
			Add(item);
			return item;
		}
		#endregion
	}
}
