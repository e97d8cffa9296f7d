namespace Brironix.UISigma.Behaviour
{
	/// <summary>
	/// Models in order; Insert places a model before the given one, or at the end when before is
	/// null.
	/// </summary>
	public interface IModels : global::System.Collections.ICollection
	{
		bool Contains(IModel model);
		void Insert(IModel model, IModel before);
	}
}
