/*
 * Builds the open-file dialogs for picking project files or project templates, handed out as one
 * shared instance through GetInstance. Both public methods set up a dialog the same way:
 * restore-directory on, the OEM project extension as the default extension, a localized title, and
 * a start folder taken from the user's stored open/save directory. The private helpers choose the
 * filter text. A non-empty OEM resource string wins; otherwise a localized format string is filled
 * with extensions and the application name. Template support decides whether templates appear in
 * the filter.
 */
using System;
using System.ComponentModel.Composition;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.FileDialogExtension.FileDialogs;
using MelmeNix.Application.Model;
using MelmeNix.Application.ProjectManagement.Resources;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ProjectManagement.Presentations
{
    /// <summary>
    /// Factory class to create project file filter dialogues
    /// </summary>
    [Export]
    public class GuiFactory
    {
        #region Private fields
        /// <summary>
        /// Cached instance returned by GetInstance. It is created by the service locator, not here,
        /// because the constructor is private and marked for import.
        /// </summary>
        private static GuiFactory _singleton;
        /// <summary>
        /// Localization keys in the Ui category, used for the optional Help button and for the two
        /// labels of the open/read-only drop-down.
        /// </summary>
        private const string HelpButtonText = "GeneralButton_Text_Help";
        private const string DialogTextOpenButton = "Dialog_Text_OpenButton";
        private const string DialogTextOpenReadOnlyButton = "Dialog_Text_OpenReadOnlyButton";
        #endregion

        #region Private imports
        private readonly ILocalizeService _localizeService;
        private readonly MelmeNix.Application.PersistencyControl.IUserSettings _projectManagementSettings;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="GuiFactory"/> class.
        /// </summary>
        /// <param name="projectManagementSettings">The project management settings.</param>
        /// <param name="localizeService">The localize service.</param>
        [ImportingConstructor]
        private GuiFactory(MelmeNix.Application.PersistencyControl.IUserSettings projectManagementSettings, 
                            MelmeNix.Application.Infrastructure.ILocalizeService localizeService)
        {
            _projectManagementSettings = projectManagementSettings;
            _localizeService = localizeService;
        }
        #endregion

        /// <summary>
        /// Gets the instance of the factory
        /// </summary>
        /// <returns>Instance of the factory</returns>
        public static GuiFactory GetInstance()
        {
            // The first call asks the service locator for the exported part, which passes the
            // settings and localize service to the private constructor; later calls return the
            // cached object without going to the locator.
            return _singleton ?? (_singleton = ServiceLocator.Current.GetInstance<GuiFactory>());
        }

        /// <summary>
        /// Creates the project template file open dialog.
        /// </summary>
        /// <returns></returns>
        public OpenFileDialog CreateProjectTemplateFileOpenDialog()
        {
            // The template dialog still defaults to the project file extension; the template
            // extension only comes in through the filter.
            var dialog = new OpenFileDialog { RestoreDirectory = true, DefaultExt = ServiceLocator.Current.GetInstance<IOEMSettings>().ProjectFileExtension };
            dialog.Title = TokenBundle.ResourceManager.GetString(TokenBundle.Dialogs.OpenTitle);

            // The filter covers templates only when templates are supported; otherwise it falls
            // back to the plain project filter.
            dialog.Filters.SetFilters(GetOemProjectTemplateFileFilter());

            string userDirectory = _projectManagementSettings.OpenSaveFileDefaultDirectory;
            // PathHelper turns the stored default directory into the folder the dialog opens in;
            // the stored value is passed on without checks here.
            dialog.InitialDirectory = PathHelper.Instance.GetUserDocumentsFolderForOpenFile(userDirectory);
            return dialog;
        }

        /// <summary>
        /// Creates the file open dialog.
        /// </summary>
        /// <param name="helpHandler">The help handler.</param>
        /// <param name="addOpenReadOnlyButton">if set to <c>true</c> [add open read only button].</param>
        /// <returns></returns>
        public OpenFileDialog CreateFileOpenDialog(EventHandler helpHandler, bool addOpenReadOnlyButton)
        {
            var dialog = new OpenFileDialog { RestoreDirectory = true, DefaultExt = ServiceLocator.Current.GetInstance<IOEMSettings>().ProjectFileExtension };
            dialog.Title = TokenBundle.ResourceManager.GetString(TokenBundle.Dialogs.OpenTitle);

            // The read-only drop-down is added only on request, and both of its labels come from
            // the Ui resources.
            if (addOpenReadOnlyButton)
            {
                string openReadOnlyText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, DialogTextOpenButton);
                string openReadOnlyDropDown = _localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, DialogTextOpenReadOnlyButton);
                dialog.EnableOpenReadOnlyDropDown(openReadOnlyText, openReadOnlyDropDown);
            }

            // Unlike the template dialog, this filter covers both projects and templates when
            // templates are supported.
            dialog.Filters.SetFilters(GetOemFileFilter());

            // A null handler means the dialog gets no Help button.
            if (helpHandler != null)
            {
                string helpButtonText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, HelpButtonText);
                dialog.AddHelpButton(helpButtonText, helpHandler);
            }

            string userDirectory = _projectManagementSettings.OpenSaveFileDefaultDirectory;
            dialog.InitialDirectory = PathHelper.Instance.GetUserDocumentsFolderForOpenFile(userDirectory);

            return dialog;
        }

        private string GetOemFileFilter()
        {
            var oemResource = ServiceLocator.Current.GetInstance<IOEMSettings>();
            // Template support is asked of the service on every call, so the filter follows the
            // service's current answer.
            if (SupportProjectTemplate())
            {
                return GetOemProjectAllFileFilter(oemResource);
            }
            return GetOemProjectFileFilter(oemResource);
        }

        private string GetOemProjectTemplateFileFilter()
        {
            var oemResource = ServiceLocator.Current.GetInstance<IOEMSettings>();
            string applicationName = oemResource.ApplicationName;
            if (SupportProjectTemplate())
            {
                string oemProjectTemplateFileFilter = _localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "Project_Text_ProjectTemplate_FileFilter");
                string projectTemplateFileExtension = oemResource.ProjectTemplateFileExtension;
                // Argument 0 is the template extension and 1 the application name. For example, if
                // the format were "{1} template (*.{0})|*.{0}", extension "tpl" and name "App"
                // would give "App template (*.tpl)|*.tpl".
                return string.Format(oemProjectTemplateFileFilter, projectTemplateFileExtension, applicationName);
            }
            // Without template support, the template dialog shows the ordinary project filter.
            return GetOemProjectFileFilter(oemResource);
        }

        private bool SupportProjectTemplate()
        {
            var projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
            return projectTemplateService.SupportProjectTemplate();
        }

        private string GetOemProjectFileFilter(IOEMSettings oemResource)
        {
            var oemResourcesManager = ServiceLocator.Current.GetInstance<IOEMResources>();
            var oemProjectFileFilter = oemResourcesManager.GetString("OpenProject_FileFilter");
            // An OEM-supplied filter replaces the localized one completely; a null or empty value
            // falls through to the localized default.
            if (!String.IsNullOrEmpty(oemProjectFileFilter))
            {
                return oemProjectFileFilter;
            }

            string defaultProjectFileFilter = _localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "Project_Text_FileFilter");
            // Format arguments: 0 is the project extension and 1 the application name, so the
            // localized string must use those positions.
            return string.Format(defaultProjectFileFilter, oemResource.ProjectFileExtension, oemResource.ApplicationName);
        }

        private string GetOemProjectAllFileFilter(IOEMSettings oemResource)
        {
            // This lookup goes through IOemResourcesManager, while the project-only filter reads
            // from IOEMResources.
            var oemResourcesManager = ServiceLocator.Current.GetInstance<IOemResourcesManager>();
            var oemProjectAllFileFilter = oemResourcesManager.GetString("OpenProject_AllFileFilter");
            if (!String.IsNullOrEmpty(oemProjectAllFileFilter))
            {
                return oemProjectAllFileFilter;
            }

            string defaultProjectAllFileFilter = _localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "Project_Text_All_FileFilter");
            string projectTemplateFileExtention = oemResource.ProjectTemplateFileExtension;
            // Format arguments: 0 is the project extension, 1 the template extension and 2 the
            // application name.
            return string.Format(defaultProjectAllFileFilter, oemResource.ProjectFileExtension, projectTemplateFileExtention, oemResource.ApplicationName);
        }
    }
}
