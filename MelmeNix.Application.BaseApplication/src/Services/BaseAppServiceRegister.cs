using System;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Fdt;
using Fdt.FrameExtensions;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Resources;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// Registers the runtime services at startup: resolves the settings file path, merges saved and
    /// factory runtime configuration, starts the FDT container and refreshes its schemata.
    /// </summary>
    [Export(typeof (IBaseAppServiceRegister))]
    public class BaseAppServiceRegister : IBaseAppServiceRegister
    {
        #region Fields

        private readonly IFDTCONTAINERService _fdtContainerService;
        private readonly IUserAccountService _userAccountService;
        private readonly IExceptionService _exceptionService;
        private readonly MelmeNix.Application.Infrastructure.IMessageBoxService _messageBoxService;

        private readonly MelmeNix.Runtime.Callbacks.IEnvironment _environment;
        private string _runtimeFrameConfigFilePath;
        private IFdt1Validator _IFdt1Validator;

        #endregion

        #region Imports

        [Import("LogEventListener")]
        private ILogEventListener _logEventListener;

        private IProjectService _projectService;

        #endregion

        #region Constructor

        [ImportingConstructor]
        public BaseAppServiceRegister(IFDTCONTAINERService fdtContainerService,
            IUserAccountService userAccountService,
            IProjectService projectService,
            IEnvironment environment,
            IExceptionService exceptionService,
            IMessageBoxService messageBoxService)
        {
            _fdtContainerService = fdtContainerService;
            _userAccountService = userAccountService;
            _environment = environment;
            _exceptionService = exceptionService;
            _IFdt1Validator = null;
            _projectService = projectService;
            _messageBoxService = messageBoxService;

            // Must run before GetRuntimeConfiguration, which reads and writes
            // _runtimeFrameConfigFilePath; without it that path is null.
            this.GetRuntimeFrameConfigFilePath();
            // May also write the merged configuration back to disk if the saved copy is missing or
            // older than the installed one.
            string originalRuntimeConfig = this.GetRuntimeConfiguration(false);

            //
            // HART basic and FSK interopeability resolver
            //
            XmlDocument csConfigAsXmlDocument = new XmlDocument();
            csConfigAsXmlDocument.LoadXml(originalRuntimeConfig);
            // A null result is passed on unchanged, so the project service decides the default
            // when the setting is absent.
            bool? enabled = HartBasicAndFskInteroperabilityResolver.GetInteroperabilityEnabledSettingFromXmlDocument(csConfigAsXmlDocument);
            ((ProjectService)_projectService).SetHartBasicAndFskInteroperabilityEnabled(enabled);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets OEM specific FDT/XML validator
        /// </summary>
        public IFdt1Validator IFdt1Validator
        {
            get
            {
                // Created lazily on first access and then cached for the life of this instance.
                if (_IFdt1Validator == null)
                {
                    IFDTCONTAINERService fdtContainerService = _fdtContainerService;

                    // create an OEM specific IXMLValidator instance without 
                    // the defined standard FDT1.0 validation
                    _IFdt1Validator = fdtContainerService.CreateIFdt1Validator(false);
                }

                return _IFdt1Validator;
            }
        }

        /// <summary>
        /// Gets the path to be used for saving the startup project.
        /// </summary>
        protected virtual string StartupProjectName
        {
            get
            {
                // Each read yields a new GUID-named path under the temp folder, so two reads never
                // return the same name.
                string startupProject = @System.IO.Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("D"));
                return startupProject;
            }
        }

        #endregion

        #region Methods

        public virtual void RegisterServices(bool firstTimeRunning)
        {
            // Subscribed before the container starts so that failures of DTM user-interface
            // functions during startup already reach the user.
            _projectService.Events.DtmUiFunctionInitialized += EventsOnDtmUiFunctionInitialized;

            // The mutex is keyed on the settings file path, so other instances touching the same
            // file wait until registration finishes.
            SynchronizationHelper.SynchronizingOperationByMutex(() =>
                                                                RegisterFdtContainerService(firstTimeRunning),
                                                                _runtimeFrameConfigFilePath);          
        }

        /// <summary>
        /// Gets the XML configuration file that is managed by the FDT container.
        /// </summary>
        /// <param name="loadFactorySettings">If <see langword="true"/> the factory settings are loaded otherwise
        /// the last user settings are used.</param>
        /// <returns>Runtime configuration.</returns>
        /// <exception cref="System.NullReferenceException">If the XML configuration file cannot be fonnd nor the
        /// factory settings are read.</exception>
        public string GetRuntimeConfiguration(bool loadFactorySettings)
        {
            // Stays null when factory settings are requested, or the saved file is missing or
            // unreadable; the installed configuration then replaces it.
            XmlDocument runtimeOptionsData = null;

            if (!loadFactorySettings)
            {
                if (File.Exists(_runtimeFrameConfigFilePath))
                {
                    // try to load XML configuration
                    // NOTE: On the first start no configuration is available ! In this case 
                    // only the ini configuration should be loaded.
                    // So no exception is thrown to user
                    runtimeOptionsData = new XmlDocument();
                    try
                    {
                        runtimeOptionsData.Load(_runtimeFrameConfigFilePath);
                    }
                    catch
                    {
                        runtimeOptionsData = null;
                    }
                }
            }

            XmlDocument runtimeOptionsDataInstalled = null;
            string installationPath = PathHelper.Instance.GetApplicationInstallPath();
            // Example: install path C:\App gives C:\App\Config\RuntimeFrame.dll.config.
            string originalRuntimeConfigInInstallPath = string.Format(CultureInfo.InvariantCulture, "{0}\\Config\\RuntimeFrame.dll.config", installationPath);
            if (File.Exists(originalRuntimeConfigInInstallPath))
            {
                runtimeOptionsDataInstalled = new XmlDocument();
                try
                {
                    runtimeOptionsDataInstalled.Load(originalRuntimeConfigInInstallPath);
                }
                catch
                {
                    runtimeOptionsDataInstalled = null;
                }
            }

            if (runtimeOptionsDataInstalled == null)
            {
                runtimeOptionsDataInstalled = new XmlDocument();
                // Last fallback when the installed file is missing or malformed: the copy embedded
                // in the resource bundle.
                runtimeOptionsDataInstalled.LoadXml(TokenBundle.ResourceManager.GetXML(ResourceBundle.Namespace, "Config.RuntimeFrame.dll.config"));
            }

            bool forceSaveConfig = false;
            if (runtimeOptionsData == null)
            {
                runtimeOptionsData = runtimeOptionsDataInstalled;
            }
            else
            {
                Version versionInstalledXml;
                // A missing or unparsable version on the installed file counts as 2.0.
                if (!Version.TryParse(runtimeOptionsDataInstalled.DocumentElement?.Attributes["version"]?.Value ?? "2.0", out versionInstalledXml))
                    versionInstalledXml = new Version(2, 0);

                string versionSavedString = runtimeOptionsData.DocumentElement?.Attributes["version"]?.Value;

                if (!string.IsNullOrEmpty(versionSavedString))
                {
                    Version versionSavedXml;
                    if (!Version.TryParse(versionSavedString, out versionSavedXml))
                        versionSavedXml = new Version(0, 9);

                    // Example: saved 2.0 with installed 2.1 discards the user settings in favour
                    // of the installed ones and forces a save.
                    if (versionSavedXml < versionInstalledXml)
                    {
                        runtimeOptionsData = runtimeOptionsDataInstalled;
                        forceSaveConfig = true;
                    }
                }
                else
                {
                    // A saved file with no version attribute is always replaced by the installed
                    // configuration.
                    runtimeOptionsData = runtimeOptionsDataInstalled;
                    forceSaveConfig = true;
                }
            }

            if (loadFactorySettings)
            {
                // keep trace consistent in loadfactory mode
                // store in runtime object
                int? originalFdt2TraceLevel = GetOriginalFdt2TraceLevel();
                if (originalFdt2TraceLevel.HasValue)
                {
                    FDT2TraceLevelResolver.SetTraceLevelSettingToXmlDocument(runtimeOptionsData, originalFdt2TraceLevel.Value);
                }
                int? originalFdt3TraceLevel = GetOriginalFdt3TraceLevel();
                if (originalFdt3TraceLevel.HasValue)
                {
                    FDT3TraceLevelResolver.SetTraceLevelSettingToXmlDocument(runtimeOptionsData, originalFdt3TraceLevel.Value);
                }
            }

            string result = runtimeOptionsData.OuterXml;

            // If it is the first start, the settings might be saved in a previous version of the
            // RuntimeFrame schema. In this case it has to be persisted before the FDT container
            // service will be created.
            if (loadFactorySettings || !File.Exists(_runtimeFrameConfigFilePath) || forceSaveConfig)
            {
                // Save current settings as configuration for the next startup
                this.SaveXmlConfiguration(result);
            }

            return result;
        }

        /// <summary>
        /// Saves the given XML configuration in an XML file which is read on the next application
        /// start.
        /// </summary>
        /// <param name="xmlConfiguration">The configuration which is to be saved.</param>
        public void SaveXmlConfiguration(string xmlConfiguration)
        {
            // Catch all non-critical exceptions
            try
            {
                // Malformed XML throws here and the catch below swallows it, so nothing is
                // written.
                var doc = new XmlDocument();
                doc.LoadXml(xmlConfiguration);

                SaveXmlConfiguration(doc);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Saves the given XML configuration in an XML file which is read on the next application
        /// start.
        /// </summary>
        /// <param name="xmlConfiguration">The configuration which is to be saved.</param>
        public void SaveXmlConfiguration(XmlDocument xmlConfiguration)
        {
            // Catch all non-critical exceptions
            try
            {
                // Shares the mutex key with RegisterServices; a save issued from inside that
                // registration relies on the helper allowing re-entry from the same thread.
                SynchronizationHelper.SynchronizingOperationByMutex(() =>
                    {
                        SaveXmlToFile(xmlConfiguration, _runtimeFrameConfigFilePath);
                    }, _runtimeFrameConfigFilePath);
            }
            catch
            {
            }
        }

        protected virtual void RegisterFdtContainerService(bool firstTimeRunning)
        {
            // read OEM specific configuration
            string xmlConfiguration = GetRuntimeConfiguration(firstTimeRunning);

            bool useDotNetActivator = true;
            try
            {
                string activeXSupportSetting = ConfigurationManager.AppSettings.Get("ActiveXSupport");
                if (!string.IsNullOrEmpty(activeXSupportSetting))
                {
                    // Case-insensitive; any value other than "dotnet" selects the other activator,
                    // while a missing or empty setting keeps the .NET one.
                    useDotNetActivator = activeXSupportSetting.ToLower().Equals("dotnet");
                }
            }
            catch (InvalidOperationException)
            {
                useDotNetActivator = true;
            }

            // Resolved through the service locator rather than the injected field, so it is
            // whatever instance the container holds now.
            var fdtContainerService = ServiceLocator.Current.GetInstance<IFDTCONTAINERService>();

            // create an OEM specific FDTContainer instance
            // with the given settings
            fdtContainerService.Initialize(xmlConfiguration, useDotNetActivator);

            try
            {
                // start FDTCONTAINER
                fdtContainerService.RuntimeFrame.Start(_environment, _userAccountService.CurrentUser, _logEventListener);
            }
            catch (EnvironmentBrokenException exception)
            {
                _exceptionService.HandleException(exception);
                // Exit on environmental issues
                Environment.Exit(-1);
            }

            // Needs the started runtime frame, so it must follow Start.
            EnsureThatFdtSchemataAreUpToDate(fdtContainerService);
        }

        private static void EnsureThatFdtSchemataAreUpToDate(IFDTCONTAINERService fdtContainerService)
        {
            var runtimeFrame = fdtContainerService.RuntimeFrame;
            var frameVersion = System.Windows.Forms.Application.ProductVersion;

            var schemataDir = fdtContainerService.FDTSchemaPath;
            var dirInfo = new DirectoryInfo(schemataDir.LocalPath);

            // The stamp file sits next to the schema directory, in its parent folder.
            string versionStampInfoPath = Path.Combine(dirInfo.Parent.FullName, "FrameVersion.dat");

            // check if FrameVersion.dat exists, and read its contents. 
            // Update FDT schemata if the .dat does not exist, or if the frame version read 
            // from it is not the latest version.
            bool upToDate = false;

            if (File.Exists(versionStampInfoPath))
            {
                string readVersion = File.ReadAllText(versionStampInfoPath);
                // Text that is not a version string leaves upToDate false, so the schemata are
                // updated and the stamp is rewritten.
                Version currentVersion;

                if (Version.TryParse(readVersion.Trim(), out currentVersion) && currentVersion >= new Version(frameVersion))
                {
                    upToDate = true;
                }
            }

            if (!upToDate)
            {
                ((IRuntimeFrameFdt1)runtimeFrame).UpdateFdtSchemaPath(fdtContainerService.OriginalFdtXmlSchemataPath);
                // Written only after the update succeeds, so a failed update is tried again on the
                // next start.
                File.WriteAllText(versionStampInfoPath, frameVersion);
            }
        }

        /// <summary>
        /// Saves the given XML configuration to file
        /// </summary>
        /// <param name="doc">The xml document.</param>
        /// <param name="file">The file.</param>
        private static void SaveXmlToFile(XmlDocument doc, string file)
        {
            // Overwrites the whole file rather than appending.
            using (StreamWriter writer = new StreamWriter(file, false))
            {
                XmlWriterSettings settings = new XmlWriterSettings
                                                 {
                                                     Indent = true,
                                                     OmitXmlDeclaration = false,
                                                     NewLineOnAttributes = false
                                                 };
                using (XmlWriter xmlTextWriter = XmlWriter.Create(writer, settings))
                {
                    doc.Save(xmlTextWriter);
                }
            }
        }

        /// <summary>
        /// Gets the Fdt2 trace level.
        /// </summary>
        /// <returns></returns>
        private int? GetOriginalFdt2TraceLevel()
        {
            int? traceLevel = null;

            // Try to read the original configuration file, if it exists. We cannot use the
            // FDTContainerService for determining the TraceLevel, because  it is not
            // initialized yet.
            if (File.Exists(_runtimeFrameConfigFilePath))
            {
                try
                {
                    // The configuration is stored inside an XML file
                    var configDoc = new XmlDocument();
                    configDoc.Load(_runtimeFrameConfigFilePath);
                    // Reads the file as it is on disk now, before GetRuntimeConfiguration may
                    // overwrite it with factory settings.
                    traceLevel = FDT2TraceLevelResolver.GetTraceLevelSettingFromXmlDocument(configDoc);
                }
                catch
                {
                    // There are no rights for opening or reading the
                    // RuntimeFrame configuration or it doesn't
                    // exist. Use default values.
                }
            }

            return traceLevel;
        }

        /// <summary>
        /// Gets the Fdt3 trace level.
        /// </summary>
        /// <returns></returns>
        private int? GetOriginalFdt3TraceLevel()
        {
            int? traceLevel = null;

            // Try to read the original configuration file, if it exists. We cannot use the
            // FDTContainerService for determining the TraceLevel, because  it is not
            // initialized yet.
            if (File.Exists(_runtimeFrameConfigFilePath))
            {
                try
                {
                    // The configuration is stored inside an XML file
                    var configDoc = new XmlDocument();
                    configDoc.Load(_runtimeFrameConfigFilePath);
                    traceLevel = FDT3TraceLevelResolver.GetTraceLevelSettingFromXmlDocument(configDoc);
                }
                catch
                {
                    // There are no rights for opening or reading the
                    // RuntimeFrame configuration or it doesn't
                    // exist. Use default values.
                }
            }

            return traceLevel;
        }

        private void EventsOnDtmUiFunctionInitialized(object sender, DtmUiFunctionInitializedEventArgs args)
        {
            if (!args.IsSucceeded)
            {
                ShowErrorMessage(args.FailedReason);
            }
        }

        private void ShowErrorMessage(Exception exception)
        {
            string text = TokenBundle.ResourceManager.GetString("DtmUiFunctionInitialized_Text_Error");

            // A null exception yields the localized text alone, followed by two blank lines.
            _messageBoxService.Show(text+Environment.NewLine+Environment.NewLine +(exception==null?string.Empty:exception.Message),
                                    MelmeNix.Application.MessageBoxButtons.OK,
                                    MelmeNix.Application.MessageBoxIcon.Error);
        }

        private void GetRuntimeFrameConfigFilePath()
        {
            // Get path to settings file
            string path = PathHelper.Instance.GetAppDataPath("RuntimeOptions");
            // Example: an app data folder ...\RuntimeOptions gives
            // ...\RuntimeOptions\RuntimeFrame.dll.config.
            _runtimeFrameConfigFilePath = Path.Combine(path, "RuntimeFrame.dll.config");
        }

        #endregion
    }
}
