namespace MelmeNix.Application.ProjectManagement.Actions
{
   using Microsoft.Practices.Prism.Modularity;
   using CommonServiceLocator;
   using MelmeNix.Application.FoundationObjects;
   using MelmeNix.Application.FoundationObjects.Actions;
   using MelmeNix.Application.FoundationObjects.Service;
   using MelmeNix.Application.Infrastructure;
   using MelmeNix.Application.PersistencyControl;
   using MelmeNix.Application.ProjectManagement.Data;
   using MelmeNix.Application.ProjectManagement.Resources;
   using MelmeNix.Application.Services;
   using MelmeNix.Runtime;
   using System;
   using System.ComponentModel.Composition;
   using System.IO;
   using System.Windows;
   using MessageBoxResult = MelmeNix.Application.MessageBoxResult;

   /// <summary>
   /// Action Item handler for command "Save as..."
   /// </summary>
   [Export, PartCreationPolicy(CreationPolicy.NonShared)]
   public class SaveAsAction : ProgressAction, IExitCode
   {
      const string OpenTransactionExistingWarning = "SaveProject_Warning_HasOpenTransactionWarningMessage";

      #region Member fields

      private readonly IUserSettings _projectManagementSettings;
      private readonly IOpenDialogService _openDialogService;
      private string _newProjectPath;
      private string _projectTemplateFilePath;
      private string _templateDisplayName;
      private string _saveAsFolderPath;
      private bool _actionResult;
      private Exception _exception;

      #endregion Member fields

      #region Imported Properties

      /// <summary>
      /// Gets or sets the help manager.
      /// </summary>
      /// <value>
      /// The help manager.
      /// </value>
      [Import]
      public IOnlineHelpManager HelpManager { get; set; }

      #endregion Imported Properties

      #region Constructor

