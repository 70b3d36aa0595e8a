/*
 * Supplies the backstage New page with a list of project template entries: two fixed entries for
 * an empty project and an XML import, followed by templates found by a background scan. The fixed
 * entries are created once, on the page's first Loaded command, and their count marks where the
 * scanned part of the list begins. Each time the page is selected, the scanned entries are removed
 * and a new scan runs on a thread-pool task. That task's callback adds found templates through the
 * UI dispatcher.
 */
namespace MelmeNix.Application.ApplicationViews.ViewModel.Backstage
{
    using System.Collections.ObjectModel;
    using System.ComponentModel.Composition;
    using System.Globalization;

    using Cinch;

    using MEFedMVVM.ViewModelLocator;

    using Microsoft.Practices.Prism.Commands;
    using CommonServiceLocator;

    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Resources.Ui;
    using MelmeNix.Application.Services;
    using MelmeNix.Application.UiAutomation;
    using AutomationId = MelmeNix.Application.UiAutomation.AutomationId;

    /// <summary>
    /// Shared creation makes one instance serve all imports, so the once-only flag and the template
    /// list persist across every load of the page.
    /// </summary>
    [ExportViewModel("BackstageNewModel")]
    [Export("BackstageNewModel", typeof(IContentControlSelected))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BackstageNewViewModel : ViewModelBase, IContentControlSelected
    {
        #region fields

        /// <summary>
        /// Set under _lock on the first Loaded call, so later Loaded events do not add the fixed
        /// entries again.
        /// </summary>
        private bool _isProjecteTemplatesScanned;

        /// <summary>
        /// Stays 0 until the fixed entries exist; if ControlSelected runs before that,
        /// RemoveNonconstantButtons clears the whole list.
        /// </summary>
        private int _constantButtonCount;

        private readonly object _lock = new object();

        #endregion fields

        #region ctor

        [ImportingConstructor]
        public BackstageNewViewModel(IProjectManagementCommands projectManagementCommands)
        {
            ProjectManagementCommands = projectManagementCommands;

            LoadedCommand = new DelegateCommand<EventToCommandArgs>(BackStageNewLoaded);
            ProjectTemplateInfos = new ObservableCollection<IProjectTemplateInfo>();
        }

        #endregion ctor

        #region properties

        public ObservableCollection<IProjectTemplateInfo> ProjectTemplateInfos
        {
            get;
            private set;
        }

        public System.Windows.Input.ICommand LoadedCommand
        {
            get;
            private set;
        }

        public IProjectManagementCommands ProjectManagementCommands
        {
            get;
            private set;
        }

        #endregion properties

        #region public members

        public void ControlSelected()
        {
            RemoveNonconstantButtons();
            StartScanningProjectTemplates();
        }

        #endregion public members

        #region private members

        private void BackStageNewLoaded(EventToCommandArgs obj)
        {
            // The flag is checked and set inside the lock, but the entries are created outside it,
            // after the flag already reads true.
            lock (_lock)
            {
                if (_isProjecteTemplatesScanned)
                {
                    return;
                }

                _isProjecteTemplatesScanned = true;
            }

            CreateConstantProjectTemplates();
        }

        /// <summary>
        /// Creates special project templates: 
        /// the empty project template and the import from project template 
        /// </summary>
        private void CreateConstantProjectTemplates()
        {
            var projectTemplateScanningService = ServiceLocator.Current.GetInstance<IProjectTemplateScanningService>();
            var projectTemplateInfo = projectTemplateScanningService.CreateConstantProjectTemplate(
                ApplicationResource.StartView_Text_EmptyProject, 
                ProjectManagementCommands.CreateNewProjectCommand, 
                null, 
                true);

            projectTemplateInfo.AutomationId = AutomationId.StartPage.StartPageElements.NewButton;

            ProjectTemplateInfos.Add(projectTemplateInfo);

            var image = "/MelmeNix.Application.Resources;component/Images/Image32/XML_import_template_normal.png";
            var importProjectTemplateInfo = projectTemplateScanningService.CreateConstantProjectTemplate(
                ApplicationResource.StartView_Text_ImportFromXml, 
                ProjectManagementCommands.ImportFromXmlCommand, 
                image, 
                false);

            importProjectTemplateInfo.AutomationId = AutomationId.StartPage.StartPageElements.ImportButton;

            ProjectTemplateInfos.Add(importProjectTemplateInfo);

            // Recorded after both fixed entries are added, so it counts everything in the list at
            // that moment and marks where scanned entries start.
            _constantButtonCount = ProjectTemplateInfos.Count;
        }

        private void StartScanningProjectTemplates()
        {
            // The scan runs on a thread-pool task, so ProjectTemplateFoundCallback can be called
            // off the UI thread. This method returns at once without waiting for the scan.
            System.Threading.Tasks.Task.Run(
                () =>
                    {
                        var projectTemplateScanningService = ServiceLocator.Current.GetInstance<IProjectTemplateScanningService>();
                        projectTemplateScanningService.ScanProjectTemplates(ProjectTemplateFoundCallback);
                    });
        }

        private void ProjectTemplateFoundCallback(IProjectTemplateInfo projectTemplateInfo)
        {
            if (projectTemplateInfo == null)
            {
                return;
            }

            var count = ProjectTemplateInfos.Count;

            // The index suffix is the list size read before this entry is added: with two fixed
            // entries, the first found template gets the prefix followed by "2".
            projectTemplateInfo.AutomationId =
                AutomationId.ProjectTemplate.ProjectTemplateElements.ProjectTemplatePrefix + count.ToString(CultureInfo.InvariantCulture);

            var uiThread = ServiceLocator.Current.GetInstance<IDesktopFrameManager>().CurrentDispatcher;

            // Invoke get ui-thread, if parallel thread invokes the method.
            if (!uiThread.CheckAccess())
            {
                // Changes to an ObservableCollection bound to WPF views must happen on the
                // dispatcher thread, so off-thread calls queue the add asynchronously instead of
                // touching the list directly.
                uiThread.BeginInvoke(new System.Action(() => ProjectTemplateInfos.Add(projectTemplateInfo)));
                return;
            }

            ProjectTemplateInfos.Add(projectTemplateInfo);
        }

        private void RemoveNonconstantButtons()
        {
            // Removing at the boundary index repeatedly shifts the next scanned entry into that
            // slot: with 5 entries and 2 fixed ones, index 2 is removed three times.
            while (ProjectTemplateInfos.Count > _constantButtonCount)
            {
                ProjectTemplateInfos.RemoveAt(_constantButtonCount);
            }
        }

        #endregion private members
    }
}
