using System.Collections;

namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// A list of models.
	/// </summary>
	public class Models : ArrayList, IModels
	{
		#region IModels members
		bool IModels.Contains(IModel model)
		{
			return Contains(model);
		}

		/// <summary>
		/// A before that is not in the list throws from ArrayList.Insert.
		/// </summary>
		void IModels.Insert(IModel model, IModel before)
		{
			if (before == null)
				Add(model);
			else
				Insert(IndexOf(before), model);
		}
		#endregion
	}
}
