/*
 * Holds a layout's top-level binders and moves values between controls and models. TopBinders
 * stores the root binders and records the distinct model of each item set list as binders are
 * created. FindBinder searches that tree depth-first, and CreateBinding attaches a control to a
 * named binding, creating the binding on first use. Update(true) pushes pending control values
 * through one composite transaction and reports model errors to the layout. Update(false) asks
 * every top binder to update and then empties the pending-bindings list.
 */
using System;
using System.Collections;

namespace Brironix.UISigma.Layout
{
	public class BinderList : IBinderList
	{
		private ILayout _layout;
		private TopBinders _binders;
		private IControls _controlsForUpdate = new Controls();
		private IBindings _bindingsForUpdate = new Bindings(null);
	
    public BinderList(ILayout layout)
		{
			this._layout = layout;
			this._binders = new TopBinders(this);
		}
	
    ILayout IBinderList.Layout
		{
			get
			{
				return this._layout;
			}
		}
	
    IBinders IBinderList.Binders
    {
        get
        {
			        return this._binders;
		    }
    }
    
    /// <summary>
    /// Depth-first, a parent before its children, and the first exact name match wins. Example:
    /// root A with child B named "x", followed by root C also named "x", returns B.
    /// </summary>
    private static IBinder FindBinder(IBinders binders, string name)
		{
			foreach(IBinder binder in binders)
			{
				if(binder.Name==name)
					return binder;
				IBinder found = FindBinder(binder.Binders, name);
				if(found!=null)
					return found;
			}
			return null;
		}
		
    IBinder IBinderList.FindBinder(string name)
		{
			return FindBinder(this._binders, name);
		}

		IBinding IBinderList.CreateBinding(IBinder binder, string bindingName, string itemName, IMyControl control)
		{
			if(binder==null)
				throw new ArgumentNullException("binder is null");
			
			if(bindingName==null)
				throw new ArgumentNullException("bindingName is null");
			
			if(control==null)
				throw new ArgumentNullException("control is null");
			
      // Reuses an existing binding of that name, so several controls can share one binding; the
      // control is added to the binding's controls and is given a reference back to it.
      IBinding binding  = binder.Bindings[bindingName];
      if(binding==null)
        binding = binder.Bindings.Create(bindingName, itemName);

			binding.Controls.Insert(control);
			control.Binding = binding;
			return binding;
		}

		void IBinderList.Update(bool updateItems)
		{
			// Error lists are emptied first so that only errors raised by this update are reported
			// afterwards.
			if(updateItems)
			{
				foreach(Brironix.UISigma.Behaviour.IModel model in ((IBinderList)this).Models)
					model.ErrorItems.Clear();

				Brironix.UISigma.ComplexTransaction transaction = new Brironix.UISigma.ComplexTransaction(null);
				Brironix.UISigma.ITransaction actionTrn = transaction;
				actionTrn.Begin();

          // Each control's own transaction is begun and nested in the composite one before its
          // binding writes the value, so a single Commit covers every pending control.
          foreach(IMyControl control in this._controlsForUpdate)
					{
						Brironix.UISigma.ITransaction trn = control.ActionTransaction;
						trn.Begin();
						transaction.Transactions.Insert(trn);
						control.Binding.Update(control);
					}

				// An exception from Commit rolls back the composite transaction and is rethrown,
				// so the Clear after this block runs only when nothing escaped.
				try
				{
					actionTrn.Commit();
					// On failure the pending controls stay queued and are sent again by the next
					// update; the errors of all models are joined into one message for the layout
					// container.
					if(actionTrn.State==Brironix.UISigma.TransactionState.Failed)
					{
						string errors = string.Empty;
						foreach(Brironix.UISigma.Behaviour.IModel model in ((IBinderList)this).Models)
						{
							foreach(Brironix.UISigma.Behaviour.IItem item in model.ErrorItems)
								foreach(Brironix.UISigma.Behaviour.IError error in ((Brironix.UISigma.Behaviour.IMyItem)item).Errors)
									errors += error.ToString();
						}
						ILayout layout = ((IBinderList)this).Layout;
						ILayoutContainer lc = layout as ILayoutContainer;
						lc.SetError(errors);
					}
					else
						this._controlsForUpdate.Clear();
				}
				catch{actionTrn.Rollback(); throw;}
				actionTrn.Clear();
			}
			else
			{
				foreach(IBinder binder in this._binders)
					binder.Update(updateItems);
				foreach(IBinder binder in this._binders)
					binder.Update(updateItems);
				this._bindingsForUpdate.Clear();
			}
		}

		Brironix.UISigma.Behaviour.IModels IBinderList.Models
		{
			get
			{
				return this._binders.Models;
			}
		}

		internal IControls ControlsForUpdate
		{
			get
			{
				return this._controlsForUpdate;
			}
		}

		internal IBindings BindingsForUpdate
		{
			get
			{
				return this._bindingsForUpdate;
			}
		}

		private class TopBinder : Binder, IBinder
		{
			private IBinderList _binderList = null;

			/// <summary>
			/// A root binder has no parent, returns itself as Root, keeps the set list objects
			/// directly instead of resolving them by name, and starts out valid.
			/// </summary>
			internal TopBinder(IBinderList binderList, string name, Brironix.UISigma.Behaviour.IItemSetList itemSetList, IControlSetList controlSetList) : base(null, name, itemSetList.Name, controlSetList.Name)
			{
				if(binderList==null)
					throw new ArgumentNullException("binderList should not be null");
				this._binderList = binderList;

				if(itemSetList==null)
					throw new ArgumentNullException("itemSetList should not be null");

				if(controlSetList==null)
					throw new ArgumentNullException("controlSetList should not be null");

				this._itemSetList = itemSetList;
				this._controlSetList = controlSetList;
				this._valid = true;
			}

			IBinderList IBinder.BinderList
			{
				get
				{
					return this._binderList;
				}
			}
		
			IBinder IBinder.Root
			{
				get
				{
					return this;
				}
			}
		}

		private class TopBinders : ArrayList, IBinders
		{
			private IBinderList _binderList;
			private Brironix.UISigma.Behaviour.IModels _models = new Brironix.UISigma.Behaviour.Models();

			internal TopBinders(IBinderList binderList)
			{
				this._binderList = binderList;
			}

			internal Brironix.UISigma.Behaviour.IModels Models
			{
				get
				{
					return _models;
				}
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

      /// <summary>
      /// Creating a top binder also registers its item set list's model once, which builds the
      /// model set that Update scans for errors.
      /// </summary>
      IBinder IBinders.Create(string name, Brironix.UISigma.Behaviour.IItemSetList itemSetList, IControlSetList controlSetList)
      {
        IBinder binder = new BinderList.TopBinder(this._binderList, name, itemSetList, controlSetList);
        this.Add(binder);
				Brironix.UISigma.Behaviour.IModel model = itemSetList.Model;
				if(!this._models.Contains(model))
					this._models.Insert(model, null);
        return binder;
      }

			/// <summary>
			/// Top binders need the set list objects themselves, so the name-based overload throws.
			/// </summary>
			IBinder IBinders.Create(string name, string itemSetListName, string controlSetListName)
			{
			  throw new Exception("This method could not be called for this object");
			}
		}
	}
}
