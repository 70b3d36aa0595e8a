/*
 * Runs a user-started HTML export of a project node. PrepareExecute checks the export permission
 * and the service import, builds a default file name and folder, asks for a target file and hooks
 * the service's progress event. Execute picks the node and calls the export service, and
 * FinalizeExecute unhooks progress. SaveLocation carries the chosen path from the prepare step to
 * Execute, so prepare must run first, as Run does.
 */
using System;
using System.Reflection;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.HTMLExport.Resources;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using System.IO;
using System.ComponentModel.Composition;

namespace MelmeNix.Application.HTMLExport.Actions
{
    /// <summary>
    /// HTML export action.
    /// </summary>
    [Export(typeof(IHtmlExportAction))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HtmlExportAction : ProgressAction, IHtmlExportAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlExportAction"/> class.
        /// </summary>
        public HtmlExportAction() : base(TokenBundle.ResourceManager.GetString(TokenBundle.Progress.ExportHTMLTitle), TokenBundle.ResourceManager.GetString(TokenBundle.Progress.ExportHTMLLabel))
        {
            // Marks the action with the same user account operation that UserIsAllowedToExportHtml
            // checks before the dialog opens.
            Operation = UserAccountOperationEnum.ExportHTML;
        }

        /// <summary />
        public override bool IsCancelable
        {
            get { return true; }
        }

        /// <summary />
        [Import]
        protected IHtmlExportService HtmlExportService { get; private set; }

        /// <summary />
        [Import]
        protected ILocalizeService LocalizeService { get; private set; }

        /// <summary />
        [Import]
        protected IOpenDialogService OpenDialogService { get; set; }

        /// <summary />
        protected string SaveLocation { get; set; }

        /// <summary />
        [Import]
        protected IProjectPersistence ProjectPersistence { get; private set; }

        /// <summary />
        [Import]
        protected IUserSettings ProjectManagementSettings { get; private set; }

        /// <summary />
        public override bool Cancel()
        {
            try
            {
                // The service reaches its print manager only while an export is running; any
                // exception here is swallowed and reported as a failed cancel by returning false.
                HtmlExportService.Cancel();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary />
        protected override bool IsExecutable
        {
            get
            {
                return base.IsExecutable && ProjectService.FrameProject != null;
            }
        }

        /// <summary />
        public override void Execute(EventArgs executeArgs)
        {
            if (ProjectService == null)
            {
                return;
            }

            IProjectNode node = ProjectService.ActiveNode;
            string functionId = null;

            var argument = executeArgs as HtmlExportActionEventArgs;
            if (argument != null)
            {
                // We assume that the global event hander that will call this Execute has determined the exact node to print.
                functionId = argument.FunctionId;
                var foundNode = ProjectService.GetProjectNode(argument.DtmId);
                // An id that resolves to no node shows a warning built from the DtmId and
                // FunctionId, and the method stops without exporting.
                if (foundNode == null)
                {
                    string message = string.Format(TokenBundle.ResourceManager.GetString(TokenBundle.Errors.NoDTM), argument.DtmId, argument.FunctionId);
                    _messageBoxService.Show(message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                node = foundNode;
            }

            // SaveLocation must already hold the path chosen in PrepareExecute; true is passed as
            // the service's isForPdfReport flag.
            HtmlExportService.Export(node, functionId, SaveLocation, true);
        }

        /// <summary />
        protected override bool PrepareExecute()
        {
            // Each failing check shows its own message, so the save dialog opens only for a
            // permitted user with an imported export service.
            if (!UserIsAllowedToExportHtml())
            {
                return false;
            }

            if (!ServiceIsAvailable())
            {
                return false;
            }

            // The name starts as a fixed text and becomes the saved project's file name only when
            // the project is not new and its save location is a file URI.
            string projectName = "Unnamed Project";

            if (!ProjectService.IsNew && null != ProjectPersistence.SaveLocation)
            {
                if (ProjectPersistence.SaveLocation.IsFile)
                {
                    projectName = Path.GetFileName(ProjectPersistence.SaveLocation.LocalPath);
                }
            }

            // Strips the last extension, so Plant.prj becomes Plant; the index must be greater
            // than zero, so a name whose only dot is its first character, such as .prj, is kept
            // whole.
            if (projectName.LastIndexOf(@".", StringComparison.Ordinal) > 0)
            {
                projectName = projectName.Substring(0, projectName.LastIndexOf(@".", StringComparison.Ordinal));
            }

            // Only the action registered under this id replaces the name with the active node's
            // trimmed tag, and only when that tag is not blank.
            if (this.ActionID == "actionHTMLExport")
            {
                var projectService = this.ProjectService;
                if (projectService != null)
                {
                    var selectedNode = projectService.ActiveNode;
                    if (selectedNode != null)
                    {
                        string tagNodeName = selectedNode.ListItem.TAG.Trim();
                        if (!string.IsNullOrEmpty(tagNodeName))
                        {
                            projectName = tagNodeName;
                        }
                    }
                }
            }

            // appending time
            string assemblyPath = Assembly.GetEntryAssembly().Location;
            // When the entry assembly's file name, taken after the last backslash, matches one
            // executable name, a timestamp is appended: year, month and day joined by hyphens
            // without zero padding, a space, then TimeOfDay with its fractional seconds.
            if (assemblyPath.LastIndexOf(@"\", StringComparison.Ordinal) > 0)
            {
                assemblyPath = assemblyPath.Substring(assemblyPath.LastIndexOf(@"\", StringComparison.Ordinal) + 1);
            }

            if (assemblyPath.Equals(@"RTIS.exe"))
            {
                DateTime nowTime = DateTime.Now;
                projectName += @" " + nowTime.Year + @"-" + nowTime.Month + @"-" + nowTime.Day + @" " + nowTime.TimeOfDay;
            }

            Uri defaultLocation;
            // When the project has been saved and the resource still holds the marker value tested
            // here, the dialog opens in the project's own folder.
            if (!ProjectService.IsNew && ProjectPersistence.SaveLocation != null
             && TokenBundle.ResourceManager.GetString(@"HTML_Text_DefaultStorageFolder").Equals(@"##MelmeNix.Resources.OEMResources:HTMLDefaultStorageFolder"))
            {
                defaultLocation = ProjectPersistence.SaveLocation;
            }
            else
            {
                // Resolves the folder in order: the marker value and Personal both map to the
                // Personal folder, and DefaultStorageFolder maps to the project storage folder
                // resource, so if that resource reads Personal it also ends at the Personal
                // folder.
                string saveLocation = TokenBundle.ResourceManager.GetString(@"HTML_Text_DefaultStorageFolder");

                if (saveLocation.Equals(@"##MelmeNix.Resources.OEMResources:HTMLDefaultStorageFolder"))
                {
                    saveLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                if (saveLocation.Equals(@"DefaultStorageFolder"))
                {
                    saveLocation = TokenBundle.ResourceManager.GetString(@"Project_Text_DefaultStorageFolder");
                }

                if (saveLocation.Equals(@"Personal"))
                {
                    saveLocation = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                }

                // A folder that cannot be created is only logged; the dialog still receives it as
                // its initial directory.
                if (!Directory.Exists(saveLocation))
                {
                    try { Directory.CreateDirectory(saveLocation); }
                    catch (Exception exception)
                    {
                        var logger = this._loggingService;
                        if (logger != null)
                        {
                            logger.FdtLogEvent(LogEventTypeEnum.Error, exception.Source, exception.Message);
                        }
                    }
                }

                // Combining folder and name here and taking the directory part again below gives
                // the resolved folder itself as InitialDirectory.
                defaultLocation = new Uri(Path.Combine(saveLocation, projectName));
            }

            DialogParameters parameters = new DialogParameters
            {
                FileName = projectName,
                Title = LocalizeService.GetLocalizedStringByKey(ResourceCategory.Resource, TokenBundle.HtmlExportActionSaveReportLabel),
                Filter = LocalizeService.GetLocalizedStringByKey(ResourceCategory.Resource, TokenBundle.HtmlExportActionSaveReportFilter),
                InitialDirectory = Path.GetDirectoryName(defaultLocation.LocalPath)
            };

            // A null or empty result means the user dismissed the dialog; prepare then fails and
            // the progress handler is never attached.
            this.SaveLocation = OpenDialogService.GetSaveFileName(parameters);

            if (!string.IsNullOrEmpty(this.SaveLocation))
            {
                // Progress is hooked only on this successful path, which FinalizeExecute relies on
                // when it unhooks only after a successful prepare; the chosen folder also becomes
                // the default import and export directory.
                HtmlExportService.Events.Progress += OnProgress;
                var fileInfo = new FileInfo(this.SaveLocation);
                ProjectManagementSettings.ImportExportFileDefaultDirectory = fileInfo.DirectoryName;
                return true;
            }

            return false;
        }

        /// <summary />
        protected override void FinalizeExecute(bool prepareSucceed)
        {
            base.FinalizeExecute(prepareSucceed);

            if (!prepareSucceed)
            {
                return;
            }

            HtmlExportService.Events.Progress -= OnProgress;
        }

        /// <summary />
        protected bool UserIsAllowedToExportHtml()
        {
            // When the user account service rejects the operation, an exclamation box explains it
            // and the caller stops.
            if (_userAccountService.IsOperationValid(UserAccountOperationEnum.ExportHTML))
            {
                return true;
            }

            _messageBoxService.Show(TokenBundle.ResourceManager.GetString(TokenBundle.Unallowed.ExportHTML), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return false;
        }

        private void OnProgress(object sender, ProgressEventArgs args)
        {
            // Relays the service's percentage and message into this action's progress reporting
            // with an empty first argument.
            base.Progress(string.Empty, args.Progress, args.Message);
        }

        private bool ServiceIsAvailable()
        {
            // A failed import leaves the service null; the warning joins the export error text and
            // the missing service text on two lines.
            var status = HtmlExportService != null;
            if (status == false)
            {
                StandardResourceManager manager = TokenBundle.ResourceManager;
                _messageBoxService.Show(manager.GetString(TokenBundle.Errors.ExportProject) + Environment.NewLine + manager.GetString(TokenBundle.Errors.NoService), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return status;
        }

        #region IHtmlExportAction Members

        /// <summary />
        public IAction HtmlExport
        {
            // The action itself does not supply the interface's action properties; reading either
            // one throws.
            get { throw new NotSupportedException(); }
        }

        /// <summary />
        public IAction HtmlExportEverything
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary />
        public void Run()
        {
            // Runs the prepare step and, if it returned true, exports the active node with empty
            // event arguments, so no DTM lookup happens.
            if (PrepareExecute())
                Execute(EventArgs.Empty);
        }

        #endregion
    }
}
