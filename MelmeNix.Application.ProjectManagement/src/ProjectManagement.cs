/*
 * Supplies the project-management services as MEF exports. A Prism module hooks desktop startup
 * and close events. An accessor keeps key/value strings in the open frame project's custom
 * attributes. A persistence service opens, saves, classifies and converts project database files
 * through a shared DBAdapter3. A template service reads template settings and template metadata.
 * Collaborators come lazily from ServiceLocator.Current, so the container must already be set up.
 * Attribute access also needs IProjectService.FrameProject to be set. EvaluateProjectFileVersion
 * classifies a file, ConvertProject rewrites older formats through DBAdapter3, and OpenProjectFile
 * and SaveProject record the file name that SaveLocation reports.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using Microsoft.Practices.Prism.Modularity;
using CommonServiceLocator;
using SydaRio.FdtContainer.DbAdapter;
using SydaRio.FdtContainer.DbAdapter.Exceptions;
using SydaRio.FdtContainer.Fdt12xDbAdapter;
using SydaRio.FdtContainer.Fdt2DbAdapter;
using SydaRio.FdtContainer.Fdt2DbAdapter.Exceptions;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.ProjectManagement.Actions;
using MelmeNix.Application.ProjectManagement.Services;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.ProjectManagement
{
    /// <summary>
    /// ModuleExport lets Prism's MEF module catalog find this module. The service arrives by
    /// constructor injection, and Initialize wires it up.
    /// </summary>
    [ModuleExport(typeof(ProjectManagementModule))]
    public class ProjectManagementModule : IModule
    {
        private ProjectManagementService _projectManagementService;

        [ImportingConstructor]
        public ProjectManagementModule(ProjectManagementService projectManagementService)
        {
            _projectManagementService = projectManagementService;
        }

        public void Initialize()
        {
            // RegisterService only subscribes event handlers, so each extra call to Initialize
            // would attach them again and they would run once per subscription.
            _projectManagementService.RegisterService();
        }
    }
}

namespace MelmeNix.Application.ProjectManagement.Services
{
    /// <summary>
    /// Shared creation policy gives one instance per container. Each call still looks up the
    /// attribute accessor anew.
    /// </summary>
    [Export(typeof(IOpenedDtmUiInfoPersistentService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OpenedDtmUiInfoPersistentService : IOpenedDtmUiInfoPersistentService
    {
        /// <summary>
        /// Fixed attribute key used by both the save and the read method, so the two always address
        /// the same project attribute.
        /// </summary>
        private const string DtmUIsInformation = "63C334C3-6C2C-43DE-8D76-E6AF5CE65FF6";

        /// <summary>
        /// When the serialized list is null or empty, the attribute is removed instead of being
        /// stored empty. A later ReadOpenedDtmUiInfoFromProjectAttribute then finds no key and
        /// returns null.
        /// </summary>
        public void SaveOpenedDtmUiInfoToProjectAttributes(IEnumerable<DtmUiInfo> uiInfos)
        {
            var projectAttr = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
            var infos = DtmUiInfo.ToXml(uiInfos);
            if (!string.IsNullOrEmpty(infos))
            {
                projectAttr.SaveAsAttribute(DtmUIsInformation, infos);
            }
            else
            {
                projectAttr.RemoveAttribute(DtmUIsInformation);
            }
        }

        /// <summary>
        /// Returns null, not an empty sequence, when the project has no such attribute, so callers
        /// must check for null before enumerating.
        /// </summary>
        public IEnumerable<DtmUiInfo> ReadOpenedDtmUiInfoFromProjectAttribute()
        {
            var projectAttr = ServiceLocator.Current.GetInstance<IProjectAttributesAccessor>();
            string infos;
            if (projectAttr.TryReadAttribute(DtmUIsInformation, out infos))
            {
                return DtmUiInfo.FromXml(infos);
            }
            return null;
        }
    }

    [Export(typeof(IProjectAttributesAccessor))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProjectAttributesAccessor : IProjectAttributesAccessor
    {
        /// <summary>
        /// Upsert: an existing key is overwritten and a missing key is added. A null key throws,
        /// while a null value is passed through to the attribute store unchanged.
        /// </summary>
        public void SaveAsAttribute(string attributeKey, string attributeValue)
        {
            if (attributeKey == null)
            {
                throw new ArgumentNullException("attributeKey");
            }

            ICustomAttributes allAttributes = GetCustomAttributes();
            if (allAttributes.Exists(attributeKey))
            {
                allAttributes[attributeKey] = attributeValue;
            }
            else
            {
                allAttributes.Add(attributeKey, attributeValue, true);
            }
        }

        /// <summary>
        /// A null key or a key that does not exist is ignored without error, so removing twice is
        /// harmless.
        /// </summary>
        public void RemoveAttribute(string attributeKey)
        {
            if (attributeKey == null)
            {
                return; // do nothing
            }

            ICustomAttributes allAttributes = GetCustomAttributes();
            if (allAttributes.Exists(attributeKey))
            {
                allAttributes.Remove(attributeKey);
            }
        }

        /// <summary>
        /// Strict form of TryReadAttribute: a null key throws ArgumentNullException and a missing
        /// key throws instead of returning empty.
        /// </summary>
        public string ReadAttribute(string attributeKey)
        {
            if (attributeKey == null)
            {
                throw new ArgumentNullException("attributeKey");
            }

            string value;
            var found = TryReadAttribute(attributeKey, out value);
            if (found)
            {
                return value; 
            }
            // Fully qualified because both System.Collections.Generic and the DbAdapter exceptions
            // namespace are imported and both define KeyNotFoundException. Callers must catch the
            // DbAdapter type.
            throw new SydaRio.FdtContainer.DbAdapter.Exceptions.KeyNotFoundException(string.Format("Can't find specific attribute key {0}.", attributeKey));
        }

        /// <summary>
        /// A null key or a missing key both give false with attributeValue set to string.Empty, so
        /// the out value is never null on the false path.
        /// </summary>
        public bool TryReadAttribute(string attributeKey, out string attributeValue)
        {
            if (attributeKey == null)
            {
                attributeValue = string.Empty;
                return false;
            }

            ICustomAttributes allAttributes = GetCustomAttributes();
            if (allAttributes.Exists(attributeKey))
            {
                attributeValue = allAttributes[attributeKey];
                return true;
            }

            attributeValue = string.Empty;
            return false;
        }

        /// <summary>
        /// Looked up on every call, so it always reflects the frame project current at that moment.
        /// FrameProject is dereferenced without a check, so an open project is a precondition for
        /// every accessor method.
        /// </summary>
        private static ICustomAttributes GetCustomAttributes()
        {
            var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
            var allAttributes = projectService.FrameProject.CustomAttributes;
            return allAttributes;
        }
    }

    [Export]
    public class ProjectManagementService
    {
        private readonly IFDTCONTAINERService _fdtcontainerService;
        private readonly IDesktopFrameManager _desktopFrameManager;
        private readonly ILocalizeService _localizeService;
        private readonly IDefaultTitleBarManager _defaultTitleBarManager;
        private readonly IProjectService _projectService;

        /// <summary>
        /// Constructor injection fills all collaborators. Nothing is subscribed until
        /// RegisterService is called.
        /// </summary>
        [ImportingConstructor]
        public ProjectManagementService(IFDTCONTAINERService fdtcontainerService, 
            IDesktopFrameManager desktopFrameManager, 
            IUserSettings projectManagementSettings, 
            ILocalizeService localizeService, 
            IDefaultTitleBarManager defaultTitleBarManager, 
            IProjectService projectService)
        {
            _fdtcontainerService = fdtcontainerService;
            _desktopFrameManager = desktopFrameManager;
            _localizeService = localizeService;
            _defaultTitleBarManager = defaultTitleBarManager;
            _projectService = projectService;
        }

        /// <summary>
        /// Both handlers stay attached for the lifetime of the desktop frame manager, because
        /// nothing here unsubscribes them.
        /// </summary>
        public void RegisterService()
        {
            _desktopFrameManager.DesktopStarting += HandleEventDesktopStarting;
            _desktopFrameManager.DesktopQueryClose += OnDesktopQueryClose;
        }

        /// <summary>
        /// With no project open the close proceeds untouched. Otherwise the close action runs
        /// synchronously before the desktop decides. The desktop stays open only if the action
        /// implements IExitCode and reports Failure.Aborted. Any other outcome, or an action
        /// without IExitCode, leaves args.Close as it was.
        /// </summary>
        private void OnDesktopQueryClose(object sender, DesktopQueryCloseEventArgs args)
        {
            if (_projectService.FrameProject == null)
            {
                return;
            }

            // The action is looked up by its key string in the ActionFactory singleton. A fresh
            // action object is created on every close query.
            var closeAction = ActionFactory.GetInstance().CreateAction("actionCloseOpen");
            // This service is passed as the sender and null as the command argument.
            closeAction.CommandHandler(this, null);
            var closeHandled = closeAction as IExitCode;
            if (closeHandled != null && closeHandled.ExitCode.Failure == Failure.Aborted)
            {
                args.Close = CloseDesktop.No;
            }
        }

        /// <summary>
        /// Title bar events are registered only once the desktop starts, not at module
        /// initialization.
        /// </summary>
        private void HandleEventDesktopStarting(object sender, EventArgs e)
        {
            _defaultTitleBarManager.RegistTitleBarEvents();
        }
    }
}
namespace MelmeNix.Application.ProjectManagement.Services
{
    /// <summary>
    /// One shared part serves both export contracts, so IProjectPersistence and IDBAdapter2
    /// consumers use the same instance and the same _dbAdapter.
    /// </summary>
    [Export(typeof(IProjectPersistence))]
    [Export(typeof(IDBAdapter2))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    // ReSharper disable once UnusedMember.Global
    internal class ProjectPersistenceService : IProjectPersistence, IDBAdapter2
    {
        /// <summary>
        /// The catalogue file sits inside CataloguePath. The update-marker file is resolved one
        /// folder above CataloguePath.
        /// </summary>
        private const string DtmCatalogFile = @"DTMCatalog.xml";
        private const string DtmCatalogUpdateRequiredAttribute = @"required";
        /// <summary>
        /// XPath with a leading double slash, so a CatalogUpdate element is matched at any depth in
        /// the marker file.
        /// </summary>
        private const string DtmCatalogUpdateRequiredElement = @"//CatalogUpdate";
        private const string DtmCatalogUpdateRequiredFile = @"DtmCatalogUpdateRequired.xml";

        /// <summary>
        /// Single project record name that both converters write. ProjectTemplateService looks up
        /// template records under the same string.
        /// </summary>
        private const string NewProjectName = "TheOnlyOneProject";

        /// <summary>
        /// Created once per service instance and reused for every open, save and close of the
        /// current project.
        /// </summary>
        private readonly DBAdapter3 _dbAdapter;
        /// <summary>
        /// Empty string means no file is known yet, and SaveLocation then returns null.
        /// </summary>
        private string _projectFileName;

        /// <summary>
        /// Catalogue and bulk data paths are captured here. A later change in PathHelper does not
        /// reach this adapter.
        /// </summary>
        public ProjectPersistenceService()
        {
            string dtmCatalogFilePath = Path.Combine(CataloguePath, DtmCatalogFile);
            _dbAdapter = new DBAdapter3(dtmCatalogFilePath) { BulkDataPath = BulkDataPath };
            _projectFileName = string.Empty;
        }

        /// <summary>
        /// Recomputed on each access from PathHelper and the OEM folder setting.
        /// </summary>
        public static string BulkDataPath
        {
            get
            {
                return PathHelper.Instance.GetAppDataPath(
                    OEMResourcesManager.Setting.ApplicationFolderUnderUserPublic, 
                    "DTMBulkdata");
            }
        }

        public static string CataloguePath
        {
            get
            {
                return PathHelper.Instance.GetAppDataPath("DTMCatalog");
            }
        }

        #region Properties

        #region Import

        /// <summary>
        /// Property import is filled by MEF after construction, so it cannot be used in the
        /// constructor. Only the two conversion methods use it.
        /// </summary>
        [Import]
        internal IFDTCONTAINERService FdtContainerService { get; private set; }
        #endregion Import

        #endregion Properties

        #region IProjectPersistenceService Members

        /// <summary>
        /// Returns the wrapper itself rather than the inner adapter, so GetProjectRecord callers
        /// get the read-only override applied.
        /// </summary>
        public IDBAdapter2 DbAdapter
        {
            get { return this; }
        }

        /// <summary>
        /// True only when the marker file exists, holds a CatalogUpdate element and that element's
        /// required attribute is exactly "1". For example, required="1" gives true, while
        /// required="true", a missing attribute, or any load or parse exception gives false.
        /// </summary>
        public bool DeviceCatalogUpdateRequired
        {
            get
            {
                try
                {
                    // With CataloguePath ending in DTMCatalog, the combined path is
                    // DTMCatalog\..\DtmCatalogUpdateRequired.xml, so the file is looked for in the
                    // parent folder.
                    string filePath = Path.Combine(CataloguePath + @"\..", DtmCatalogUpdateRequiredFile);
                    if (File.Exists(filePath))
                    {
                        // read the xml file
                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(filePath);

                        // No prefixes are registered, so the unprefixed XPath matches only
                        // CatalogUpdate elements that are in no namespace.
                        XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(xmlDoc.NameTable);
                        XmlNode catalogUpdateNode = xmlDoc.SelectSingleNode(DtmCatalogUpdateRequiredElement, nameSpaceManager);
                        if (catalogUpdateNode == null)
                        {
                            return false;
                        }

                        XmlAttributeCollection attributeCollection = catalogUpdateNode.Attributes;
                        if (attributeCollection == null)
                        {
                            return false;
                        }

                        XmlAttribute attribute = attributeCollection[DtmCatalogUpdateRequiredAttribute];
                        if (attribute == null)
                        {
                            return false;
                        }

                        return attribute.Value == "1";
                    }

                    return false;

                }

                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Any exception from building the path or probing the file is reported as false.
        /// </summary>
        public bool ExistsDeviceCatalogue
        {
            get
            {
                try
                {
                    return File.Exists(Path.Combine(CataloguePath, DtmCatalogFile));
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Read from the global helper on every access, so a change to the read-only state affects
        /// later GetProjectRecord calls.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return ReadOnlyHelper.GetInstance().Readonly;
            }
        }

        /// <summary>
        /// Built from the remembered file name. System.Uri throws on a relative path, so the name
        /// is expected to be absolute.
        /// </summary>
        public Uri SaveLocation
        {
            get
            {
                if (_projectFileName != string.Empty)
                {
                    return new Uri(_projectFileName);
                }

                return null;
            }
        }
        #region DbAdapter methods
        /// <summary>
        /// The inner adapter is cast to IDBAdapter2 to reach these interface members, and each call
        /// is forwarded unchanged.
        /// </summary>
        public void DeleteProjectRecord(string projectName)
        {
             ((IDBAdapter2)_dbAdapter).DeleteProjectRecord(projectName);
        }

        public IDTMCatalogRecord2 GetDtmCatalogRecord()
        {
            return ((IDBAdapter2)_dbAdapter).GetDtmCatalogRecord();
        }

        IProjectRecord2 IDBAdapter2.CreateNewProjectRecord(string projectName, UserInformation userInformation)
        {
            IProjectRecord2 projectRecord = ((IDBAdapter2)_dbAdapter).CreateNewProjectRecord(projectName, userInformation);
            return projectRecord;
        }

        /// <summary>
        /// When ReadOnly is set, the requested access mode is replaced by dataAccessModeReadOnly.
        /// Otherwise it is passed through. competitiveUser comes straight from the inner adapter.
        /// </summary>
        IProjectRecord2 IDBAdapter2.GetProjectRecord(string projectName, UserInformation userInformation,
            DataAccessModeEnum dataAccessMode, out UserInformation[] competitiveUser)
        {
            DataAccessModeEnum accessMode = ReadOnly ? DataAccessModeEnum.dataAccessModeReadOnly : dataAccessMode;
            IProjectRecord2 projectRecord = ((IDBAdapter2)_dbAdapter).GetProjectRecord(projectName, userInformation, accessMode, out competitiveUser);
            return projectRecord;
        }
        #endregion DbAdapter methods

        #region ProjectPersistenceService methods
        public void Close()
        {
            _dbAdapter.Close();
        }

        /// <summary>
        /// Version2 files go through the SimpleDBAdapter path, while Version3 and Version4 go
        /// through the DBAdapter2 path. Every other value, including Version4ReadWrite,
        /// Version4ReadOnly and Invalid, throws InvalidOperationException.
        /// </summary>
        public bool ConvertProject(ProjectFileVersion projectFileVersion, string projectFileName,
                                    string convertedProjectFileName)
        {
            if (projectFileVersion == ProjectFileVersion.Version2)
            {
                return ConvertV2Project(projectFileName, convertedProjectFileName);
            }

            if (projectFileVersion == ProjectFileVersion.Version3 || projectFileVersion == ProjectFileVersion.Version4)
            {
                return ConvertV3Project(projectFileName, convertedProjectFileName);
            }

            throw new InvalidOperationException(
                string.Format("Cannot convert from the specified project file version: [{0}].", projectFileVersion));
        }

        /// <summary>
        /// The checks run in a fixed order: file presence and size, then the DBAdapter3 read-write
        /// and read-only states, then the text header, and last the DBAdapter2 probe. Only that
        /// last probe can set the SQL CE flag, so the flag is false whenever an earlier check
        /// decides.
        /// </summary>
        public ProjectFileVersion EvaluateProjectFileVersion(string projectFileName, out bool isSqlCeNotInstalledExceptionThrown)
        {
            isSqlCeNotInstalledExceptionThrown = false;

            // if project database file doesn't exists or is not valid
            if (!IsValidProjectFile(projectFileName))
            {
                return ProjectFileVersion.Invalid;
            }

            if (ProjectFileIsV4(projectFileName))
            {
                return ProjectFileVersion.Version4ReadWrite;
            }

            if (ProjectFileIsV4ReadOnly(projectFileName))
            {
                return ProjectFileVersion.Version4ReadOnly;
            }

            if (ProjectFileIsV2(projectFileName))
            {
                return ProjectFileVersion.Version2;
            }

            // might be one of v3 version
            if (TryDetermineV3ProjectFileVersion(projectFileName, out var v3Version, out isSqlCeNotInstalledExceptionThrown))
            {
                // it's a valid v3 version
                return v3Version;
            }

            // the file might belong to an older version which we are not able to recognize
            return ProjectFileVersion.Invalid;
        }

        /// <summary>
        /// The name is stored before Open runs, so SaveLocation reports it even when Open returns
        /// false.
        /// </summary>
        public bool OpenProjectFile(string projectFileName, DataAccessModeEnum accessMode)
        {
            _projectFileName = projectFileName;
            return _dbAdapter.Open(projectFileName, accessMode);
        }

        /// <summary>
        /// Uses the shared adapter but leaves _projectFileName unchanged, so SaveLocation keeps its
        /// previous value.
        /// </summary>
        public bool LoadProjectTemplateData(string projectTemplateFileName, DataAccessModeEnum accessMode)
        {           
            return _dbAdapter.Open(projectTemplateFileName, accessMode);
        }

        /// <summary>
        /// Calls LoadAllDataAndDisconnectDb on the shared adapter opened by
        /// LoadProjectTemplateData.
        /// </summary>
        public void ReleaseProjectTemplateFile()
        {
            _dbAdapter.LoadAllDataAndDisconnectDb();
        }

        /// <summary>
        /// The new name is remembered so later SaveLocation calls point to the saved copy.
        /// </summary>
        public void SaveProject(string projectId, string projectFileName)
        {
            _projectFileName = projectFileName;
            _dbAdapter.SaveAs(projectFileName);
        }

        /// <summary>
        /// Saves through whatever file the shared adapter currently has open.
        /// </summary>
        public void SaveProject(string projectId)
        {
            _dbAdapter.Save();
        }

        /// <summary>
        /// Counterpart of DeviceCatalogUpdateRequired. It uses the same lookup, sets required to
        /// "0" and writes the file back, so the property reads false afterwards. A missing file,
        /// element or attribute, or any exception, leaves the file as it was without reporting
        /// anything.
        /// </summary>
        public void UpdateDeviceCatalogUpdateRequiredFile()
        {
            try
            {
                string filePath = Path.Combine(CataloguePath + @"\..", DtmCatalogUpdateRequiredFile);
                if (File.Exists(filePath))
                {
                    // read the xml file
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(filePath);

                    XmlNamespaceManager nameSpaceManager = new XmlNamespaceManager(xmlDoc.NameTable);
                    XmlNode catalogUpdateNode = xmlDoc.SelectSingleNode(DtmCatalogUpdateRequiredElement, nameSpaceManager);
                    if (catalogUpdateNode == null)
                    {
                        return;
                    }

                    XmlAttributeCollection attributeCollection = catalogUpdateNode.Attributes;
                    if (attributeCollection == null)
                    {
                        return;
                    }

                    XmlAttribute attribute = attributeCollection[DtmCatalogUpdateRequiredAttribute];
                    if (attribute == null)
                    {
                        return;
                    }

                    attribute.Value = "0";
                    xmlDoc.Save(filePath);
                }

            }

            catch
            {
            }
        }
        #endregion ProjectPersistenceService methods

        #endregion IProjectPersistenceService Members

        #region project conversion
        /// <summary>
        /// A missing file or a zero-length file is invalid. Exceptions from FileInfo, for example
        /// on a null or malformed path, also count as invalid.
        /// </summary>
        private static bool IsValidProjectFile(string projectFilePath)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(projectFilePath);
                if (!File.Exists(projectFilePath) || fileInfo.Length == 0)
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the first line is read. A file counts as v2 when that line contains a fixed default
        /// xmlns declaration, so a declaration on a later line is not recognized.
        /// </summary>
        private static bool ProjectFileIsV2(string projectFileName)
        {
            try
            {
                using (StreamReader sr = File.OpenText(projectFileName))
                {
                    string s = sr.ReadLine();
                    if (!string.IsNullOrEmpty(s) && s.Contains(@"xmlns=""http://tempuri.org/XMLSchema.xsd"""))
                    {
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return false;
        }

        /// <summary>
        /// Maps the DBAdapter2 probe result: ProjectFileStateReadWrite gives Version3 and
        /// ProjectFileStateReadOnly gives Version4. Any other state returns false. Only
        /// SqlCeNotInstalledException is caught, and other exceptions propagate to the caller.
        /// </summary>
        private static bool TryDetermineV3ProjectFileVersion(string projectFileName, out ProjectFileVersion v3ProjectFileVersion, out bool isSqlCeNotInstalledExceptionThrown)
        {
            v3ProjectFileVersion = default(ProjectFileVersion);
            isSqlCeNotInstalledExceptionThrown = false;
            var recognized = false;

            try
            {
                // Also creates the temp directory if it does not yet exist.
                string tempDbDirectory = GetTempDbDirectory();
                var projectFileState = DBAdapter2.CheckProjectFile(projectFileName, tempDbDirectory);
                if (projectFileState == ProjectFileState.ProjectFileStateReadWrite)
                {
                    v3ProjectFileVersion = ProjectFileVersion.Version3;
                    recognized = true;
                }
                else if (projectFileState == ProjectFileState.ProjectFileStateReadOnly)
                {
                    v3ProjectFileVersion = ProjectFileVersion.Version4;
                    recognized = true;
                }
            }
            catch (SqlCeNotInstalledException)
            {
                isSqlCeNotInstalledExceptionThrown = true;
                recognized = false;
            }

            return recognized;
        }

        /// <summary>
        /// Each of the two v4 checks calls CheckProjectFile separately, so a read-only v4 file is
        /// probed twice during evaluation.
        /// </summary>
        private static bool ProjectFileIsV4(string projectFileName)
        {
            var projectFileState = DBAdapter3.CheckProjectFile(projectFileName);
            return projectFileState == ProjectFileState.ProjectFileStateReadWrite;
        }

        private static bool ProjectFileIsV4ReadOnly(string projectFileName)
        {
            var projectFileState = DBAdapter3.CheckProjectFile(projectFileName);
            return projectFileState == ProjectFileState.ProjectFileStateReadOnly;
        }

        /// <summary>
        /// The source adapter reads the v2 file given by path, and the target DBAdapter3 has no
        /// catalogue path. The converter writes everything under NewProjectName.
        /// </summary>
        private bool ConvertV2Project(string projectDatabaseFile, string convertedProjectFileName)
        {
            // conversion in terms of source DB adapter version numbers: 2.x -> 4.x
            // start conversion 
            var fromDbAdapter = new SimpleDBAdapter(new DBAdapterRoot());
            var toDbAdapter = new DBAdapter3(string.Empty);
            var converter = FdtContainerService.CreateDbAdapterConverter();
            converter.Initialize(NewProjectName, toDbAdapter);

            // Begin is followed at once by EndConvert, with no progress callback or state, and
            // conversionResult is whatever EndConvert returns.
            var result = converter.BeginConvertFdt1DbAdapter(projectDatabaseFile, fromDbAdapter, null, null, null);
            var conversionResult = converter.EndConvert(result);

            // On failure nothing is saved, so no converted file is created.
            if (conversionResult)
            {
                // save converted project
                toDbAdapter.SaveAs(convertedProjectFileName);
            }

            // Cleanup failures are swallowed so they cannot replace the conversion result that is
            // returned.
            try
            {
                // dispose adapters
                fromDbAdapter.Dispose();
                toDbAdapter.Close();
            }
            catch
            {
            }

            return conversionResult;
        }

        /// <summary>
        /// The v3 source must be opened read-only with a temp directory before its project names
        /// can be listed. All listed projects are passed to the converter.
        /// </summary>
        private bool ConvertV3Project(string projectDatabaseFile, string convertedProjectFileName)
        {
            // conversion in terms of source DB adapter version numbers: 3.x -> 4.x
            // start conversion 
            var fromDbAdapter = new DBAdapter2(string.Empty);
            var toDbAdapter = new DBAdapter3(string.Empty);

            string tempDbDirectory = GetTempDbDirectory();
            fromDbAdapter.Open(projectDatabaseFile, DataAccessModeEnum.dataAccessModeReadOnly, tempDbDirectory);
            // ToList materializes the names before the converter is created and runs.
            var projectNames = fromDbAdapter.ProjectNames.ToList();
    
            // use it after "open" on adapter as preventing "adapter open failed" in DbAdaperConverter
            var converter = FdtContainerService.CreateDbAdapterConverter();
            converter.Initialize(NewProjectName, toDbAdapter);

            var result = converter.BeginConvertFdt2DbAdapter(projectNames, fromDbAdapter, null, null, null);
            var conversionResult = converter.EndConvert(result);

            if (conversionResult)
            {
                // save converted project
                toDbAdapter.SaveAs(convertedProjectFileName);
            }

            try
            {
                // dispose adapters
                fromDbAdapter.Close();
                toDbAdapter.Close();
            }
            catch
            {
            }

            return conversionResult;
        }

        /// <summary>
        /// Builds the base folder, the OEM application folder and Temp, and creates the folder on
        /// first use. On OS major version below 6, or when the root cannot be found, the base is
        /// CommonApplicationData. For example, root C:\ gives C:\Users\Public\&lt;app
        /// folder&gt;\Temp.
        /// </summary>
        private static string GetTempDbDirectory()
        {
            var oemSetting = ServiceLocator.Current.GetInstance<IOEMSettings>();
            string appFolderName = oemSetting.ApplicationFolderUnderUserPublic;

            string environmentPath = null;
            // Major version 6 or higher takes the public users folder branch.
            var isVistaOrLater = Environment.OSVersion.Version.Major >= 6;
            if (isVistaOrLater)
            {
                // If the Local Application Data directory is "C:\Users\Public\AppData\Local", its root
                // is "C:\", so the public Documents directory is "C:\Users\Public\Documents".
                string localApplicationDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string rootPath = Path.GetPathRoot(localApplicationDataPath);
                if (rootPath != null)
                {
                    environmentPath = Path.Combine(rootPath, "Users", "Public");
                }
            }

            if (environmentPath == null)
            {
                environmentPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            }

            string tempDbDirectory = Path.Combine(environmentPath, appFolderName, "Temp");
            if (!Directory.Exists(tempDbDirectory))
            {
                Directory.CreateDirectory(tempDbDirectory);
            }

            return tempDbDirectory;
        }
        #endregion project conversion
    }
}

namespace MelmeNix.Application.ProjectManagement.Services
{
    /// <summary>
    /// Shared part whose getters read IProjectTemplateSetting on every call, so setting changes are
    /// seen immediately.
    /// </summary>
    [Export(typeof(IProjectTemplateService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProjectTemplateService : IProjectTemplateService
    {
        /// <summary>
        /// Defaults returned when the stored filter index string does not parse as an integer.
        /// </summary>
        private const int ProjectTemplateDefaultFilterIndex = 2;
        private const int ProjectTemplateImageDefaultFilterIndex = 1;
        private const string DtmCatalogFile = @"DTMCatalog.xml";

        /// <summary>
        /// Same value as the persistence service's NewProjectName. Template project records are
        /// read under this name.
        /// </summary>
        private const string ProjectName = "TheOnlyOneProject";

        /// <summary>
        /// Gets a value indicating whether or not to include opened DTM's UI in the project template
        /// </summary>
        /// <returns></returns>
        public bool ShouldIncludeOpenedDtmUiInfo()
        {
            var setting = ServiceLocator.Current.GetInstance<IProjectTemplateSetting>();
            return setting.IncludeOpenedDtmUIsIntoProjectTemplate;
        }

        /// <summary>
        /// Gets a value indicating whether or not project template files are supported
        /// </summary>
        /// <returns></returns>
        public bool SupportProjectTemplate()
        {
            var setting = ServiceLocator.Current.GetInstance<IProjectTemplateSetting>();
            return setting.SupportProjectTemplate;
        }

        /// <summary>
        /// Gets a value from the configuration indicating the last sleected filter index when exporting project template.
        /// </summary>
        /// <returns></returns>
        public int GetProjectTemplateFilterIndex()
        {
            // The setting is stored as a string. For example, "3" gives 3, while "" or "abc" gives
            // the default 2. A parsable "-1" is returned as -1, because no range check is made.
            int index;
            var setting = ServiceLocator.Current.GetInstance<IProjectTemplateSetting>();
            var valueString = setting.ProjectTemplateFilterIndex;
            var success = int.TryParse(valueString, out index);
            if (success)
            {
                return index;
            }
            return ProjectTemplateDefaultFilterIndex;
        }

        /// <summary>
        /// Gets a value from the configuration indicating the last sleected filter index when exporting project template image.
        /// </summary>
        /// <returns></returns>
        public int GetProjectTemplateImageFilterIndex()
        {
            // Same parsing as GetProjectTemplateFilterIndex, with a fallback of 1.
            int index;
            var setting = ServiceLocator.Current.GetInstance<IProjectTemplateSetting>();
            var valueString = setting.ProjectTemplateImageFilterIndex;
            var success = int.TryParse(valueString, out index);
            if (success)
            {
                return index;
            }
            return ProjectTemplateImageDefaultFilterIndex;
        }

        /// <summary>
        /// Check if the given file has the configured project template extension.
        /// </summary>
        /// <param name="projectName"></param>
        /// <returns></returns>
        public bool IsProjectTemplateFile(string projectName)
        {
            // A null or empty name gives false. Otherwise the extension is compared ignoring case:
            // "a.TPL" matches ".tpl". When the configured extension is empty, a name with no
            // extension matches, since Path.GetExtension then also yields an empty string.
            if (string.IsNullOrEmpty(projectName))
            {
                return false;
            }

            var provided = Path.GetExtension(projectName);
            var extension = GetProjectTemplateExtension();
            return provided.Equals(extension, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets the project template extension from the configuration.
        /// </summary>
        /// <returns></returns>
        public string GetProjectTemplateExtension()
        {
            // Normalizes the setting to start with a dot: "tpl" becomes ".tpl" and ".tpl" is
            // unchanged. A null or empty setting gives string.Empty.
            var setting = ServiceLocator.Current.GetInstance<IProjectTemplateSetting>();
            var extension = setting.ProjectTemplateFileExtension;
            if (string.IsNullOrEmpty(extension))
            {
                return string.Empty;
            }

            var dotChar = extension.StartsWith(".");
            if (!dotChar)
            {
                extension = extension.Insert(0, ".");
            }

            return extension;
        }

        /// <summary>
        /// Reads the project template image as string data from the given project template file.
        /// </summary>
        /// <param name="projectTemplateName"></param>
        /// <param name="imageData"></param>
        /// <returns></returns>
        public bool ReadProjectTemplateImage(string projectTemplateName, out string imageData)
        {
            // Any exception while opening the template or reading its attributes yields false with
            // imageData left empty.
            imageData = string.Empty;
            try
            {
                var attriubtesXml = LoadCustomAttributes(projectTemplateName);

                var succeeded = ExtractCustomIconString(attriubtesXml, out imageData);
                return succeeded;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Get project template display name from the given project template file.
        /// </summary>
        /// <param name="projectTemplateName">The name of project template file</param>
        /// <param name="displayName">The display name of project template</param>
        /// <returns>
        /// If the file has attributes, return true and will get the display name from the file
        /// </returns>
        public bool ReadProjectTemplateDisplayName(string projectTemplateName, out string displayName)
        {
            // Same pattern as ReadProjectTemplateImage. A failure anywhere yields false and an
            // empty displayName.
            displayName = string.Empty;
            try
            {
                var attriubtesXml = LoadCustomAttributes(projectTemplateName);

                var succeeded = GetTemplateDisplayName(attriubtesXml, out displayName);
                return succeeded;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #region methods to load db file
        /// <summary>
        /// Load and read the xml string of custom attributes.
        /// </summary>
        /// <param name="projectTemplateName">Project template name</param>
        /// <returns>Attribute xml as string</returns>
        private string LoadCustomAttributes(string projectTemplateName)
        {
            // Load project.
            var fdtFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Paths are built from CommonApplicationData plus the OEM application folder name, not
            // through PathHelper.
            var catalogFolderPath = Path.Combine(fdtFolderPath, MelmeNix.Application.Infrastructure.Service.OEMResourcesManager.Setting.ApplicationFolderUnderUserPublic, "DTMCatalog");
            var bulkDataFolderPath = Path.Combine(fdtFolderPath, MelmeNix.Application.Infrastructure.Service.OEMResourcesManager.Setting.ApplicationFolderUnderUserPublic, "DTMBulkdata");

            // A separate adapter is created per call, so reading a template does not touch the
            // shared persistence adapter or the open project.
            var dbAdapter = new DBAdapter3(Path.Combine(catalogFolderPath, DtmCatalogFile)) { BulkDataPath = bulkDataFolderPath };
            try
            {
                dbAdapter.Open(projectTemplateName, DataAccessModeEnum.dataAccessModeReadOnly);
                var userAccountService = ServiceLocator.Current.GetInstance<IUserAccountService>();
                UserInformation[] workers;
                // The record is always opened read-only for the current user, and the competing
                // users list is ignored.
                var project = ((IDBAdapter2)dbAdapter).GetProjectRecord(ProjectName, userAccountService.CurrentUser, DataAccessModeEnum.dataAccessModeReadOnly, out workers);

                return project.LoadCustomAttributes();
            }
            finally
            {
                // Dispose, not Close: Close refuses while the project record read above is open.
                dbAdapter.Dispose();
            }
        }

        /// <summary>
        /// Parses the attribute XML and finds the first CustomItem element, at any depth, whose
        /// name equals the fixed key. Invalid XML, no such element, or no value attribute each give
        /// false with empty imageData.
        /// </summary>
        private bool ExtractCustomIconString(string attriubtesXml, out string imageData)
        {
            imageData = string.Empty;
            const string customIconGuid = "B7D10B8B-DF84-458E-A4C0-F8EA7B9C7EC4";
            XmlElement node;
            XmlAttribute at;
            try
            {
                var xmlDocumant = new XmlDocument();
                xmlDocumant.LoadXml(attriubtesXml);
                var xPath = string.Format(System.Globalization.CultureInfo.InvariantCulture, "//CustomItem[@name='{0}']", customIconGuid);
                node = (XmlElement)xmlDocumant.SelectSingleNode(xPath);
            }
            catch (XmlException)
            {
                return false;
            }

            if (node == null)
            {
                return false;
            }

            at = node.GetAttributeNode("value");

            if (at == null)
            {
                return false;
            }
            
            imageData = at.Value;
            // The value holds '+', '/' and '=' as _xHHHH_ escapes, and these three replacements
            // restore them. For example, "ab_x002B_c_x003D_" becomes "ab+c=".
            imageData = imageData.Replace("_x002B_", "+");
            imageData = imageData.Replace("_x002F_", "/");
            imageData = imageData.Replace("_x003D_", "=");
            return true;
        }

        /// <summary>
        /// Same lookup as ExtractCustomIconString, but with a different fixed key.
        /// </summary>
        private bool GetTemplateDisplayName(string attriubtesXml, out string displayName)
        {
            displayName = string.Empty;
            const string templateDisplayNameGuid = "B1C59C66-875C-48E6-9975-F494827D29E0";
            XmlElement node;
            XmlAttribute at;
            try
            {
                var xmlDocumant = new XmlDocument();
                xmlDocumant.LoadXml(attriubtesXml);
                var xPath = string.Format(System.Globalization.CultureInfo.InvariantCulture, "//CustomItem[@name='{0}']", templateDisplayNameGuid);
                node = (XmlElement)xmlDocumant.SelectSingleNode(xPath);
            }
            catch (XmlException)
            {
                return false;
            }

            if (node == null)
            {
                return false;
            }

            at = node.GetAttributeNode("value");

            if (at == null)
            {
                return false;
            }

            // XmlConvert.DecodeName turns every _xHHHH_ escape back into its character, for
            // example "My_x0020_Template" becomes "My Template".
            displayName = XmlConvert.DecodeName(at.Value);
            return true;
        }
        #endregion 
    }
}
