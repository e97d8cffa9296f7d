/*
 * Holds a binder's bindings in list order and finds one by name with a linear scan that returns
 * the first match or null. Create makes a binding owned by the binder given at construction and
 * appends it without the duplicate check that Insert applies.
 */
using System;
using System.IO;
using System.Collections;
using System.Windows.Forms;

using Brironix.UISigma;
using Brironix.UISigma.Behaviour;

namespace Brironix.UISigma.Layout
{
	public class Bindings: ArrayList, IBindings
	{
		private IBinder binder_;


		public Bindings(IBinder binder)
		{
			binder_ = binder;
		}


		IBinding IBindings.this[string name]
		{
			get
			{
				foreach (IBinding binding in this)
				{
					if (binding.Name == name)
						return binding;
				}
				return null;
			}
		}


		void IBindings.Insert(IBinding val)
		{
			if (Contains(val))
				throw new ArgumentException("Binding already exists in collection");
			Add(val);
		}

		void IBindings.Remove(IBinding val)
		{
			if (Contains(val))
				Remove(val);
		}


		IBinding IBindings.Create(string name, string itemName)
		{
			IBinding binding = new Binding(binder_, name, itemName);
			Add(binding);
			return binding;
		}


		void IBindings.Clear()
		{
			Clear();
		}
	}
}
