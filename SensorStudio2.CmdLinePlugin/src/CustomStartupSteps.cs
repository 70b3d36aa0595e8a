/*
 * Handles this plugin's command-line startup. ParseCustomCommandLineArgs scans the arguments for
 * "/F" and "/TCI" pairs, stores their values in fields and returns the pairs it used.
 * CustomStepAfterStartup then reads those fields. With both values it runs the TCI action on the
 * project; otherwise it may show the startup wizard. Parsing must therefore run before
 * CustomStepAfterStartup on the same instance, because that is the only place the fields get
 * filled.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.Services;
using SensorStudio2.CmdLinePlugin.Wizard;
using SensorStudio2.Interfaces.OemOptions;
using SensorStudio2.Interfaces.ViewMode;
using CommonServiceLocator;
using SensorStudio2.CmdLinePlugin.Helpers;

namespace SensorStudio2.CmdLinePlugin
{
    [Export(typeof(ICustomStartupSteps))]
    public class CustomStartupSteps : MelmeNix.Application.OEMInterfaces.ICustomStartupSteps
    {
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly IOemOptionsService _oemOptionsService;

        private const string TciArgument = "-tci";
        /// <summary>
        /// Both stay null until GetCustomArguments finds a matching flag that has a value after it.
        /// A repeated flag overwrites the earlier value.
        /// </summary>
        private string _projectFile;
        private string _tciFile;
        private bool _tciArgumentFound;

        [ImportingConstructor]
        public CustomStartupSteps(IOemOptionsService oemOptionsService, IDesktopFrameManager desktopFrameManager, ILayoutController layoutController)
        {
            _desktopFrameManager = desktopFrameManager;
            _oemOptionsService = oemOptionsService;

            _tciArgumentFound = false;
        }

        #region Implementation of ICustomStartupSteps       

        public IEnumerable<string> ParseCustomCommandLineArgs(IList<string> args)
        {
            return GetCustomArguments(args);
        }

        public void CustomStepAfterStartup(CommandLineArgs commandLineArgs)
        {
            // A project file already set in commandLineArgs takes priority, so neither the TCI run
            // nor the wizard happens.
            if (!string.IsNullOrEmpty(commandLineArgs.ProjectFileToBeOpened))
            {
                // project file was found by CommandLineArgsBuilder so tci or wizard-runs are not possible
                return;
            }

            // Both values must come from this instance's earlier parse; a lone "/F" or a lone
            // "/TCI" falls through to the wizard check.
            if (_projectFile != null && _tciFile != null)
            {
                var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
                var projectOperationService = ServiceLocator.Current.GetInstance<IProjectOperationService>();

                var tciAction = new InvokeTciAction(projectService, projectOperationService, _projectFile, _tciFile);
                tciAction.Execute();
            }
            else
            {
                // The wizard needs the OEM start-wizard option to be on and the arguments not to
                // come from an older process.
                var shouldStartWizard = _oemOptionsService.Load().IsStartWizardAfterStartUp &&
                             !commandLineArgs.IsFromOldProcess;

                if (shouldStartWizard)
                {
                    // The main window stays hidden while the modal wizard runs. It is shown again
                    // only after Expert mode is set.
                    _desktopFrameManager.MainWindow.Window?.Hide();

                    var action = new InvokeStartupWizardAction();
                    action.Execute(new WizardData(StartWizardModes.New));

                    ServiceLocator.Current.GetInstance<IViewModeController>().Initialize(ViewModes.Expert);
                    _desktopFrameManager.MainWindow.Window?.Show();
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the custom arguments.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        /// <returns></returns>
        private IEnumerable<string> GetCustomArguments(IList<string> arguments)
        {
            var myArguments = new List<string>();

            var i = 0;
            // Example: ["/f", "a.prj", "/TCI", "x.tci", "-v"] returns the first four items, sets
            // _projectFile to "a.prj" and _tciFile to "x.tci", and skips "-v". Matching ignores
            // case under the current culture. A trailing "/F" with no value is skipped like any
            // other argument.
            while (i < arguments.Count)
            {
                if(arguments[i].Equals("/F", System.StringComparison.CurrentCultureIgnoreCase) &&
                   i + 1 < arguments.Count)
                {
                    _projectFile = arguments[i + 1];

                    myArguments.Add(arguments[i]);
                    myArguments.Add(arguments[i + 1]);

                    // Steps past both the flag and its value, so the value is never tested as a
                    // flag itself.
                    i++;
                    i++;
                }
                else if (arguments[i].Equals("/TCI", System.StringComparison.CurrentCultureIgnoreCase) &&
                   i + 1 < arguments.Count)
                {
                    _tciArgumentFound = true;
                    _tciFile = arguments[i + 1];

                    myArguments.Add(arguments[i]);
                    myArguments.Add(arguments[i + 1]);

                    i++;
                    i++;
                }
                else
                {
                    i++;
                }
            }

            // A non-empty pair requests IgnoreParsingProjectFile. "/TCI" without a non-empty
            // project file requests SetEditingProjectTemplate instead. The null-conditional skips
            // the call when the locator returns null.
            if (! string.IsNullOrEmpty(_projectFile) && ! string.IsNullOrEmpty(_tciFile))
            {
                ServiceLocator.Current.GetInstance<ICommandLineParsingCustomizable>()?.IgnoreParsingProjectFile();
            }
            else if (_tciArgumentFound)
            {
                ServiceLocator.Current.GetInstance<ICommandLineParsingCustomizable>()?.SetEditingProjectTemplate();
            }

            return myArguments;
        }
    }
}
