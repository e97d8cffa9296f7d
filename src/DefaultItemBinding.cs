/*
 * Binds one UI object (a Windows Forms control, a web control or an IControl) to an item of the
 * model and copies state both ways. Bind pushes the item's value, flags, type, colour and help
 * into the control; PutValueInItem reads the control's value back into the item; FindChanged
 * counts bindings whose control value differs from their item. Controls that do not implement
 * IControl are reached through reflection by property name. PutValueInItem fills the
 * m_objPropertyValues snapshot and RestoreValueInControl reads it, so a restore relies on an
 * earlier PutValueInItem.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using Brironix.UISigma.Behaviour;
using System.Windows.Forms;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Drawing;

namespace Brironix.UISigma.Layout
{
    internal class DefaultItemBinding : ItemBinding
    {
        /// <summary>
        /// The control is stored as given; the Control setter and GetLayoutContainer call GetType
        /// on it, so a null control fails there.
        /// </summary>
        internal DefaultItemBinding(object objControl) : base()
        {
			m_objControl = objControl;
        }
        #region Control
        /// <summary>
        /// Holds the bound object; after construction only the Control setter replaces it, and only
        /// with an object of the same runtime type.
        /// </summary>
        private object m_objControl;
        public override object Control
        {
            get
            {
                return m_objControl;
            }
            set
            {
                // Exact type match is required, so even a subclass of the current type is
                // rejected; a null value throws from GetType.
                if (value.GetType() != m_objControl.GetType()) throw new Exception("type of new object should be equal to type of existing one");
                m_objControl = value;
            }
        }
        #endregion Control
        #region PutValueInItem
        /// <summary>
        /// Snapshots the item's state, then reads the control's value and copies it into the item
        /// when it differs. For example, Text "42" against an item value of "41" sets the item to
        /// "42" and returns true.
        /// </summary>
        protected override bool PutValueInItem(IItem item)
        {
            bool changed = false;
            
			//for back button when page is cached
			m_objPropertyValues[VALUE] = item.Value;
			m_objPropertyValues[ENABLED] = item.Enabled;
			m_objPropertyValues[READONLY] = item.ReadOnly;
			m_objPropertyValues[VISIBLE] = item.Visible;
			m_objPropertyValues[TAG] = item.Visible;
			m_objPropertyValues[MAXLENGTH] = item.MaxLength;
			m_objPropertyValues[REQUIREDLEVEL] = item.RequiredLevel;
			m_objPropertyValues[VALUECASE] = item.ValueCase;

			// IControl exposes its value directly; any other control must have a readable Text
			// property.
			if (this.Control is IControl) 
			{
                if (item.Value != ((IControl)this.Control).Value)
                {
                    item.Value = ((IControl)this.Control).Value;
                    changed = true;
                }
			}
			else
			{
                // A late-bound property read throws MissingMethodException when the control has no
                // public Text property, and the string cast throws when Text is not a string.
                object value = this.Control.GetType().InvokeMember( "Text", BindingFlags.GetProperty, null, this.Control, new object[] {} );
                if ((string)value != item.Value)
                {
                    item.Value = (string)value;
                    changed = true;
                }
			}


            //For buttons
            if (!Object.Equals(Control.GetType().GetProperty("DialogResult"), null) ||
                !Object.Equals(Control.GetType().GetProperty("CommandName"), null))
            {
                // A control with a DialogResult (Windows Forms) or CommandName (web) property is
                // treated as a button, and this result replaces the value comparison above.
                changed = item.Enabled && !item.ReadOnly;
            }

            return changed;
        }
		/// <summary>
		/// Copies a public instance property named Initial into the item when the control has one;
		/// as string yields null for a non-string value. The returned flag is never set, so it
		/// stays false.
		/// </summary>
		protected override bool PutInitialValueInItem(Item objItem)
		{
			bool changed = false;
            
			Type type = this.Control.GetType();
            
			PropertyInfo propInitial = type.GetProperty("Initial", BindingFlags.Public|BindingFlags.Instance );
			if ( propInitial != null  )
			{
				object value = propInitial.GetValue( 
					this.Control, 
					null );
				objItem.Value = value as string;
			}

			return changed;
		}
        #endregion PutValueInItem
        #region RestoreValueInControl
        /// <summary>
        /// Writes the snapshot taken by PutValueInItem back into the item, not into the control.
        /// The unboxing casts need each entry to hold the expected type, for example a bool under
        /// ENABLED.
        /// </summary>
        protected override void RestoreValueInControl(IItem item)
        {
			item.Value = (string)m_objPropertyValues[VALUE];    
		    item.Enabled = (bool)m_objPropertyValues[ENABLED];                   
            item.ReadOnly = (bool)m_objPropertyValues[READONLY];
            item.Visible = (bool)m_objPropertyValues[VISIBLE];
            item.Visible = (bool)m_objPropertyValues[TAG];
            item.MaxLength = (int)m_objPropertyValues[MAXLENGTH];
            item.RequiredLevel = (RequiredLevel)m_objPropertyValues[REQUIREDLEVEL];
            item.ValueCase = (ValueCase)m_objPropertyValues[VALUECASE];
            System.Web.UI.AttributeCollection attributes = null;
            // The equality-or-subclass test matches HtmlControl and anything derived from it, as
            // an is-check would.
            if (this.Control.GetType() == typeof(System.Web.UI.HtmlControls.HtmlControl) || this.Control.GetType().IsSubclassOf(typeof(System.Web.UI.HtmlControls.HtmlControl)))
            {
                attributes = ((HtmlControl)Control).Attributes;
            }
            else if(this.Control.GetType() == typeof(System.Web.UI.WebControls.WebControl)||this.Control.GetType().IsSubclassOf(typeof(System.Web.UI.WebControls.WebControl)))
            {
                attributes = ((WebControl)Control).Attributes;
            }
            // Only HTML and web controls carry attributes; the restored value is recorded in
            // validValue for them.
            if (attributes != null)
            {
                attributes["validValue"] = item.Value;
            }  
		}
        /// <summary>
        /// Treats the second child of the control's parent as an error display and calls its public
        /// parameterless Clean method if it has one. Nothing happens without a parent that has at
        /// least two children.
        /// </summary>
        private void CleanControlError()
        {
            System.Windows.Forms.Control controlThis = Control as System.Windows.Forms.Control;
            if (controlThis != null && 
				controlThis.Parent != null && 
				controlThis.Parent.Controls.Count > 1)
            {
                System.Windows.Forms.Control controlErrorProvider = controlThis.Parent.Controls[1];
                MethodInfo method = controlErrorProvider.GetType().GetMethod("Clean");
                if (method != null)
                {
                    try
                    {
                        // Exceptions thrown by Clean arrive wrapped in TargetInvocationException
                        // and are shown in a message box instead of propagating.
                        method.Invoke(controlErrorProvider, new object[] { });
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.ToString());
                    }
                }
            }
	    }
        #endregion RestoreValueInControl
        #region FindChanged
        /// <summary>
        /// Counts how often each key is reported: the first report stores 1 and each later one adds
        /// 1, so two reports of the same key leave 2. The SortedList indexer returns null for an
        /// absent key.
        /// </summary>
        private static void AddChangedKey(SortedList objChanged, string strKey)
        {
            object objValue = objChanged[strKey];
            if (objValue != null)
            {
                objChanged[strKey] = (int) objValue+1;
            }
            else
            {
                objChanged.Add(strKey, 1);
            }
        }
        /// <summary>
        /// Looks up the bound item at the given position and records this binding's key in
        /// objChanged when the control's current value differs from the item's value. When no item
        /// is found, nothing is recorded.
        /// </summary>
        public override void FindChanged(SortedList objChanged, SortedList objPosition)
        {
            Item item = (Item) ((ItemSet) Parent.Model).Find(BoundKey, objPosition);
            if (!Object.Equals(item, null))
            {
                if (Control.GetType() == typeof(System.Web.UI.WebControls.CheckBox) || Control.GetType().IsSubclassOf(typeof(System.Web.UI.WebControls.CheckBox)))
                {
                    // For a web CheckBox the checked state is compared with the item value after it
                    // is converted by XmlStringToBoolean.
                    if (((System.Web.UI.WebControls.CheckBox)Control).Checked.ToString() !=
                        ScaTypeConverter.XmlStringToBoolean(item.Value))
                    {
                        AddChangedKey(objChanged, GetKeyInParentCollection());
                    }
                }
                else if (Control is IControl)
                {
                    // String inequality here compares contents, not references.
                    string value = ((IControl)Control).Value;
                    if (value != item.Value)
                        AddChangedKey(objChanged, GetKeyInParentCollection());
                }
                else
                {
                    // Same late-bound read as in PutValueInItem, through the TEXT property name.
                    if ((string) Control.GetType().InvokeMember(TEXT, BindingFlags.GetProperty, null, Control, new Object[]{}) != 
                        item.Value)
                    {
                        AddChangedKey(objChanged, GetKeyInParentCollection());
                    }
                }
            }
        }
        #endregion FindChanged
        #region Bind
        /// <summary>
        /// Pushes the item's state at the given position into the control, then raises
        /// ControlBindingDone; nothing happens when no item is found.
        /// </summary>
        public override void Bind(SortedList objPosition)
        {
            IItem item = Parent.GetBindingItem(BoundKey, objPosition);
                        

            // A binding already marked as changed is skipped, so a user edit that has not yet
            // reached the item is not overwritten.
            if (Parent.GetItemBinderList().IsChanged(GetKeyInParentCollection())) return;
    		
            if (!Object.Equals(item, null))
            {
                // Shows the item's errors when it has any; otherwise it clears the error display
                // next to a Windows Forms control.
                if (!item.ErrSumSev.IsEmpty())
                    this.SetError(item);
                else
                    CleanControlError();

                IControl controlThis = Control as IControl;

                // ItemType is only set on controls that declare such a property.
                if (!Object.Equals(Control.GetType().GetProperty("ItemType"), null))
                {
                    if (controlThis != null)
                        controlThis.ItemType=item.Type;
                    else
                        Control.GetType().InvokeMember(
							"ItemType", 
							BindingFlags.SetProperty, 
							null, 
							Control, 
							new object[] {item.Type});
                }

                // The ID is derived from the item name and the position, so repeated rows get
                // distinct IDs.
                string strItemID = ItemBinding.GetItemID(((IObject)item).Name, objPosition);
                if (controlThis!=null)
                {
                    controlThis.Value         = item.Value;
                    controlThis.Enabled       = item.Enabled;
                    controlThis.ReadOnly      = item.ReadOnly;

                    // Only controls with a Page property, the web controls, receive Visible;
                    // Windows Forms visibility is left as it is.
                    if (!Object.Equals(Control.GetType().GetProperty("Page"), null))
                    controlThis.Visible       = item.Visible;

                    controlThis.Tag           = item.Visible;
                    controlThis.MaxLength     = item.MaxLength;
                    controlThis.ToolTip   = item.Help;

                    controlThis.RequiredLevel = item.RequiredLevel;
                    controlThis.ValueCase = item.ValueCase;

                    controlThis.ItemID = strItemID;                                   
                }
                else
                {
                    // m_objPropertyKeys maps control property names (keys) to item member names
                    // (values). Each property the control has is read and then written only when
                    // it differs from the item's value, which avoids needless setter calls.
                    for (int i = 0; i < m_objPropertyKeys.Count; i++)
                    {
                        string strKey  = (string)m_objPropertyKeys.GetKey(i);
                        string strName = (string)m_objPropertyKeys.GetByIndex(i);

                        if (strKey == VISIBLE && Object.Equals(Control.GetType().GetProperty("Page"), null))
                            continue;

                        if (!Object.Equals(Control.GetType().GetProperty(strKey), null))
                        {
                            object objValueItem = item[strName];
                            object objValuePropBindableProperty = 
								Control.GetType().InvokeMember(
									strKey, 
									BindingFlags.GetProperty, 
									null, 
									Control, 
									new object[] {});
 
                            if (!Object.Equals(objValueItem, objValuePropBindableProperty))
                                Control.GetType().InvokeMember(
									strKey, 
									BindingFlags.SetProperty, 
									null, 
									Control, 
									new object[] {objValueItem});
                        }
                    }

                    // For RequiredModifiable items, HTML and web controls carry the item ID in an
                    // itemId attribute.
                    if (item.RequiredLevel == RequiredLevel.RequiredModifiable)
                    {
                        if (Control.GetType().IsSubclassOf(typeof(System.Web.UI.HtmlControls.HtmlControl)))
                        {
                            HtmlControl htmlControlThis = (HtmlControl)Control;
                            htmlControlThis.Attributes["itemId"] = strItemID;
                        }
                        else if (Control.GetType().IsSubclassOf(typeof(System.Web.UI.WebControls.WebControl)))
                        {
                            WebControl webControlThis = (WebControl)Control;
                            webControlThis.Attributes["itemId"] = strItemID;
                        }
                    }
                }                                
				
                // Enabled items are drawn black and disabled ones dark grey, on any control with a
                // ForeColor property.
                if (!Object.Equals(Control.GetType().GetProperty("ForeColor"), null))     
                {
                    if (item.Enabled)
                        Control.GetType().InvokeMember(
							"ForeColor",
							BindingFlags.SetProperty, 
							null, 
							Control, 
							new object[] {Color.Black});
                    else
                        Control.GetType().InvokeMember(
							"ForeColor",
							BindingFlags.SetProperty, 
							null, 
							Control, 
							new object[] {Color.DarkGray});
                }

                // Help is shown as a tooltip when the control supports one. Windows Forms controls,
                // which have no ToolTip and no Page, get it from the binder list's ToolTip instead.
                if (item.Help != "")
                { 
                    if (!Object.Equals(Control.GetType().GetProperty("ToolTip"), null))
                        Control.GetType().InvokeMember(
							"ToolTip", 
							BindingFlags.SetProperty, 
							null, 
							Control, 
							new object[] {item.Help});
                    else if (Object.Equals(Control.GetType().GetProperty("Page"), null))
                    {
                        // Help is kept per control in the binder list and only updated when it
                        // differs.
                        ItemBinderList objItemBinderList = Parent.GetItemBinderList();
                        if (objItemBinderList.GetHelp(Control) != item.Help)
                            objItemBinderList.SetHelp(Control, item.Help);
                    }
                }

                OnControlBindingDone(new ControlBindingDoneArgs(true));
            }
        }
        #endregion Bind
        #region Misc
        /// <summary>
        /// Returns the web control's Page or the Windows Forms control's top-level control as the
        /// layout container, and null for other objects. The explicit cast throws when that page or
        /// form does not implement ILayoutContainer.
        /// </summary>
        public override ILayoutContainer GetLayoutContainer()
        {
            if (m_objControl.GetType().IsSubclassOf(typeof(System.Web.UI.Control))) 
                return (ILayoutContainer)((System.Web.UI.Control)m_objControl).Page;
            else if(m_objControl.GetType().IsSubclassOf(typeof(System.Windows.Forms.Control))) 
                return (ILayoutContainer)((System.Windows.Forms.Control)m_objControl).TopLevelControl;
            else return null;
        }
        #endregion Misc
    }
}
