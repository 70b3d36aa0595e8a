/*
 * Builds Windows Forms dialogs on request through one shared factory instance. CreateForm maps an
 * enum value to a form, resolving each of the results dialog's services from the common service
 * locator, and taking the change-assignment dialog whole from the locator. Other enum values yield
 * null, so callers must check the result.
 */
using System.Windows.Forms;
using CommonServiceLocator;
using MelmeNix.Application.Scanning.GUI;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Scanning.Presentations
{
    public class GuiFactory
    {
        public static GuiFactory GetInstance()
        {
            // The instance is created on the first call and reused afterwards.
            if (m_singleton == null)
            {
                m_singleton = new GuiFactory();
            }

            return m_singleton;
        }

        public enum Forms
        {
            ChannelSelectionWindow,
            ProtocolSelectionWindow,
            OverviewMatchedIScanResultsWindow,
            ChangeAssignmentdialog,
            RegexpDialog,
        }

        /// <summary>
        /// Virtual, so a derived factory can supply other forms.
        /// </summary>
        public virtual Form CreateForm(Forms descriptionID)
        {
            Form form;
            switch (descriptionID)
            {
                case Forms.OverviewMatchedIScanResultsWindow:
                    form = new IScanResultsDialog(
                        ServiceLocator.Current.GetInstance<ScanService>(),
                        ServiceLocator.Current.GetInstance<ILoggingService>(),
                        ServiceLocator.Current.GetInstance<IExceptionService>(),
                        ServiceLocator.Current.GetInstance<IDesktopFrameManager>(),
                        ServiceLocator.Current.GetInstance<ICursorStateService>(),
                        ServiceLocator.Current.GetInstance<IMessageBoxService>(),
                        ServiceLocator.Current.GetInstance<IOnlineHelpManager>(),
                        ServiceLocator.Current.GetInstance<IDialogService>()
                    );
                    break;

                case Forms.ChangeAssignmentdialog:
                    form =  ServiceLocator.Current.GetInstance<ChangeAssignmentDialog>();
                    break;

                // ChannelSelectionWindow, ProtocolSelectionWindow and RegexpDialog end here and
                // return null.
                default:
                    form = null;
                    break;
            }
            return form;
        }

        /// <summary>
        /// Protected, so outside code goes through GetInstance while subclasses can still derive.
        /// </summary>
        protected GuiFactory()
        {
        }
        /// <summary>
        /// Protected, so a subclass can store its own instance before GetInstance first runs.
        /// </summary>
        protected static GuiFactory m_singleton;
    }
}
