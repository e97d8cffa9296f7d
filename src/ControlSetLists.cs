using System.Collections;
using M = Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{

	/// <summary>Implementation of <c>IControlSetLists</c> interface.</summary>
	public class ControlSetLists : ArrayList, IControlSetLists, Brironix.UISigma.IObjects
	{
		#region	implementation of IControlSetLists.this indexer property
		IControlSetList IControlSetLists.this[string name] 
		{ 
			get 
			{ 
				foreach(IControlSetList csl in this)
				{
					if(csl.Name == name) return csl;
				}
				return null;
			} 
		}
		#endregion

		#region	implementation of Find method
		/// <summary>Searches for obejct with the given name into the given <c>IObjects</c> collection</summary>
		/// <param name="coll"><c>IObjects</c> collection where the object is to be searched</param>
		/// <param name="name">Name of the object to look for</param>
		/// <returns>The object which was found or null, if no object was found</returns>
		private static IControlSetList Find(Brironix.UISigma.IObjects coll, string name)
		{
			// A null collection is reached when a list holds no first set to descend into, and the
			// result is simply "not found".
			if(coll == null) return null;
			IControlSetList res=null;
			foreach (Brironix.UISigma.IObject obj in coll)
			{
				res = obj as IControlSetList;
				if(res == null)
					continue;
				if (res.Name == name) return res;
				// The search looks only inside the first set of each list; lists nested in later
				// sets are not searched.
				res = Find(res.Count > 0 ? res[0] : null, name);
				if(res != null) return res;
			}
			return null;
		}	
		IControlSetList IControlSetLists.Find(string name)
		{
			return Find(this, name);
		}
		#endregion

		#region	implementation of Insert method
		void IControlSetLists.Insert(IControlSetList val, IControlSetList before)
		{
			if (val == null) throw new System.ArgumentNullException("val should not be null");
			if (before != null)
			{
				int pos = this.IndexOf(before);
				// A before that is not in the collection does not raise an error; val is appended
				// at the end.
				if (pos != -1) this.Insert(pos, val);
				else this.Add(val);
			}
			else this.Add(val);
		}
		#endregion

		#region	implementation of IObjects interface
		Brironix.UISigma.IObject Brironix.UISigma.IObjects.this[string name] 
		{ 
			get 
			{ 
				foreach(IControlSetList csl in this)
				{
					if(csl.Name == name) return csl;
				}
				return null;
			} 
		}

		void Brironix.UISigma.IObjects.Insert(Brironix.UISigma.IObject val, Brironix.UISigma.IObject before) {}
		#endregion
	} //---------------- class ControlSetLists ------------------

} //---------------- namespace Brironix.UISigma.Layout ---------
