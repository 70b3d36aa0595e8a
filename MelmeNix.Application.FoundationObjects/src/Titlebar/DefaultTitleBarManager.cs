/*
 * Builds the main window title from the project service's state and keeps it current.
 * RegistTitleBarEvents subscribes to project state changes and then refreshes once, so the title
 * is right even before the first event arrives. GetPredefinedTitlebar assembles the text from
 * resource strings and the OEM application name.
 */
using System.ComponentModel.Composition;
using System.IO;
using System.Text;
using MelmeNix.Application.FoundationObjects.Resources;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.FoundationObjects.Titlebar
{
    /// <summary>
    /// The main window's title: the open project's name, marked when it is modified or read-only,
    /// then the application's name; a prefix alone when no project is open. It follows the
    /// project's state once its events are registered.
    /// </summary>
    [Export(typeof(IDefaultTitleBarManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class DefaultTitleBarManager : TitleBarManager, IDefaultTitleBarManager
    {
        private readonly IProjectService _projectService;

        [ImportingConstructor]
        public DefaultTitleBarManager(IDesktopFrameManager desktopFrameManager, IOEMSettings oemSettings, IProjectService projectService)
            : base(desktopFrameManager, oemSettings)
        {
            _projectService = projectService;
        }

        /// <summary>
        /// Each call adds another handler and none is ever removed, so calling this twice refreshes
        /// the title twice per change.
        /// </summary>
        public void RegistTitleBarEvents()
        {
            _projectService.Events.ProjectStateChanged += sender => UpdateTitleBar();
            UpdateTitleBar();
        }

        protected override string GetPredefinedTitlebar()
        {
            var resourceManager = TokenBundle.ApplicationResourceManager;
            if (!_projectService.IsProjectAvailable)
            {
                // With no project there is no separator: the prefix resource is joined directly to
                // the application name.
                return resourceManager.GetString(TokenBundle.NoProjectTiltlePrefix) + OemSettings.ApplicationName;
            }

            // Pieces are appended in a fixed order: project name, modified mark, read-only mark,
            // separator, application name. For example, a saved, dirty, writable project
            // Line1.proj gives Line1, the modified mark, the separator, then the name. A new
            // project uses the unnamed-project text in place of the file name.
            var title = new StringBuilder();
            title.Append(_projectService.IsNew
                ? resourceManager.GetString(TokenBundle.UnnamedProjectTitle)
                : Path.GetFileNameWithoutExtension(_projectService.CurrentProject));
            if (_projectService.IsDirty)
            {
                title.Append(resourceManager.GetString(TokenBundle.ModifiedProjectTitleExt));
            }

            if (_projectService.IsReadonly)
            {
                title.Append(resourceManager.GetString(TokenBundle.ReadOnlyTitle));
            }

            title.Append(resourceManager.GetString(TokenBundle.ApplicationNameSeparator));
            title.Append(OemSettings.ApplicationName);
            return title.ToString();
        }
    }
}
