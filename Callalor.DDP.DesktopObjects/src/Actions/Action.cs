using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

using Callalor.DDP.DesktopObjects.Collections;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects.Exceptions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.FoundationObjects.Misc;

namespace Callalor.DDP.DesktopObjects.Actions
{
    /// <summary>
    /// An action represents a command that can appear in the DDP appearance. For example, a tooltip might be
    /// added to a button or another action might be configured to expand and show additional actions. 
    /// </summary>
    public class Action : DesktopObject
    {
        #region Event handler registration methods

        public event System.Windows.Forms.MouseEventHandler MouseDown;

        public event System.Windows.Forms.MouseEventHandler MouseUp;

        public event System.Windows.Forms.MouseEventHandler MouseMove;

        public event EventHandler MouseEnter;

        public event EventHandler MouseLeave;

        public event ExpandChangeEventHandler ExpandChange;

        public event EventHandler MouseHover;

        public event EventHandler Click;

        public event EventHandler EnabledChanged;

        public event EventHandler UserStateImageChanged;

        public event EventHandler VisibleChanged;

        public event EventHandler IsCustomizableChanged;
        
        public event EventHandler DisplayTextChanged;

        #endregion

        /// <summary>
        /// Gets the custom property with the specified name.
        /// </summary>
        /// <param name="propertyname">The property name.</param>
        /// <returns>The property value as a string.</returns>
        public override string GetCustomProperty(string propertyname)
        {
            // The indexer result is cast with "as", so a stored value that is not a string comes
            // back as null rather than throwing.
            return this.customProperties[propertyname] as string;
        }

        /// <summary>
        /// Adds a custom property.
        /// </summary>
        /// <param name="propertyname">The property name.</param>
        /// <param name="val">The value.</param>
        public override void SetCustomProperty(string propertyname, string val)
        {
            // Uses Add, so setting a name that already exists fails instead of replacing the
            // value; call this once per name.
            this.customProperties.Add(propertyname, val);
        }

        #region Private Instance Fields

        // relationship to the ActionCategory that owns the Action
        private readonly ActionCategoryReference actionCategoryReference;

        // Short string of text.
        private readonly ResourceString _text;

        // Text to be shown in an optional tooltip.
        private readonly ResourceString _toolTipText;
        
        // Descriptions of this action.
        private readonly ResourceString _description;

        // The icon to be displayed for this action.
        private readonly ResourceIcon _icon;

        // The image to be displayed for the action.
        private readonly ResourceImage _image;

        // The icon to be displayed for a disabled action.
        private readonly ResourceIcon _disabledIcon;
        
        // The image showing the user state of this action.
        private Image _userStateImage;

        // Determines whether or not the action is enabled.
        private bool _enabled = true;

        //if false, then Action is not customizable
        private bool _isCustomizable = true;

        // Determines whether or not the action is visible or not
        private bool _visible = true;

        // Multiline text to be shown on controls that allow editing of the text such as the ComboBox edit box.
        private readonly ResourceString _multilineText;

        #endregion

        #region Protected Instance Fields

        /// <summary>
        /// The command argument.
        /// </summary>
        protected string commandArgument = string.Empty;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Action"/> class.
        /// </summary>
        protected Action()
        {
            // set the relationship to the active ActionCategory (IActionContainer.ActionCategory)
            this.actionCategoryReference = new ActionCategoryReference(this, "ActionCategory");

            // Each resource is bound to this action under a fixed property name, so these names
            // must stay unique within the action.
            this._text = new ResourceString(this, "Text");
            this._toolTipText = new ResourceString(this, "ToolTipText");
            this._description = new ResourceString(this, "Description");
            this._icon = new ResourceIcon(this, "Icon");
            this._image = new ResourceImage(this, "Image");
            this._disabledIcon = new ResourceIcon(this, "DisabledIcon");
            // Only the constant image is kept; the user state image is a plain Image that can be
            // replaced later through UserStateImage.
            this._userStateImage = new ResourceImage(this, "UserStateImage").ConstantImage;
            this._multilineText = new ResourceString(this, "MultilineText");

            // Subscribe to the resource item changed event.
            this._text.ResourceItemChanged +=
                new ResourceItemChangedEventHandler(this.TextResourceItemChanged);
            // Both the single-line and the multiline text report through the same handler, so a
            // change to either raises DisplayTextChanged.
            this._multilineText.ResourceItemChanged +=
                new ResourceItemChangedEventHandler(this.TextResourceItemChanged);
        }

