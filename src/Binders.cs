/*
 * A collection of child binders: the Create overloads build a Binder under the owning binder and
 * append it, and the name indexer returns the first binder with that exact name, or null.
 */
using System.Collections;

namespace Brironix.UISigma.Layout
{
	public class Binders : ArrayList, IBinders
	{
		protected IBinder _binder = null;
	
		public Binders(IBinder binder)
		{
			this._binder = binder;
		}
	
		IBinder IBinders.this [string name]
		{
			get
			{
				foreach(IBinder binder in this)
					if(binder.Name==name)
						return binder;
				return null;
			}
		}

    IBinder IBinders.Create(string name, Brironix.UISigma.Behaviour.IItemSetList itemSetList, IControlSetList controlSetList)
    {
      IBinder binder = new Binder(this._binder, name, itemSetList.Name, controlSetList.Name);
      this.Add(binder);
      return binder;
    }

		IBinder IBinders.Create(string name, string itemSetListName, string controlSetListName)
		{
			IBinder binder = new Binder(this._binder, name, itemSetListName, controlSetListName);
			this.Add(binder);
			return binder;
		}
	}
}
