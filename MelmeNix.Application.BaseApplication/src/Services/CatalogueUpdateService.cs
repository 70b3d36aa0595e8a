/*
 * Decides once, after the desktop has started, whether the device catalogue should be updated, and
 * runs the catalogue update action if so. Update runs the check at once when the desktop is
 * already up, or else subscribes to DesktopStarted. CheckForUpdateCatalogue lets only its first
 * call through and moves the check onto the desktop dispatcher when called from another thread.
 * CheckUpdateCatalogue updates without asking when no catalogue is stored. When the persisted
 * update-required flag or the catalogue service's Changed reports out of date, it asks the user
 * first if the settings say so. The update action runs under a mutex keyed by the DTMCatalog
 * application data path.
 */
using System;
using System.ComponentModel.Composition;
using Fdt.FrameExtensions;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.PersistencyControl;
using Microsoft.Win32;
using CommonServiceLocator;
using System.Windows.Threading;

namespace MelmeNix.Application.Services
{
    [Export(typeof (ICatalogueUpdateService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CatalogueUpdateService : ICatalogueUpdateService
    {
        #region Constants and Fields

        private const string InitiallyUpdate = "UpdateDeviceCatalogue_Text_Initially";
        private const string OutOfDate = "DeviceCatalogue_Error_OutOfDate";

        private readonly IBaseApplicationActions _baseApplicationActions;

        private readonly IUserSettings _catalogueViewSettings;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IDtmCatalogueService _dtmCatalogueService;
        private readonly IExceptionService _exceptionService;
        private readonly ILocalizeService _localizeService;
        private readonly IProjectPersistence _projectPersistence;
        private readonly IMessageBoxService _messageBoxService;

        /// <summary>
        /// Set before the check runs, so later DesktopStarted events or Update calls do not check
        /// again.
        /// </summary>
        private bool _initialUpdateChecked;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public CatalogueUpdateService(IDesktopFrameManager desktopFrameManager, IProjectPersistence projectPersistence,
                                      IUserSettings catalogueViewSettings,
                                      IDtmCatalogueService dtmCatalogueService,
                                      IBaseApplicationActions baseApplicationActions,
                                      ILocalizeService localizeService,
                                      IExceptionService exceptionService,
                                      IMessageBoxService messageBoxService)
        {
            _desktopFrameManager = desktopFrameManager;
            _projectPersistence = projectPersistence;
            _catalogueViewSettings = catalogueViewSettings;
            _dtmCatalogueService = dtmCatalogueService;
            _baseApplicationActions = baseApplicationActions;
            _localizeService = localizeService;
            _exceptionService = exceptionService;
            _messageBoxService = messageBoxService;
        }

        #endregion

        #region Properties

        protected IAction UpdateAction
        {
            get { return _baseApplicationActions.UpdateCatalogue; }
        }

        #endregion

        #region Methods

        public void Update()
        {
            if (_desktopFrameManager.IsDesktopStarted)
            {
                OnDesktopFrameManager_DesktopStarted();
            }
            else
            {
                // The handler is never removed; each later DesktopStarted raise calls it, and
                // _initialUpdateChecked limits the check to the first.
                _desktopFrameManager.DesktopStarted += (x, y) => { OnDesktopFrameManager_DesktopStarted(); };
            }
        }

        protected void CheckUpdateCatalogue()
        {
            string reason = null;
            // With the update action disabled, reason stays null and nothing happens.
            if (UpdateAction.Enabled)
            {
                // No stored catalogue: update at once without asking the user.
                if (!_projectPersistence.ExistsDeviceCatalogue)
                {
                    UpdateCatalogue();
                    return;
                }

                // Both conditions give the same out-of-date text; reading Changed may create the
                // catalog inside the catalogue service.
                if (_projectPersistence.DeviceCatalogUpdateRequired)
                    reason = OutOfDate;
                else if (_dtmCatalogueService.Changed)
                    reason = OutOfDate;
            }

            if (reason != null)
            {
                bool doUpdate = string.Equals(reason, InitiallyUpdate);
                string reasonText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, reason);
                if (!doUpdate)
                {
                    // With IsAskBeforeUpdating false the update runs without a prompt; with it
                    // true the update runs only if the user answers Yes.
                    bool questionUpdate = _catalogueViewSettings.IsAskBeforeUpdating;
                    doUpdate = !questionUpdate;
                    if (questionUpdate)
                    {
                        doUpdate = _messageBoxService.Show(reasonText, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == MessageBoxResult.Yes;
                    }
                }

                if (doUpdate)
                {
                    UpdateCatalogue();
                }
            }
        }

        protected void UpdateCatalogue()
        {
            try
            {
                // The mutex is keyed by the catalog data path, so updates from other holders of
                // the same path run one at a time; exceptions from the mutex or the action are
                // reported, not rethrown.
                SynchronizationHelper.SynchronizingOperationByMutex(() =>
                    {
                        UpdateAction.ExecuteAction(new EventArgs());
                    }, PathHelper.Instance.GetAppDataPath("DTMCatalog"));
            }
            catch (Exception exception)
            {
                _exceptionService.HandleException(exception);
            }

        }

        #endregion

        private void CheckForUpdateCatalogue()
        {
            if (!_initialUpdateChecked)
            {
                _initialUpdateChecked = true;
                // CheckAccess false means the caller is off the dispatcher thread. BeginInvoke
                // queues the check without waiting, at Background priority, behind pending
                // higher-priority UI work.
                if (!_desktopFrameManager.CurrentDispatcher.CheckAccess())
                {
                    _desktopFrameManager.CurrentDispatcher.BeginInvoke(new Action(CheckUpdateCatalogue), DispatcherPriority.Background);
                }
                else
                {
                    CheckUpdateCatalogue();
                }
            }
        }

        private void OnDesktopFrameManager_DesktopStarted()
        {
            CheckForUpdateCatalogue();
        }
    }
}