        /// <summary>
        /// Called when [failure handler set].
        /// </summary>
        protected override void OnFailureHandlerSet()
        {
            // The base handler is assigned first, so the resource members below receive the same
            // handler the object itself now holds.
            base.OnFailureHandlerSet();

            // set the relationship to the active ActionCategory (IActionContainer.ActionCategory)
            this.actionCategoryReference.FailureHandler = this._failureHandler;

            this._text.FailureHandler = this._failureHandler;
            this._toolTipText.FailureHandler = this._failureHandler;
            this._description.FailureHandler = this._failureHandler;
            this._icon.FailureHandler = this._failureHandler;
            this._image.FailureHandler = this._failureHandler;
            this._disabledIcon.FailureHandler = this._failureHandler;
            // The user state image has no resource member here, so it gets no failure handler.
            this._multilineText.FailureHandler = this._failureHandler;
        }

        #endregion

        #region Public Instance Properties

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Action"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        public bool Enabled
        {
            get
            {
                return this._enabled;
            }

            set
            {
                // Events and the parent notification fire only on a real change, so assigning the
                // current value again is a silent no-op.
                if (this._enabled != value)
                {
                    this._enabled = value;
                    this.OnEnabledChanged();
                    // The parent is told after the local event has run, so local listeners already
                    // see the new value.
                    this.NotifyParent(this);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Action"/> is visible.
        /// </summary>
        /// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
        public bool Visible
        {
            get
            {
                return this._visible;
            }

            set
            {
                if (this._visible != value)
                {
                    this._visible = value;
                    this.OnVisibleChanged();
                    // As with Enabled, the parent is notified only when the value actually
                    // changes.
                    this.NotifyParent(this);
                }
            }
        }

        /// <summary>
        /// Gets the text.
        /// </summary>
        /// <value>The text.</value>
        public Resources.ResourceString Text
        {
            get
            {
                return this._text;
            }
        }

        /// <summary>
        /// Gets the text for tool tips.
        /// </summary>
        /// <value>The text for tool tips.</value>
        public Resources.ResourceString ToolTipText
        {
            get
            {
                return this._toolTipText;
            }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public Resources.ResourceString Description
        {
            get
            {
                return this._description;
            }
        }

        /// <summary>
        /// Gets the multi-line text.
        /// </summary>
        /// <value>The multi-line text.</value>
        public Resources.ResourceString MultilineText
        {
            get
            {
                return this._multilineText;
            }
        }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        /// <value>The icon.</value>
        public Resources.ResourceIcon Icon
        {
            get
            {
                return this._icon;
            }
        }

        /// <summary>
        /// Gets the image.
        /// </summary>
        /// <value>The image.</value>
        public Resources.ResourceImage Image
        {
            get
            {
                return this._image;
            }
        }

        /// <summary>
        /// Gets the disabled icon.
        /// </summary>
        /// <value>The disabled icon.</value>
        public Resources.ResourceIcon DisabledIcon
        {
            get
            {
                return this._disabledIcon;
            }
        }

        /// <summary>
        /// Gets or sets the user state image.
        /// </summary>
        /// <value>The user state image.</value>
        public Image UserStateImage
        {
            get
            {
                return this._userStateImage;
            }
            set
            {
                // Unlike Enabled and Visible, this setter has no equality check, so the change
                // event fires even for the same image.
                this._userStateImage = value;
                this.OnUserStateChanged();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="Action"/> is customizable.
        /// </summary>
        /// <value><c>true</c> if customizable; otherwise, <c>false</c>.</value>
        public bool IsCustomizable
        {
            get
            {
                return this._isCustomizable;
            }

            set
            {
                // Customizability may only change before the action is created; the check runs
                // before anything is modified.
                this.VerifyNotCreated();
                // Goes through the protected setter so the change event and parent notification
                // fire once.
                this.SetIsCustomizable = value;
            }
        }
        
        /// <summary>
        /// Gets the action category.
        /// </summary>
        /// <value>The action category.</value>
        public ActionCategoryReference ActionCategory
        {
            get
            {
                return this.actionCategoryReference;
            }
        }

        /// <summary>
        /// Gets or sets the command argument.
        /// </summary>
        /// <value>The command argument.</value>
        public string CommandArgument
        {
            get
            {
                return this.commandArgument;
            }

            set
            {
                this.commandArgument = value;
            }
        }

        #endregion

        #region Protected Instance Properties

        /// <summary>
        /// Sets a value indicating whether [set enabled].
        /// </summary>
        /// <value><c>true</c> if [set enabled]; otherwise, <c>false</c>.</value>
        protected bool SetEnabled
        {
            set
            {
                this.Enabled = value;
            }
        }

        /// <summary>
        /// Sets a value indicating whether [set visible].
        /// </summary>
        /// <value><c>true</c> if [set visible]; otherwise, <c>false</c>.</value>
        protected bool SetVisible
        {
            set
            {
                this.Visible = value;
            }
        }

        /// <summary>
        /// Sets a value indicating whether [set is customizable].
        /// </summary>
        /// <value><c>true</c> if [set is customizable]; otherwise, <c>false</c>.</value>
        protected bool SetIsCustomizable
        {
            set
            {
                // No equality check here, so the event and parent notification fire on every
                // assignment.
                this._isCustomizable = value;
                this.OnIsCustomizableChanged();
                this.NotifyParent(this);
            }
        }

        #endregion

        #region Event On* Raising Methods

        /// <summary>
        /// Called when [mouse down].
        /// </summary>
        /// <param name="e">The <see cref="ActionMouseEventArgs"/> instance containing the event data.</param>
        protected void OnMouseDown(ActionMouseEventArgs e)
        {
            if (this.MouseDown != null)
            {
                this.MouseDown(this, e);
            }
        }

        /// <summary>
        /// Called when [mouse up].
        /// </summary>
        /// <param name="e">The <see cref="ActionMouseEventArgs"/> instance containing the event data.</param>
        protected void OnMouseUp(ActionMouseEventArgs e)
        {
            if (this.MouseUp != null)
            {
                this.MouseUp(this, e);
            }
        }

        /// <summary>
        /// Called when [mouse move].
        /// </summary>
        /// <param name="e">The <see cref="ActionMouseEventArgs"/> instance containing the event data.</param>
        protected void OnMouseMove(ActionMouseEventArgs e)
        {
            if (this.MouseMove != null)
            {
                this.MouseMove(this, e);
            }
        }

        /// <summary>
        /// Called when [mouse enter].
        /// </summary>
        protected void OnMouseEnter()
        {
            if (this.MouseEnter != null)
            {
                this.MouseEnter(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [mouse leave].
        /// </summary>
        protected void OnMouseLeave()
        {
            if (this.MouseLeave != null)
            {
                this.MouseLeave(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [mouse hover].
        /// </summary>
        protected void OnMouseHover()
        {
            if (this.MouseHover != null)
            {
                this.MouseHover(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [expand change].
        /// </summary>
        /// <param name="e">The <see cref="ExpandChangeEventArgs"/> instance containing the event data.</param>
        protected void OnExpandChange(ExpandChangeEventArgs e)
        {
            if (this.ExpandChange != null)
            {
                this.ExpandChange(this, e);
            }
        }

        /// <summary>
        /// Called when [click].
        /// </summary>
        protected virtual void OnClick()
        {
            if (this.Click != null)
            {
                this.Click(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [enabled changed].
        /// </summary>
        protected virtual void OnEnabledChanged()
        {
            if (this.EnabledChanged != null)
            {
                this.EnabledChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [user state changed].
        /// </summary>
        protected virtual void OnUserStateChanged()
        {
            if (this.UserStateImageChanged != null)
            {
                this.UserStateImageChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [visible changed].
        /// </summary>
        protected virtual void OnVisibleChanged()
        {
            if (this.VisibleChanged != null)
            {
                this.VisibleChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [is customizable changed].
        /// </summary>
        protected virtual void OnIsCustomizableChanged()
        {
            if (this.IsCustomizableChanged != null)
            {
                this.IsCustomizableChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Called when [display text changed].
        /// </summary>
        protected virtual void OnDisplayTextChanged()
        {
            if (this.DisplayTextChanged != null)
            {
                this.DisplayTextChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region Protected Instance Methods

        /// <summary>
        /// Adds the user objects to command.
        /// </summary>
        /// <param name="cmd">The CMD.</param>
        protected void AddUserObjectsToCommand(FoundationObjects.Commands.Command cmd)
        {
            // A null command is ignored, so callers may pass whatever command they have.
            if (cmd == null)
            {
                return;
            }

            // add our UserObjects to the Command.UserObjects collection otherwise commands will not be
            // able to work with the logical parent of the action that triggered the command
            for (int count = 0; count < this.UserObjects.Count; count++)
            {
                // Keys are copied as they are; if the command already holds one of these keys, Add
                // decides how the duplicate is handled.
                cmd.UserObjects.Add(this.UserObjects.GetKey(count), this.UserObjects[count]);
            }
        }

        /// <summary>
        /// Removes the user objects from command.
        /// </summary>
        /// <param name="cmd">The CMD.</param>
        protected void RemoveUserObjectsFromCommand(FoundationObjects.Commands.Command cmd)
        {
            if (cmd == null)
            {
                return;
            }

            // remove the UserObjects collection from the command. The base command will have added
            // the collection when our event was raised.
            for (int count = 0; count < this.UserObjects.Count; count++)
            {
                // Removes by the same keys that AddUserObjectsToCommand added, so the two calls
                // should be paired around one command use.
                cmd.UserObjects.Remove(this.UserObjects.GetKey(count));
            }
        }

        #endregion

        private void TextResourceItemChanged(Resources.ResourceItem sender, EventArgs args)
        {
            this.OnDisplayTextChanged();
        }

        /// <summary>
        /// Copies to.
        /// </summary>
        /// <param name="destination">The destination.</param>
        protected internal override void CopyTo(DesktopObject destination)
        {
            // A direct cast, so the destination must be an Action or a subclass; any other type
            // throws InvalidCastException.
            Action destAction = (Action)destination;

            // The fields are set directly, so copying raises no change events and sends no parent
            // notifications.
            destAction._isCustomizable = this._isCustomizable;
            destAction._enabled = this._enabled;
            destAction._visible = this._visible;

            // The base copy runs last, after the action-specific state is on the destination.
            base.CopyTo(destination);
        }

        /// <summary>
        /// Writes the properties.
        /// </summary>
        /// <param name="xmlWriter">The XML writer.</param>
        protected internal override void WriteProperties(System.Xml.XmlWriter xmlWriter)
        {
            base.WriteProperties(xmlWriter);
            DesktopObject._xmlHelper.WriteBooleanAttribute("Enabled", xmlWriter, this.Enabled);
            DesktopObject._xmlHelper.WriteBooleanAttribute("Visible", xmlWriter, this.Visible);
            DesktopObject._xmlHelper.WriteBooleanAttribute("IsCustomizable", xmlWriter, this.IsCustomizable);
            DesktopObject._xmlHelper.WriteAttribute("CommandArgument", xmlWriter, this.CommandArgument);
            // Only the user state image is written here; the resource texts and icons are not
            // written by this method.
            DesktopObject._xmlHelper.WriteConstantImageAttribute("UserStateImage", xmlWriter, this.UserStateImage);
            // Child lists are written after this class's attributes, so the element holds all
            // attributes before any child content.
            base.WriteChildListProperties(xmlWriter);
        }

        /// <summary>
        /// Deserializes the specified reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        protected internal override void Deserialize(XmlReader reader)
        {
            // The current value is the default, so a missing attribute leaves the property as it
            // is.
            this.Enabled = DesktopObject._xmlHelper.ReadBooleanAttribute("Enabled", reader, this.Enabled);
            this.Visible = DesktopObject._xmlHelper.ReadBooleanAttribute("Visible", reader, this.Visible);
            // This goes through the IsCustomizable setter, which checks that the action is not
            // created, so deserialization must happen before creation.
            this.IsCustomizable = DesktopObject._xmlHelper.ReadBooleanAttribute("IsCustomizable", reader, this.IsCustomizable);
            this.CommandArgument = DesktopObject._xmlHelper.ReadStringAttribute("CommandArgument", reader, this.CommandArgument);
            this.UserStateImage = DesktopObject._xmlHelper.ReadImageAttribute("UserStateImage", reader, this.UserStateImage);

            // Base deserialization runs after the attributes are read, while the reader is still
            // on this element.
            base.Deserialize(reader);
        }
    }
}
