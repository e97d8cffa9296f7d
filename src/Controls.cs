/*
 * An ArrayList of controls with lookup by name that returns the first match or null, insertion
 * that rejects duplicates, and events raised after a control is added or removed. Handler
 * exceptions are traced rather than rethrown, so a failing subscriber does not undo the change.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Brironix.UISigma;


namespace Brironix.UISigma.Layout
{
	public class Controls : ArrayList, IControls
	{

		public event ControlEventHandler ControlInserted;

		public event ControlEventHandler ControlRemoved;
		
		IMyControl IControls.this[string name]
		{
			get
			{
				foreach (IMyControl control in this)
				{
					if (control.Name == name)
						return control;
				}
				return null;
			}
		}


		void IControls.Insert(IMyControl val)
		{
			if (Contains(val))
				throw new ArgumentException("Control already contains in collection");
			Add(val);
			RaiseControlInserted(val);
		}


		void IControls.Remove(IMyControl val)
		{
			// Removing a control that is not in the list does nothing and raises no event.
			if (Contains(val)) 
			{
				Remove(val);
				RaiseControlRemoved(val);
			}
		}


		void IControls.Clear()
		{
			Clear();
		}


		bool IControls.Contains(IMyControl val)
		{
			return Contains(val);
		}


		protected void RaiseControlInserted(IMyControl control)
		{
			if (ControlInserted != null)
			{
				try 
				{
					ControlInserted(control);
				}
				catch (Exception x)
				{
					Tracer.Write(x);
				}
			}
		}


		protected void RaiseControlRemoved(IMyControl control)
		{
			if (ControlRemoved != null)
			{
				try 
				{
					ControlRemoved(control);
				}
				catch (Exception x)
				{
					Tracer.Write(x);
				}
			}
		}
	}
}
