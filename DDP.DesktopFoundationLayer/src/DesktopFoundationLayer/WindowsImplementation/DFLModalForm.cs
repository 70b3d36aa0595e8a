/*
 * Implements the framework's modal form by building a fresh dialog of the chosen layout style on
 * each Show, configuring it from this object and running it as a Windows Forms modal dialog. While
 * it runs, handlers forward the dialog's focus, activation, close, move and resize to this
 * object's base-class notifications, and location and size flow both ways with equality checks
 * keeping them from looping. The user button list is kept newest first and read by the dialog
 * styles for layout and sizing. The _isShown and _isDestroyed flags decide when the dialog is
 * released: never while it is on screen, and at the end of Show if the form was destroyed
 * meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.FoundationObjects.Services;


namespace Callalor.DDP.DesktopFoundationLayer.WindowsImplementation
{
    /// <summary>
    /// Summary description for DFLModalForm.
    /// </summary>
    public class DFLModalForm : DDP.DesktopObjects.Windows.ModalForm
    {
        #region [...] Fields

        #region [...] Private
        /// <summary>
        /// Kept after ShowDialog returns and released at the start of the next Show or by
        /// PostDestroy.
        /// </summary>
        private DFLModalDialogBase _modalDialog;
        /// <summary>
        /// True between the dialog's Shown and Closed events; while set, DisposeDialog leaves the
        /// dialog alone.
        /// </summary>
        private bool _isShown;
        /// <summary>
        /// Set only by PostDestroy; Show checks it to release its dialog after it closes.
        /// </summary>
        private bool _isDestroyed;
        private readonly List<DFLButton> _userButtons = new List<DFLButton>();
        /// <summary>
        /// Never shown; it only holds the size and margin copied onto every added button.
        /// </summary>
        private readonly System.Windows.Forms.Button _defaultButton = new System.Windows.Forms.Button();
        
        #endregion Private
        #endregion Fields

        public DFLModalForm()
        {
            _defaultButton.Size = new System.Drawing.Size(104, 23);
            _defaultButton.Margin = new Padding(9);
        }

        #region [...] Methods [From Base Class]

        /// <summary>
        /// Shows the dialog
        /// </summary>
        /// <returns></returns>
        public override DialogResult Show()
        {
            // Releases the previous dialog first, unless it is still on screen.
            DisposeDialog();
            // The Bottom layout gives the bottom-row StyleA, and any other value gives the
            // right-column StyleB.
            if (ModalDialogLayoutStyle == ModalDialogLayoutStyle.Bottom)
            {
                _modalDialog = new DFLModalDialogStyleA();
            }
            else
            {
                _modalDialog = new DFLModalDialogStyleB();
            }

            // Configure receives this form, from which the style classes later read UserButtons
            // and the button set.
            _modalDialog.Configure(this);

            // Attached after configuring, so size or location changes made while configuring are
            // not forwarded, yet before ShowDialog so the Shown event is caught.
            AddEventHandlers();

            DialogResult dialogResult = _modalDialog.ShowDialog();

            //Remove user control
            _modalDialog.RemoveUserControls();

            // Detached so the retained dialog no longer reports to this form between shows.
            RemoveEventHandlers();

            // If PostDestroy ran while the dialog was on screen, DisposeDialog skipped it then;
            // this call tries again now that the dialog has closed.
            if (_isDestroyed)
            {
                DisposeDialog();
            }

            return dialogResult;
        }

        /// <summary>
        /// Newest first, since both add methods insert at index 0.
        /// </summary>
        public List<DFLButton> UserButtons
        {
            get { return _userButtons; }
        }

        /// <summary>
        /// <see cref="ModalForm.Close"/>
        /// </summary>
        public override void Close()
        {
            // Does nothing before the first Show or after the dialog was released.
            if (_modalDialog != null)
            {
                _modalDialog.Close();
            }
        }

        /// <summary>
        /// <see cref="ModalForm.GetHostedControl"/>
        /// </summary>
        /// <returns></returns>
        public override object GetHostedControl()
        {
            // No dialog exists before the first Show or after release, so there is nothing hosted
            // to return.
            if (_modalDialog == null)
            {
                return null;
            }

            return _modalDialog.ControlHost.InnerControl;
        }

        /// <summary>
        /// <see cref="ModalForm.AddStandardButton"/>
        /// </summary>
        /// <param name="buttonType"></param>
        public override Button AddStandardButton(ButtonTypes buttonType)
        {
            var button = new Button();
            button.Size = _defaultButton.Size;
            button.Margin = _defaultButton.Margin;
            // Inserted at the front, so the newest button becomes UserButtons[0]; it gets no text
            // or click handler here.
            _userButtons.Insert(0, new DFLButton(button, buttonType));

            return button;
        }

        /// <summary>
        /// <see cref="ModalForm.AddUserButton"/>
        /// </summary>
        /// <param name="buttonText"></param>
        /// <param name="buttonSettings"></param>
        /// <param name="clickEventHandler"></param>
        public override Button AddUserButton(string buttonText, ButtonSettings buttonSettings, EventHandler clickEventHandler)
        {
            var button = new Button();
            button.Size = _defaultButton.Size;
            button.Margin = _defaultButton.Margin;
            button.Text = buttonText;

            // A null argument is replaced with default settings, so the stored entry's
            // ButtonSettings is not null.
            if (buttonSettings == null)
            {
                buttonSettings = new ButtonSettings();
            }

            // Without a click handler, userButton_Click is not attached either, so CloseAfterClick
            // has no effect for that button; with one, the caller's handler runs first and
            // userButton_Click second.
            if (clickEventHandler != null)
            {
                button.Click += clickEventHandler;
                button.Click += userButton_Click;
            }

            _userButtons.Insert(0, new DFLButton(button, buttonSettings));

            return button;
        }

        /// <summary>
        /// <see cref="ModalForm.RemoveButton"/>
        /// </summary>
        /// <param name="button"></param>
        /// <returns></returns>
        public override bool RemoveButton(Button button)
        {
            bool returnvalue = false;

            // Matches on the wrapped control and removes the first match only; breaking right
            // after Remove stops enumeration of the list it just changed, which would otherwise
            // throw.
            foreach (DFLButton item in _userButtons)
            {
                if (button == item.GetButton)
                {
                    _userButtons.Remove(item);
                    returnvalue = true;
                    break;
                }
            }

            return returnvalue;
        }

        private void DisposeDialog()
        {
            var dialog = _modalDialog;
            // _isShown is set by Shown and cleared by Closed, so a dialog on screen is skipped.
            if (dialog != null && !_isShown)
            {
                dialog.ReleaseResources();
                dialog.Dispose();
                _modalDialog = null;
            }
        }
    
        /// <summary>
        /// Marks the form destroyed so Show can release the dialog after it closes if this call had
        /// to skip it.
        /// </summary>
        protected override void PostDestroy()
        {
            DisposeDialog();
            _isDestroyed = true;
        }

        protected override void OnResize()
        {
            var dialog = _modalDialog;
            // The inequality check stops a loop: setting the dialog size fires SizeChanged, whose
            // handler writes back only when the values differ.
            if (dialog != null && dialog.Size != size)
            {
                dialog.Size = size;
            }
            base.OnResize(); 
        }

        protected override void OnLocationChanged()
        {
            var dialog = _modalDialog;
            // Same guard as OnResize, against the LocationChanged handler writing the value back.
            if (dialog != null && dialog.Location != location)
            {
                dialog.Location = location;
            }  
            base.OnLocationChanged();
        }

        /// <summary>
        /// <see cref="ModalForm.InternalGetContainsFocus"/>
        /// </summary>
        protected override bool InternalGetContainsFocus()
        {
            // Counts focus on the dialog itself or on any nested child control.
            return _modalDialog != null && HasFocus(_modalDialog);
        }   
     
        #endregion Methods [From Base Class]

        #region [...] Methods

        /// <summary>
        ///     Adds Event Handlers. Needed in case the Event Handling Model is changed in the form.
        /// </summary>
        private void AddEventHandlers()
        {
            if (_modalDialog != null)
            {
                _modalDialog.LocationChanged += ModalFormLocationChangedEventHandler;
                _modalDialog.GotFocus += GotFocusEventHandler;
                _modalDialog.SizeChanged += ModalFormSizeChangedEventHandler;
                _modalDialog.LostFocus += LostFocusEventHandler;
                _modalDialog.Activated += ActivatedEventHandler;
                _modalDialog.Closed += ClosedEventHandler;
                _modalDialog.Shown += ShownEventHandler;
            }
        }

        /// <summary>
        /// add shown event handler to change the isShown member
        /// </summary>
        private void ShownEventHandler(object sender, EventArgs e)
        {
            _isShown = true;
        }

        /// <summary>
        ///     Removes Event Handlers
        /// </summary>
        private void RemoveEventHandlers()
        {
            if (_modalDialog != null)
            {
                _modalDialog.LocationChanged -= ModalFormLocationChangedEventHandler;
                _modalDialog.GotFocus -= GotFocusEventHandler;
                _modalDialog.SizeChanged -= ModalFormSizeChangedEventHandler;
                _modalDialog.LostFocus -= LostFocusEventHandler;
                _modalDialog.Activated -= ActivatedEventHandler;
                _modalDialog.Closed -= ClosedEventHandler;
                _modalDialog.Shown -= ShownEventHandler;
            }
        }

        /// <summary>
        /// Checks if control or any child control has focus
        /// </summary>
        private static bool HasFocus(Control control)
        {
            // Depth-first; the loop condition stops as soon as any control reports focus.
            bool hasFocus = control.Focused;

            for (int i = 0; i < control.Controls.Count && !hasFocus; i++)
            {
                hasFocus = HasFocus(control.Controls[i]);
            }
            return hasFocus;
        }
        #endregion [...] Methods 
		
        #region [...] Event-Handlers

        private void GotFocusEventHandler(object sender, EventArgs args)
        {
            OnGotFocus();
        }	 
        private void LostFocusEventHandler(object sender, EventArgs args)
        {
            OnLostFocus();
        }     
        private void ActivatedEventHandler(object sender, EventArgs args)
        {
            OnModalFormActivated();
        }
        private void ClosedEventHandler(object sender, EventArgs args)
        {
            // The notification runs before _isShown is cleared, so a destroy requested from it
            // still leaves the dialog to Show to release.
            OnModalFormClosed();
            _isShown = false;
        }
        /// <summary>
        /// Mirrors moves made on the dialog, such as the user dragging it, into this form's
        /// location.
        /// </summary>
        private void ModalFormLocationChangedEventHandler(object sender, EventArgs args)
        {
            //Abfrage notwendig um Endlosschleife zu vermeiden
            if (location != _modalDialog.Location)
            {
                SetLocation = _modalDialog.Location;
            }
        }

        private void ModalFormSizeChangedEventHandler(object sender, EventArgs args)
        {
            //Abfrage notwendig um Endlosschleife zu vermeiden
            if (size != _modalDialog.Size)
            {
                SetSize = _modalDialog.Size;
            }
        }

        /// <summary>
        /// Looks up the entry for the clicked control and, when its settings ask for it, sets the
        /// dialog result and closes the dialog, which ends ShowDialog in Show with that result.
        /// </summary>
        private void userButton_Click(object sender, EventArgs e)
        {
            var button = sender as Button;

            foreach (DFLButton item in UserButtons)
            {
                if (button == item.GetButton)
                {
                    if (item.ButtonSettings.CloseAfterClick)
                    {
                        var dialog = _modalDialog;
                        if (dialog != null)
                        {
                            dialog.DialogResult = item.ButtonSettings.DialogResult;
                            dialog.Close();
                        }
                    }

                    break;
                }
            }
        }

        #endregion [...] Event-Handlers 

        #region [...] Events Already Defined in Base Class

        #region [...] public

       
        /// <summary>
        /// Public entry points for raising the base class's hosted control creation and destruction
        /// notifications from outside this class.
        /// </summary>
        public void FireControlCreatedEvent()
        {
            OnHostedControlCreated();
        }
        public void FireControlDestroyedEvent()
        {
            OnHostedControlDestroyed();
        }
        public void FireBeforeControlCreateEvent()
        {
            OnBeforeHostedControlCreate();
        }
        public void FireBeforeControlDestroyEvent()
        {
            OnBeforeHostedControlDestroy();
        }

        #endregion [...] public
        #endregion [...] Events
    }
}
