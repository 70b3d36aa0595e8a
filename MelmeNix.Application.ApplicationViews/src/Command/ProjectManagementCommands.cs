/*
 * Builds the shared project-management commands that the UI binds to: new, open, save, save as,
 * close, XML import and open from the quick access bar. Most of them wrap actions from
 * IProjectManagementActions. Save and Save As re-raise CanExecuteChanged when their underlying
 * actions do, and Save also does so when the import state changes, since it is disabled while
 * importing. Save sends new or read-only projects to the Save tab of the application menu instead
 * of saving. Otherwise it saves only when something changed, with a broader test of change for
 * project template files.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using MelmeNix.Application.Services;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Infrastructure;
using CommonServiceLocator;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Runtime;
using Microsoft.Practices.Prism;

namespace MelmeNix.Application.ApplicationViews.Command


{
    [Export]
    [Export(typeof(IProjectManagementCommands))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProjectManagementCommands : NotifyPropertyChangedBase, IProjectManagementCommands
    {

        #region Fields

        private readonly IProjectManagementActions _projectManagementActions;
        private readonly IAction _saveAction;
        private readonly IWindowsManagerService _windowsManagerService;
        private readonly IBaseApplicationActions _baseApplicationActions;
        private readonly IOpenDialogService _openDialogService;
        private readonly IProjectService _projectService;
        private readonly IUserSettings _projectManagementSettings;
        private readonly ILocalizeService _localizeService;
        private readonly ICursorStateService _cursorStateService;
        private readonly IOnlineHelpManager _onlineHelpManager;
        private readonly IMarshal _marshal;

        #endregion

        #region Constructors
        [ImportingConstructor]
        public ProjectManagementCommands(IUserSettings projectManagementSettings, IProjectManagementActions projectManagementActions, IWindowsManagerService windowsManagerService, IBaseApplicationActions baseApplicationActions, IOpenDialogService openDialogService,
            ILocalizeService localizeService, IProjectService projectService, IOnlineHelpManager onlineHelpManager, ICursorStateService cursorStateService, IMarshal marshal)
        {
            // Only this argument is null-checked, and it is dereferenced right here for the Save
            // action and again in ComposeCommand.
            if (projectManagementActions == null)
            {
                throw new ArgumentNullException("projectManagementActions");
            }

            _projectManagementSettings = projectManagementSettings;
            _projectManagementActions = projectManagementActions;
            _windowsManagerService = windowsManagerService;
            _baseApplicationActions = baseApplicationActions;
            _openDialogService = openDialogService;
            _projectService = projectService;
            _localizeService = localizeService;
            _cursorStateService = cursorStateService;
            _onlineHelpManager = onlineHelpManager;
            _marshal = marshal;

            // Saves go through this cached instance rather than reading the Save property again.
            _saveAction = _projectManagementActions.Save;

            // This must run after all fields are assigned, because the commands it builds capture
            // them.
            ComposeCommand();
        }

        #endregion

        #region Properties

        public ICommand CreateNewProjectCommand { get; set; }

        public ICommand OpenProjectCommand { get; set; }

        public ICommand SaveProjectCommand { get; set; }

        public ICommand SaveAsProjectCommand { get; set; }

        public ICommand CloseProjectCommand { get; set; }

        public ICommand ImportFromXmlCommand { get; set; }

        public ICommand OpenFromQuickAccessBarCommand { get; set; }

        #endregion

        #region Methods

        private void ComposeCommand()
        {
            CreateNewProjectCommand = new ActionWrapper<object>(_projectManagementActions.CreateNew).Command;

            // The extra lambda closes the application menu; CreateNew and CloseProject are wrapped
            // without one.
            OpenProjectCommand = new ActionWrapper<object>(_projectManagementActions.Open, () =>
            {
                _windowsManagerService.CloseApplicationMenu();
            }).Command;

            DelegateCommand saveCommand = new DelegateCommand(OnSaveProject, OnCanSaveProject);
            SaveProjectCommand = saveCommand;
            // Forwards state changes of the underlying action, so controls bound to the
            // DelegateCommand query OnCanSaveProject again.
            _projectManagementActions.Save.CanExecuteChanged += (a, b) => saveCommand.RaiseCanExecuteChanged();

            DelegateCommand saveAsCommand = new DelegateCommand(SaveasProject, CanExecuteSaveasProject);
            SaveAsProjectCommand = saveAsCommand;
            _projectManagementActions.SaveAs.CanExecuteChanged += (a, b) => saveAsCommand.RaiseCanExecuteChanged();

            CloseProjectCommand = new ActionWrapper<object>(_projectManagementActions.CloseProject).Command;

            ImportFromXmlCommand = new ImportFromXmlCommand(_projectManagementSettings, _baseApplicationActions, _openDialogService, _localizeService, _cursorStateService, _onlineHelpManager);

            OpenFromQuickAccessBarCommand = new DelegateCommand(OnOpenFromQuickAccessBar);

            
            // OnCanSaveProject returns false while importing, so the save state must be queried
            // again whenever the import state changes.
            _projectService.ImportManager.Events.ImportStateChanged += () =>
                                   { saveCommand.RaiseCanExecuteChanged(); };
        }

        private bool CanExecuteSaveasProject()
        {
            return _projectManagementActions.SaveAs.CanExecute(null);
        }

        /// <summary>
        /// Handle the SaveAs action of the current project
        /// </summary>
        private void SaveasProject()
        {
            // This is captured before SaveAs, so a different CurrentProject afterwards shows the
            // project now lives in a new file. If the name is unchanged, nothing further happens.
            string filename = _projectService.CurrentProject;

            _windowsManagerService.CloseApplicationMenu();
            _projectManagementActions.SaveAs.ExecuteAction(null);

            if (_projectService.CurrentProject == filename)
            {
                return;
            }

            ReopenProjectIfitReadonlyMode();
        }

        private void ReopenProjectIfitReadonlyMode()
        {
            // Any access mode other than ReadWrite counts as read-only. In that case the file name
            // is read before closing, and the project is then reopened from that same file.
            bool readOnlyMode = _projectService.FrameProject.DataAccessMode != DataAccessModeEnum.ReadWrite;
            if (readOnlyMode)
            {
                string filename = _projectService.CurrentProject;
                _projectManagementActions.CloseProject.ExecuteAction(null);

                _projectManagementActions.Open.ExecuteAction(new FileOpenEventArgs() { FileName = filename });
            }
        }

        private void OnOpenFromQuickAccessBar()
        {
            _windowsManagerService.OpenApplicationMenu(BackstageTabs.OpenTab);
        }

        private void OnSaveProject()
        {
            // For new or read-only projects the in-place save is skipped. Instead the application
            // menu is opened, and its Save tab is selected after a 50 ms pause queued at
            // ApplicationIdle priority.
            if (_projectService.IsNew || _projectService.IsReadonly)
            {
                _windowsManagerService.OpenApplicationMenu();          
                
                _marshal.AsyncToUiThread(() =>
                    {
                        System.Threading.Thread.Sleep(50);
                        ServiceLocator.Current.GetInstance<IDockSiteHelper>().SelectTabInApplicationMenu(BackstageTabs.Save);
                    }, 
                    System.Windows.Threading.DispatcherPriority.ApplicationIdle);

                return;
            }

            _windowsManagerService.CloseApplicationMenu();


            // A template file counts as changed when its project data, its UI layout or its active
            // node differs from what is stored. An ordinary project counts as changed only when it
            // is dirty. For example, an unmodified template whose active node was switched is
            // still saved.
            bool supportProjectTemplate = SupportProjectTemplate();
            string fileName = _projectService.CurrentProject;
            bool isProjectTemplateFile = supportProjectTemplate && IsProjectTemplateOpened(fileName);
            if (supportProjectTemplate && isProjectTemplateFile)
            {
                if (IsProjectTemplateDirty())
                {
                    _saveAction.ExecuteAction(EventArgs.Empty);
                }
            }
            else
            {
                if (_projectService.IsDirty)
                {
                    _saveAction.ExecuteAction(EventArgs.Empty);
                }
            }
        }

        private bool OnCanSaveProject()
        {
            if (_projectService.ImportManager.Importing)
            {
                return false;
            }

            return _saveAction.CanExecute(EventArgs.Empty);
        }

        private bool SupportProjectTemplate()
        {
            return ServiceLocator.Current.GetInstance<IProjectTemplateService>().SupportProjectTemplate();
        }

        private bool IsProjectTemplateOpened(string fileName)
        {
            return ServiceLocator.Current.GetInstance<IProjectTemplateService>().IsProjectTemplateFile(fileName);
        }

        /// <summary>
        /// The checks short-circuit in order, so the layout and active-node lookups run only when
        /// the project itself is not dirty.
        /// </summary>
        private bool IsProjectTemplateDirty()
        {
            return _projectService.IsDirty ||
                   IsUiLayoutChanged() ||
                   IsActiveNodeChanged();
        }

        private bool IsUiLayoutChanged()
        {
            ILayoutController layoutController = ServiceLocator.Current.GetInstance<ILayoutController>();
            var currentLayout = layoutController.GetLayout();
            var savedLayout = ServiceLocator.Current.GetInstance<IUiLayoutPersistentService>().ReadUiLayoutFromProjectAttribute(layoutController);
            return !AreLayoutSame(currentLayout, savedLayout);
        }

        /// <summary>
        /// Every key of the current layout is checked; a key missing from the saved layout, or a
        /// differing string, makes the layouts not the same. Keys present only in the saved layout
        /// are not examined, so an empty current layout always compares as the same.
        /// </summary>
        private bool AreLayoutSame(System.Collections.ObjectModel.ReadOnlyDictionary<string, string> currentLayout, System.Collections.ObjectModel.ReadOnlyDictionary<string, string> savedLayout)
        {
            foreach (var key in currentLayout.Keys)
            {
                if (!savedLayout.ContainsKey(key))
                {
                    return false;
                }
                string currentDockSiteObjectLayout = currentLayout[key];
                string savedDockSiteObjectLayout = savedLayout[key];
                if (!currentDockSiteObjectLayout.Equals(savedDockSiteObjectLayout))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With no active node, the method reports no change. Otherwise it reads the DTM ID stored
        /// under a fixed project-attribute key. A missing attribute also counts as no change; only
        /// a stored ID that differs from the active node's DtmId counts as a change.
        /// </summary>
        private bool IsActiveNodeChanged()
        {
            string activeNodeInTemplateString;

            var activeNode = ServiceLocator.Current.GetInstance<IFdtProject>().ActiveNode;
            if (activeNode == null)
            {
                return false;//No ActiveNode is selected
            }
            else
            {
                string dtmId = activeNode.DtmId;
                return ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>().TryReadAttribute("B7E5373E-22FC-435A-AAA9-18C471F95B4B", out activeNodeInTemplateString) 
                    && !(dtmId.Equals(activeNodeInTemplateString));

            }
        }

        #endregion

    }


}