      /// <summary>
      /// Initializes a new instance of the <see cref="SaveAsAction"/> class for MEF.
      /// </summary>
      /// <param name="projectManagementSettings">The project management setting</param>
      /// <param name="messageBoxService">The message box service</param>
      /// <param name="openDialogService">The Open/Save dialog service</param>
      [ImportingConstructor]
      public SaveAsAction(IUserSettings projectManagementSettings, IMessageBoxService messageBoxService, IOpenDialogService openDialogService)
        : this(TokenBundle.ResourceManager.GetString("Progress_Text_SaveAsTitle"), TokenBundle.ResourceManager.GetString("Progress_Text_SaveAsLabel"))
      {
         _projectManagementSettings = projectManagementSettings;
         _messageBoxService = messageBoxService;
         _openDialogService = openDialogService;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="SaveAsAction"/> class.
      /// </summary>
      /// <param name="title">The title.</param>
      /// <param name="label">The label.</param>
      public SaveAsAction(string title, string label)
         : base(title, label)
      {
         this.Operation = UserAccountOperationEnum.SaveProjectAs;
         this.ExitCode = new ExitCode();
         this.RegisterEvents();
      }
      #endregion Constructor

      #region Methods

      /// <summary>
      /// Disposes this instance.
      /// </summary>
      public override void Dispose()
      {
         this.UnRegisterEvents();
         base.Dispose();
      }

      /// <summary>
      /// Determines whether the specified event arguments can execute.
      /// </summary>
      /// <param name="eventArgs">The event arguments.</param>
      /// <returns></returns>
      public override bool CanExecute(EventArgs eventArgs)
      {
         // Enabled is recomputed on every query so that permission and project state changes are
         // picked up without waiting for an event.
         Enabled = this.CalculateEnabledState();
         return base.CanExecute(eventArgs);
      }

      private bool CalculateEnabledState()
      {
         if (this._userAccountService.IsOperationValid(UserAccountOperationEnum.SaveProjectAs) == false)
         {
            return false;
         }

         if (this.ProjectService.FrameProject == null)
         {
            return false;
         }

         if (this.ProjectService.IsProjectAvailable == false)
         {
            return false;
         }

         return true;
      }


      /// <summary>
      /// Prepares this action for execute.
      /// </summary>
      /// <returns></returns>
      protected override bool PrepareExecute()
      {
         this.ExitCode.Failure = Failure.None;

         // Check the state to determine iff this actin is allowed
         if (this.UserIsAllowedToSaveProjectAs() == false)
         {
            this.ExitCode.Failure = Failure.ActionPermissionDenied;
            return false;
         }

         // Check availability of projects service  
         if (ProjectServiceIsAvailable() == false)
         {
            this.ExitCode.Failure = Failure.ProjectServicesError;
            return false;
         }

         //Asks whether has open transaction in current project when the project has been modified
         //and User choose to save current project as another file name.
         if ((ProjectService.FrameProject != null) && ProjectService.FrameProject.HasOpenTransaction)
         {
            ILocalizeService localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
            string warningText = localizeService.GetLocalizedStringByKey(ResourceCategory.Message,
                                                                         OpenTransactionExistingWarning);

            MessageBoxResult result = _messageBoxService.Show(warningText, MessageBoxButtons.OkCancel, MessageBoxIcon.Warning);
            // The warning offers OK and Cancel; a Cancel result stops the action, while OK lets
            // the save go ahead.
            if (result == MessageBoxResult.Cancel)
            {
               return false;
            }
         }

         // Read template opened dialog parameters
         string title = TokenBundle.ResourceManager.GetString("Dialog_Text_SaveAs");
         string filter = this.GetOemFileFilter();
         string initialDirectory = this._projectManagementSettings.OpenSaveFileDefaultDirectory;
         string defaultDirectory = PathHelper.Instance.GetUserDocumentsFolderForSaveFile(initialDirectory);
         // A folder passed in through the event arguments overrides the stored default directory
         // for the dialog.
         var args = this.EventArgs as FolderSaveAsEventArgs;
         if (args != null)
         {
            this._saveAsFolderPath = args.FolderFullPath;
            defaultDirectory = this._saveAsFolderPath;
         }
         DialogParameters parameter = new DialogParameters()
         {
            Title = title,
            Filter = filter,
            InitialDirectory = defaultDirectory,
            ShowHelp = HelpManager.IsHelpAvailable,
            HelpTopic = Infrastructure.OnlineHelp.HelpTopic.HelpSaveAsProject.ToString()
         };

         // When the open project is already a saved template, the dialog defaults to the template
         // extension and filter entry.
         if (CurrentProjectIsProjectTemplate(ProjectService.CurrentProject))
         {
            IProjectTemplateService projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
            parameter.DefaultExt = projectTemplateService.GetProjectTemplateExtension();
            parameter.FilterIndex = projectTemplateService.GetProjectTemplateFilterIndex();
         }

         var projectTemplateSavingData = _openDialogService.GetProjectTemplateSavingData(parameter);
         this._newProjectPath = projectTemplateSavingData.ProjectTemplateFilePath;
         this._projectTemplateFilePath = projectTemplateSavingData.TemplateImageFilePath;
         this._templateDisplayName = projectTemplateSavingData.TemplateDisplayName;
         // An empty path means the dialog was dismissed; the template image path and display name
         // are then ignored.
         if (string.IsNullOrEmpty(this._newProjectPath))
         {
            this.ExitCode.Failure = Failure.SaveAsCancelled;
            return false;
         }

         // The chosen folder is remembered as the next default even when the write-lock prompt
         // later cancels.
         UpdateInitialDirectories(_newProjectPath);

         // Check if the project file is write protected
         MessageBoxResult writeProject = RemoveFileWriteLock(this._newProjectPath);

         // If the user decides to "change selection" again, 
         // call PreExecute recursive...
         if (writeProject == MessageBoxResult.Retry)
         {
            // Retry restarts the whole preparation, so the permission, service and transaction
            // checks and the file dialog all run again; each further Retry adds one level of
            // recursion.
            return this.PrepareExecute();
         }

         // If the user decides to cancel ckeck whether 
         // selecting a new project to save is required.
         if (writeProject == MessageBoxResult.Cancel)
         {
            this.ExitCode.Failure = Failure.SaveAsCancelled;
            return false;
         }

         return true;
      }

      /// <summary>
      /// Executes this instance. Who answers SaveAs
      /// </summary>
      public override void Execute(EventArgs eventArgs)
      {
         try
         {
            // Template attributes are written into the current project before SaveAsProject, so
            // they are stored in the new file; saving as a plain project strips the layout and
            // active node attributes left by an earlier template save.
            if (SupportProjectTemplate())
            {
               if (IsSavingProjectTemplate(this._newProjectPath))
               {
                  this.SaveProjectTemplateInfoAsProjectAttributes();
               }
               else
               {
                  this.RemoveProjectTemplateInfoFromProjectAttributes();
               }
            }
#region RTC-520489
            // The named pipe server is stopped before the project is written and is not restarted
            // anywhere in this class.
            INamedPipesManager namedPipesManager = ServiceLocator.Current.GetInstance<INamedPipesManager>();
            namedPipesManager.StopServer();
#endregion RTC-520489

            this.ProjectService.SaveAsProject(this._newProjectPath, this.SaveAsProgress);
            this._actionResult = true;
         }
         catch (Exception e)
         {
            this._exception = e;
            this.ExitCode.Failure = Failure.ProjectServicesError;
            this._actionResult = false;
         }

         // The read-only flag is reset whether the save succeeded or threw.
         ReadOnlyHelper.GetInstance().Readonly = false;
      }



      /// <summary>
      /// Finalizes this instance.
      /// </summary>
      protected override void FinalizeExecute(bool prepareSucceed)
      {
         //  Check if final execute is allowded to proceed
         base.FinalizeExecute(prepareSucceed);
         // When preparation failed or was cancelled, Execute did not run and the result fields are
         // stale, so nothing further is done.
         if (prepareSucceed == false)
         {
            return;
         }

         if (this._actionResult)
         {
            RecentFileHandler.GetInstance().ActivateItem(this._newProjectPath);
         }
         else
         {
            // A failure to create the project record gets a prompt: OK restarts the command to
            // choose another file, while any other answer re-enables the plain Save action.
            if (this._exception is SydaRio.FdtContainer.DbAdapter.Exceptions.CreateProjectRecordException)
            {
               string message = TokenBundle.ResourceManager.ConcatMessageStrings(
                  new[] { "FileLocked_Text_Error", "Dialog_Text_ChangeSelection" });
               MessageBoxResult result = this._messageBoxService.Show(message, MessageBoxButtons.StopCancel, MessageBoxIcon.Warning);
               if (result == MessageBoxResult.OK)
               {
                  this.CommandHandler(null, null);
               }
               else
               {
                  var saveAction = ActionFactory.GetInstance().CreateAction("actionSave");
                  saveAction.Enabled = true;
               }
            }
            else
            {
               this._exceptionHandler.HandleException(this._exception);
            }
         }
      }

      /// <summary>
      /// Removes the project file write lock.
      /// </summary>
      /// <param name="projectFile">The project file.</param>
      /// <returns></returns>
      private MessageBoxResult RemoveFileWriteLock(string projectFile)
      {
         // default save
         MessageBoxResult result = MessageBoxResult.No;

         // Detect if file exist with the same file name
         if (File.Exists(projectFile))
         {
            // Make the project file Writeable or request to select an alternate file
            FileAttributes attr = File.GetAttributes(projectFile);
            // Only the ReadOnly bit is tested; other attributes do not trigger the prompt.
            if ((attr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
               result = this._messageBoxService.Show(TokenBundle.ResourceManager.GetString("MakeFileWriteable_Text_InSave"),
                  MessageBoxButtons.RetryCancel, MessageBoxIcon.Exclamation);
               // The dialog offers Retry and Cancel, and only a No result clears the read-only
               // flag; the caller treats No as "go ahead and save".
               if (MessageBoxResult.No == result)
               {
                  // Setting Normal clears every attribute on the file, not just ReadOnly.
                  File.SetAttributes(projectFile, FileAttributes.Normal);
               }
            }
         }

         return result;
      }


      /// <summary>
      /// Users the is allowed to save project as.
      /// </summary>
      /// <returns></returns>
      private bool UserIsAllowedToSaveProjectAs()
      {
         if (this._userAccountService.IsOperationValid(UserAccountOperationEnum.SaveProjectAs))
         {
            return true;
         }

         this._messageBoxService.Show(TokenBundle.ResourceManager.GetString("SaveAsProject_Error_UnAllowed"),
               MessageBoxButtons.Ok, MessageBoxIcon.Error);
         return false;
      }

      /// <summary>
      /// Projects the service is available.
      /// </summary>
      /// <returns></returns>
      private bool ProjectServiceIsAvailable()
      {

         if (this.ProjectService != null)
         {
            return true;
         }

         string messageText = TokenBundle.ResourceManager.ConcatMessageStrings(new[] { "SaveAsProject_Text_Error", "ProjectService_Error_NotFound" });
         this._messageBoxService.Show(messageText, MessageBoxButtons.Ok, MessageBoxIcon.None);
         return false;
      }

      /// <summary>
      /// Gets the open project file filter.
      /// </summary>
      /// <returns></returns>
      private string GetOemFileFilter()
      {
         var localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
         var oemProduct = ServiceLocator.Current.GetInstance<IOEMSettings>();
         var projectFileExtension = oemProduct.ProjectFileExtension;
         var applicationName = oemProduct.ApplicationName;


         if (SupportProjectTemplate())
         {
            string fileFilterTemplate = localizeService.GetLocalizedStringByKey(ResourceCategory.Message, "SaveAs_Text_ProjectTemplate_Filter");
            var templateFileExtension = oemProduct.ProjectTemplateFileExtension;
            // The filter format takes the project extension, template extension and application
            // name as arguments 0, 1 and 2.
            return string.Format(fileFilterTemplate, projectFileExtension, templateFileExtension, applicationName);
         }
         else
         {
            string fileFilterTemplate = localizeService.GetLocalizedStringByKey(ResourceCategory.Message, "SaveAs_Text_Filter");

            // Without template support the format takes only the project extension and application
            // name as arguments 0 and 1.
            return string.Format(fileFilterTemplate, projectFileExtension, applicationName);
         }
      }

      private void UpdateInitialDirectories(string filename)
      {
         if (this._projectManagementSettings != null)
         {
            var file = new FileInfo(filename);
            this._projectManagementSettings.OpenSaveFileDefaultDirectory = file.DirectoryName;
         }
      }

      /// <summary>
      /// Registers the events.
      /// </summary>
      private void RegisterEvents()
      {
         this.ProjectService.Events.CreateProject += this.BecameEnabled;
         this.ProjectService.Events.OpenProject += this.BecameEnabled;
         this.ProjectService.Events.CloseProject += this.BecameDisabled;
      }

      /// <summary>
      /// Un Registers the events.
      /// </summary>
      private void UnRegisterEvents()
      {
         try
         {
            this.ProjectService.Events.CreateProject -= this.BecameEnabled;
            this.ProjectService.Events.OpenProject -= this.BecameEnabled;
            this.ProjectService.Events.CloseProject -= this.BecameDisabled;
         }
         catch (Exception)
         {
            // we ignore any exception, because it just means that service has been disposed before
            // will be called...
         }
      }

      /// <summary>
      /// Becomes the visible.
      /// </summary>
      /// <param name="sender">The sender.</param>
      private void BecameEnabled(object sender)
      {
         this.Enabled = this._userAccountService.IsOperationValid(UserAccountOperationEnum.SaveProjectAs);
      }

      /// <summary>
      /// Becomes the invisible.
      /// </summary>
      /// <param name="sender">The sender.</param>
      private void BecameDisabled(object sender)
      {
         this.Enabled = this._userAccountService.IsOperationValid(UserAccountOperationEnum.SaveProjectAs);
      }

      /// <summary>
      /// Saves as progress.
      /// </summary>
      /// <param name="sender">The sender.</param>
      /// <param name="args">The <see cref="ProgressEventArgs"/> instance containing the event data.</param>
      private void SaveAsProgress(object sender, ProgressEventArgs args)
      {
         if (args.Show)
         {
            this.Progress(Title, args.Progress, Label);
         }
      }

      private bool SupportProjectTemplate()
      {
         IProjectTemplateService projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
         return projectTemplateService.SupportProjectTemplate();
      }

      private bool IsSavingProjectTemplate(string projectToSave)
      {
         IProjectTemplateService projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
         return projectTemplateService.IsProjectTemplateFile(projectToSave);
      }

      private void SaveUiLayoutAsProjectAttributes()
      {
         ILayoutController layoutController = ServiceLocator.Current.GetInstance<ILayoutController>();
         IUiLayoutPersistentService layoutService = ServiceLocator.Current.GetInstance<IUiLayoutPersistentService>();
         layoutService.SaveUiLayoutAsProjectAttributes(layoutController);
      }

      private void RemoveUiLayoutFromProjectAttribtues()
      {
         ILayoutController layoutController = ServiceLocator.Current.GetInstance<ILayoutController>();
         IUiLayoutPersistentService layoutService = ServiceLocator.Current.GetInstance<IUiLayoutPersistentService>();
         layoutService.RemoveUiLayoutFromProjectAttributes(layoutController);
      }

      private void SaveProjectActiveNodeAsProjectAttribute()
      {
         IFdtProject fdtProject = ServiceLocator.Current.GetInstance<IFdtProject>();
         IProjectAttributesAccessor projectAttributesAccessor = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
         // ActiveNode must not be null here, or saving a template throws and the save as a whole
         // fails.
         string activeDtmId = fdtProject.ActiveNode.DtmId;
         projectAttributesAccessor.SaveAsAttribute("B7E5373E-22FC-435A-AAA9-18C471F95B4B", activeDtmId);
      }

      private void SaveCustomizedTemplateIconAttribute()
      {
         // A missing or unreadable icon file stores an empty string, which overwrites any earlier
         // icon attribute.
         string bytesOfImage = string.Empty;

         if (File.Exists(this._projectTemplateFilePath))
         {
            try
            {
               var bytes = File.ReadAllBytes(this._projectTemplateFilePath);
               bytesOfImage = Convert.ToBase64String(bytes);
            }
            catch (IOException)
            {

            }
         }

         IProjectAttributesAccessor projectAttributesAccessor = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
         projectAttributesAccessor.SaveAsAttribute("B7D10B8B-DF84-458E-A4C0-F8EA7B9C7EC4", bytesOfImage);
      }

      private void SaveTemplateDisplayNameAtrribute()
      {
         IProjectAttributesAccessor projectAttributesAccessor = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
         projectAttributesAccessor.SaveAsAttribute("B1C59C66-875C-48E6-9975-F494827D29E0", this._templateDisplayName);
      }


      private void SaveOpenedDtmUisAsProjectAttribute()
      {
         IProjectTemplateService projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
         // Open view information is included only when the template service asks for it.
         if (false == projectTemplateService.ShouldIncludeOpenedDtmUiInfo())
         {
            return;
         }

         IOpendedDtmUiInfoProvider dtmUiInfoProvider = ServiceLocator.Current.GetInstance<IOpendedDtmUiInfoProvider>();
         var dtmUiInfos = dtmUiInfoProvider.GetOpenedDtmUiInfos();
         IOpenedDtmUiInfoPersistentService dtmUiPersistentService = ServiceLocator.Current.GetInstance<IOpenedDtmUiInfoPersistentService>();
         dtmUiPersistentService.SaveOpenedDtmUiInfoToProjectAttributes(dtmUiInfos);
      }

      /// <summary>
      /// Removal covers the layout and active node only; icon, display name and open view
      /// attributes stay in a project saved without template support.
      /// </summary>
      private void RemoveProjectActiveFromProjectAttributes()
      {
         IProjectAttributesAccessor projectAttributesAccessor = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
         projectAttributesAccessor.RemoveAttribute("B7E5373E-22FC-435A-AAA9-18C471F95B4B");
      }

      private void SaveProjectTemplateInfoAsProjectAttributes()
      {
         this.SaveUiLayoutAsProjectAttributes();
         this.SaveProjectActiveNodeAsProjectAttribute();
         SaveCustomizedTemplateIconAttribute();
         SaveTemplateDisplayNameAtrribute();
         SaveOpenedDtmUisAsProjectAttribute();
      }

      private void RemoveProjectTemplateInfoFromProjectAttributes()
      {
         this.RemoveUiLayoutFromProjectAttribtues();
         this.RemoveProjectActiveFromProjectAttributes();
      }

     /// <summary>
     /// The template service must report template support, the path must be a template file, and
     /// the project must not be new.
     /// </summary>
     private bool CurrentProjectIsProjectTemplate(string currentProject)
      {
         //A new and empty project file is not a project template.
         //An empty .fdtp file exists before the project template is actually saved.
         //A empty .fdtp file will be treated same as other project template files
         //and saved to have projectTemplate tag if we don't check from here.

         if (false == SupportProjectTemplate())
         {
            return false;
         }

         IProjectTemplateService projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
         if (false == projectTemplateService.IsProjectTemplateFile(currentProject))
         {
            return false;
         }

         IProjectService projectServices = ServiceLocator.Current.GetInstance<IProjectService>();
         // IsNew is read from a freshly resolved IProjectService rather than from
         // this.ProjectService.
         if (projectServices.IsNew)
         {
            return false;
         }

         return true;
      }
      #endregion Methods

      #region Properties

      /// <summary>
      /// Gets or sets the exit code.
      /// </summary>
      /// <value>The exit code.</value>
      public ExitCode ExitCode { get; set; }

      #endregion Properties
   }
}
