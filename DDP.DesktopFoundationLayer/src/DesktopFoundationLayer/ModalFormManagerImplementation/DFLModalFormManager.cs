/*
 * Registers itself as the modal form manager service, shows modal forms of two kinds (the
 * framework's ModalForm and plain Windows Forms), and raises created and closed events around
 * them. Key strokes are disabled while a form is shown and re-enabled either by an explicit Close
 * call or by the form's own closed event. The fireEvent flag links these two paths: Close raises
 * the closed event itself and clears the flag, so the closed handler, when it runs, skips raising
 * it again and resets the flag. After each show returns, the last focused window is reactivated
 * through the window manager service.
 */
using System;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.DesktopServices.WindowManager;
using Callalor.DDP.DesktopServices.ModalFormManager;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.KeyStrokeManager;

namespace Callalor.DDP.DesktopFoundationLayer.ModalFormManagerImplementation
{
    /// <summary>
    /// Summary description for DFLModalFormManager.
    /// </summary>
    public class DFLModalFormManager : ModalFormManagerEvents, IModalFormManager
    {
        #region [...] Fields

        #region [...] Private

        /// <summary>
        /// Show, Close and the closed handlers use this without a null check, so the key stroke
        /// manager service has to be registered before this constructor runs.
        /// </summary>
        private readonly IKeyStrokeManager keyStrokeManager;

        /// <summary>
        /// True by default; Close clears it so the next closed handler run restores it instead of
        /// raising a second closed event.
        /// </summary>
        private bool fireEvent = true;
        #endregion Private
        #endregion Fields

        #region [...] Ctors and Dtor

        public DFLModalFormManager()
        {
            // Each construction registers this instance under the modal form manager service id.
            ServiceManager.GetInstance().RegisterService(ModalFormManagerService.GUID, this);
            keyStrokeManager = ServiceManager.GetInstance().QueryService(KeyStrokeManagerService.GUID)
                as IKeyStrokeManager;
        }

        #endregion Ctors and Dtor

        #region [...] Methods

        #region [...] Interface

        /// <summary>
        /// <see cref="IModalFormManager.Show(ModalForm modalFormToShow)"/>
        /// </summary>
        DialogResult IModalFormManager.Show(ModalForm modalFormToShow)
        {
            keyStrokeManager.Enabled = false;
            // Subscribed before showing so that a form closing by itself, not through Close, still
            // re-enables key strokes and raises the closed event; the handler unsubscribes itself.
            modalFormToShow.ModalFormClosed += ModalFormClosedEventHandler;

            OnModalFormCreated(modalFormToShow);

            // The form's own result is passed back after the last focused window is reactivated.
            DialogResult dialogResult = modalFormToShow.Show();
            ReactivateLastFocusedWindow();
            return dialogResult;
        }

        /// <summary>
        /// <see cref="IModalFormManager.Show(Form)"/>
        /// </summary>
        DialogResult IModalFormManager.Show(Form modalFormToShow)
        {
            keyStrokeManager.Enabled = false;

            // Plain forms report closing through Closed rather than ModalFormClosed, so a separate
            // handler with the same logic is attached.
            modalFormToShow.Closed += FormClosedEventHandler;

            OnModalFormCreated(modalFormToShow);

            DialogResult dialogResult = modalFormToShow.ShowDialog();
            ReactivateLastFocusedWindow();
            return dialogResult;
        }

        /// <summary>
        /// <see cref="IModalFormManager.Close(ModalForm modalFormToClose)"/>
        /// </summary>
        void IModalFormManager.Close(ModalForm modalFormToClose)
        {
            keyStrokeManager.Enabled = true;
            // Cleared before closing so the closed handler resets the flag rather than raising the
            // event; this method raises it once itself just below.
            fireEvent = false;
            modalFormToClose.Close();
            OnModalFormClosed(modalFormToClose);
        }

        /// <summary>
        /// <see cref="IModalFormManager.Close(Form modalFormToClose)"/>
        /// </summary>
        void IModalFormManager.Close(Form modalFormToClose)
        {
            keyStrokeManager.Enabled = true;
            fireEvent = false;
            modalFormToClose.Close();
            OnModalFormClosed(modalFormToClose);
        }

        /// <summary>
        /// The events are declared on this object, so the Events view is the manager itself.
        /// </summary>
        ModalFormManagerEvents IModalFormManager.Events
        {
            get { return this; }
        }

        #endregion Interface

        #region [...] Helper Methodes

        /// <summary>
        /// Every raise helper checks for subscribers first, because invoking an event with no
        /// handlers would throw.
        /// </summary>
        protected void OnModalFormClosed(ModalForm closed)
        {
            if (ModalFormClosed != null)
            {
                ModalFormClosed(this, new ModalFormClosedEventArgs(closed));
            }
        }

        protected void OnModalFormClosed(Form closed)
        {
            if (ModalFormClosed != null)
            {
                ModalFormClosed(this, new ModalFormClosedEventArgs(closed));
            }
        }

        protected void OnModalFormCreated(ModalForm created)
        {
            if (ModalFormCreated != null)
            {
                ModalFormCreated(this, new ModalFormCreatedEventArgs(created));
            }
        }

        protected void OnModalFormCreated(Form created)
        {
            if (ModalFormCreated != null)
            {
                ModalFormCreated(this, new ModalFormCreatedEventArgs(created));
            }
        }
        
        #endregion Helper Methodes

        #endregion Methods

        #region [...] Events

        //Already defined in base class: ModalFormManagerEvents
        #region [...] Event Definitions

        public override event ModalFormCreatedEventHandler ModalFormCreated;
        public override event Callalor.DDP.DesktopServices.ModalFormManager.ModalFormClosedEventHandler ModalFormClosed;
        #endregion

        #endregion [...] Events

        #region [...] Event-Handlers
        /// <summary>
        /// Detaches itself first, so each show gets exactly one run of this handler even if the
        /// same form is shown again.
        /// </summary>
        private void FormClosedEventHandler(object sender, EventArgs args)
        {
            ((Form)sender).Closed -= FormClosedEventHandler;

            keyStrokeManager.Enabled = true;
            if(fireEvent)
            {
                OnModalFormClosed(sender as Form);
            }
            else
            {
                fireEvent = true;
            }
        }

        private void ModalFormClosedEventHandler(DesktopObjects.DesktopObject sender, EventArgs args)
        {
            ((ModalForm)sender).ModalFormClosed -= ModalFormClosedEventHandler;

            keyStrokeManager.Enabled = true;
            if(fireEvent)
            {
                OnModalFormClosed(sender as ModalForm);
            }
            else
            {
                fireEvent = true;
            }
        }

        /// <summary>
        /// Looks the window manager up on every call and does nothing when it is not registered.
        /// </summary>
        private static void ReactivateLastFocusedWindow()
        {
            IWindowManager wm = (IWindowManager)ServiceManager.GetInstance().QueryService(WindowManagerService.GUID);
            
            if (wm != null)
            {
                wm.ReactivateLastFocusedWindow();
            }
        }
        #endregion [...] Event-Handlers
    }
}
