using System.Windows;
using MelmeNix.Application.OEMInterfaces.ExternalUiHost;
using SensorStudio2.CmdLinePlugin.Helpers;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Application.Services;
using MelmeNix.Runtime.Exceptions;
using CommonServiceLocator;
using MelmeNix.Application.OEMInterfaces.Services.ExternalUiHost;
using System.Collections.Generic;
using Fdt.Dtm.Functions;

namespace SensorStudio2.CmdLinePlugin.Wizard
{
    /// <summary>
    /// View model of the communication DTM configuration page.
    /// </summary>
    internal class CommDtmConfigPageViewModel : PageViewModel,
        IExternalUiHostProvider,
        IEnvironmentWindow,
        IEnvironmentDtmUiHostRemote,
        IEnvironmentDtmUiHostWpf
    {
        private UIElement _dtmuiControl;
        
        /// <summary>
        /// The page runs the UI function with this ID on the communication DTM. The ID also goes
        /// into the error message when execution fails.
        /// </summary>
        private const int FunctionId = 9;

        /// <summary>
        /// Set by OpenWindow when the DTM opens its UI on this page. If that never happens it stays
        /// null, and unloading closes nothing.
        /// </summary>
        private IEnvironmentWindowCallback _environmentWindowCallback;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommDtmConfigPageViewModel" /> class.
        /// </summary>
        public CommDtmConfigPageViewModel(WizardData wizardData, IWizardFrameViewModel wizardFrame)
            : base(typeof(CommDtmConfigPage), wizardData, wizardFrame)
        {
            // Next is allowed from the start, even when the DTM UI fails to load.
            CanNext = true;
            _environmentWindowCallback = null;
        }

        /// <summary>
        /// Gets or sets the dtmui control.
        /// </summary>
        /// <value>
        /// The dtmui control.
        /// </value>
        public UIElement DtmuiControl
        {
            get
            {
                return _dtmuiControl;
            }
            set
            {
                if (!Equals(_dtmuiControl, value))
                {
                    _dtmuiControl = value;
                    OnPropertyChanged(nameof(DtmuiControl));
                }
                _dtmuiControl = value;
            }
        }

        /// <summary>
        /// This method will be called once the Page control is loaded, this is where Page related operations should be performed.
        /// </summary>
        protected override void OnPageControlLoaded()
        {
            // Registered before the function runs, so a window the function opens can reach
            // OpenWindow on this page. PageControlUnloaded unregisters it.
            ServiceLocator.Current.GetInstance<IExternalUiHostProviderRegistration>().RegisterExternalUiHostProvider(this);

            var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
            if (projectService.IsProjectAvailable)
            {
                // The DTM is looked up by the ID stored in the wizard data. A missing entry leaves
                // the page empty and sets no error.
                var listItem = projectService.FrameProject.DTMs[WizardData.CommunicationDtmId];
                if (listItem != null)
                {
                    try
                    {
                        // The proxy is disposed once ExecuteFunction returns. The hosted UI
                        // reaches the page through AddWPFControl.
                        using (var proxy = listItem.OpenDTM())
                        {
                            Title = Title + ": " + WizardData.SelectedCommDtm.Name;

                            var functionInfo = proxy.DTMFunctions;
                            var function = FindUiFunctionItem(functionInfo.FunctionItems, FunctionId);
                            if (function != null)
                            {
                                proxy.ExecuteFunction(function);
                            }
                        }
                    }
                    catch (DTMException exception)
                    {
                        // Open failures and a broken environment use the open message, with the
                        // DTM ID and exception text. Runtime frame failures use the execute
                        // message, which also takes the function ID.
                        HasError = true;
                        Error = string.Format(LocalizationHelper.GetString("Open_DTM_Failed_Message"),
                            listItem.DTMID,
                            exception.Message);
                    }
                    catch (EnvironmentBrokenException exception)
                    {
                        HasError = true;
                        Error = string.Format(LocalizationHelper.GetString("Open_DTM_Failed_Message"),
                            listItem.DTMID,
                            exception.Message);
                    }
                    catch (RuntimeFrameException exception)
                    {
                        HasError = true;
                        Error = string.Format(LocalizationHelper.GetString("Execute_Function_Failed_Message"),
                            FunctionId,
                            listItem.DTMID,
                            exception.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Finds the UI function by Id
        /// </summary>
        /// <param name="items">The items to search in.</param>
        /// <param name="functionId">The function Identfier to search for.</param>
        /// <returns></returns>
        private UiFunction FindUiFunctionItem(IEnumerable<FunctionItem> items, int functionId)
        {
            // Depth-first search through nested function groups. It returns the first UiFunction
            // with the ID, or null for null items or no match.
            if(items == null)
            {
                return null;
            }

            foreach (var item in items)
            {
                if(item is UiFunction uiItem && uiItem.FunctionId == functionId)
                {
                    return uiItem;
                }

                if(!(item is FunctionGroup group))
                {
                    continue;
                }

                var function = FindUiFunctionItem(group.FunctionItems, functionId);

                if(function != null)
                {
                    return function;
                }
            }
            return null;
        }

        /// <summary>
        /// Resource key of Page title in resource file 
        /// </summary>
        protected override string PageTitleResourceKey
        {
            get { return "CommDtmConfigPageTitle"; }
        }

        /// <summary>
        /// This method will be called once the Page has been Closed, this is where Page related cleanup operations can be performed.
        /// </summary>
        public override void PageControlUnloaded()
        {
            // The provider is unregistered before the DTM window is closed. A close request with
            // false is tried first, and if it throws, the catch retries with true.
            ServiceLocator.Current.GetInstance<IExternalUiHostProviderRegistration>().UnregisterExternalUiHostProvider();
            
            try
            {
                _environmentWindowCallback?.CloseRequest(false);
            }
            catch (System.Exception)
            {
                // device dtm could have been closed before wizard is finished
                // or device dtm does not react to close request which is request by creation of envirenment callback
                _environmentWindowCallback?.CloseRequest(true);
            }
        }

        #region Implementation of IExternalUiHostProvider

        /// <summary>
        /// Open functions user interface (DTMUI part).
        /// </summary>
        /// <param name="dtmId">DTM Id.</param>
        /// <param name="caption">
        /// The window caption.
        /// (if captionIsApplicationId is false)
        /// </param>
        /// <param name="functionId">The function Id.</param>
        /// <param name="isDefaultOfflineWindow">Function should be considered as DTMUI offline</param>
        /// <param name="isDefaultOnlineWindow">Function should be considered as DTMUI online</param>
        /// <param name="captionIsApplicationId"></param>
        /// <param name="sizable">The window is sizable</param>
        /// <param name="callback">Enviroment windows interface.</param>
        /// <returns></returns>
        public IEnvironmentWindow OpenWindow(
            string dtmId, string caption, string functionId, bool isDefaultOfflineWindow,
            bool isDefaultOnlineWindow, bool captionIsApplicationId, bool sizable, IEnvironmentWindowCallback callback)
        {
            // The callback is kept so unloading can close the window. Returning this makes the
            // page itself the environment window, whatever DTM or function ID is passed.
            _environmentWindowCallback = callback;
            
            return this;
        }

        #endregion

        #region Implementation of IEnvironmentDTMUIHostWPF

        /// <summary>
        /// Add WPF control.
        /// </summary>
        /// <param name="control">WPF control</param>
        public void AddWPFControl(UIElement control)
        {
            // Setting DtmuiControl raises PropertyChanged, which puts the control into the page's
            // ContentControl.
            DtmuiControl = control;
        }

        /// <summary>
        /// Method CloseWindow.
        /// </summary>
        public void CloseWindow()
        {
            // Clearing the control removes the DTM UI from the page.
            DtmuiControl = null;
        }

        #endregion

        #region Implementation of IEnvironmentWindow
        
        /// <summary>
        /// Focus requests have no effect on the page.
        /// </summary>
        public void RequestFocus()
        {

        }

        #endregion

        #region Implementation of IEnvironmentDTMUIHostRemote

        /// <summary>
        /// Method CloseRequest.
        /// </summary>
        public bool OnDtmCloseRequest()
        {
            // Close requests from the DTM are always accepted.
            return true;
        }

        #endregion
    }
}
