using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using MelmeNix.Runtime.Callbacks;
using MelmeNix.Runtime.Catalog;
using MelmeNix.Runtime.Exceptions;
using MelmeNix.Runtime.Project;

namespace MelmeNix.Runtime
{
    /// <summary>
    /// The FDT frame runtime. Its XML configuration names, under
    /// /configuration/appSettings/directorypaths, the directories of the installed DTMs (key
    /// "DTMs", several separated by ';') and the catalogue file (key "DTMCatalog"), which keeps the
    /// catalogue when the environment's database gives no catalogue record; relative
    /// paths are taken below the application's directory. The DTMs it starts get the trace level of
    /// the setting "Fdt2TraceLevel" under /configuration/appSettings/settings. The FDT schemata
    /// are kept in the folder of the key "FDTXMLSchemas". FDT 1.2 DTMs are not hosted.
    /// </summary>
    public sealed class RuntimeFrame : IRuntimeFrameFdt2, IRuntimeFrameFdt1, IRuntimeFrameEvents
    {
        private const string DirectoryPathsXPath = "/configuration/appSettings/directorypaths/add[@key=\"{0}\"]";

        private readonly List<string> m_dtmDirectories;
        private readonly string m_catalogFile;
        private readonly string m_fdtSchemaDirectory;
        private readonly RuntimeFactory m_runtimeFactory;
        private readonly List<FrameProject> m_projects = new List<FrameProject> ();
        private IEnvironment m_environment;
        private UserInformation m_user;
        private ILogEventListener m_logListener;
        private DtmCatalog m_catalog;
        private bool m_disposed;

        public event ProgressEventHandler Progress;

        public RuntimeFrame (string xmlConfiguration)
        {
            var configuration = new XmlDocument ();
            if (!string.IsNullOrEmpty (xmlConfiguration))
            {
                configuration.LoadXml (xmlConfiguration);
            }

            string dtmDirectories = ReadPath (configuration, "DTMs") ?? "DTMs";
            this.m_dtmDirectories = dtmDirectories.Split (new [ ] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select (ToAbsolute).ToList ();
            this.m_catalogFile = ToAbsolute (ReadPath (configuration, "DTMCatalog") ?? "DtmCatalog.xml");
            this.m_fdtSchemaDirectory = ToAbsolute (ReadPath (configuration, "FDTXMLSchemas") ?? "FDTXMLSchemas");
            this.Fdt2TraceLevel = new Utilities.RuntimeSettings (xmlConfiguration).GetSetting ("Fdt2TraceLevel", default (Fdt.Frame.TraceEventType));
            this.m_runtimeFactory = new RuntimeFactory ();
        }

        public IRuntimeFrameEvents Events
        {
            get { return this; }
        }

        public IRuntimeFactory RuntimeFactory
        {
            get { return this.m_runtimeFactory; }
        }

        public IRuntimeFactoryFdt2 RuntimeFactoryFdt2
        {
            get { return this.m_runtimeFactory; }
        }

        /// <summary>
        /// No FDT 1 factory is offered.
        /// </summary>
        public IRuntimeFactoryFdt1 RuntimeFactoryFdt1
        {
            get { return null; }
        }

        /// <summary>
        /// Brings the files of the given folder (the schema folder as configured, beside the program)
        /// into the configured schema folder; without that folder there is nothing to bring.
        /// </summary>
        public void UpdateFdtSchemaPath (Uri fdtSchemaPath)
        {
            string source = fdtSchemaPath.LocalPath;
            if (Directory.Exists (source))
            {
                Directory.CreateDirectory (this.m_fdtSchemaDirectory);
                foreach (string file in Directory.GetFiles (source))
                {
                    File.Copy (file, Path.Combine (this.m_fdtSchemaDirectory, Path.GetFileName (file)), true);
                }
            }
        }

        /// <summary>
        /// Starts the runtime for the application's environment and user.
        /// </summary>
        public void Start (IEnvironment environment, UserInformation user, ILogEventListener logListener)
        {
            this.m_environment = environment;
            this.m_user = user;
            this.m_logListener = logListener;
        }

        public IFrameProject CreateProject (string projectName, IEnvironment environment, ILogEventListener logListener)
        {
            this.CheckNotDisposed ();
            var project = new FrameProject (this, projectName, environment ?? this.m_environment, this.User, DataAccessModeEnum.ReadWrite, logListener ?? this.m_logListener);
            this.Register (project);
            return project;
        }

        /// <summary>
        /// Reads the project from the environment's database.
        /// </summary>
        public IFrameProject OpenProject (string projectName, IEnvironment environment, DataAccessModeEnum requestedAccessMode, out UserInformation [ ] competitiveUsers, ILogEventListener logListener)
        {
            this.CheckNotDisposed ();
            environment = environment ?? this.m_environment;
            if (environment == null || environment.Database == null)
            {
                throw new RuntimeFrameException ("The environment gives no project database.");
            }

            IProjectRecord2 record = environment.Database.GetProjectRecord (projectName, this.User, requestedAccessMode, out competitiveUsers);
            if (record == null)
            {
                return null;
            }

            // A record opened to modify is an editable project, as a created one is.
            var project = new FrameProject (this, projectName, environment, this.User, requestedAccessMode == DataAccessModeEnum.Modify ? DataAccessModeEnum.ReadWrite : requestedAccessMode, logListener ?? this.m_logListener);
            this.OnProgress (0, projectName);
            project.Load (record);
            this.OnProgress (100, projectName);
            this.Register (project);
            return project;
        }

        public IDTMCatalog GetDTMCatalog (DataAccessModeEnum accessMode, ILogEventListener logListener)
        {
            this.CheckNotDisposed ();
            var catalog = new DtmCatalog (this.m_dtmDirectories, this.m_catalogFile, this.CatalogRecord, accessMode, logListener ?? this.m_logListener);
            // After an update the projects find their device types in the catalogue as it was saved.
            catalog.Updated += (sender, resultMessage) => this.m_catalog = null;
            return catalog;
        }

        /// <summary>
        /// Ends the runtime; open projects keep it running unless it is forced, which closes them.
        /// </summary>
        public bool DisposeRequest (bool forced)
        {
            List<FrameProject> projects;
            lock (this.m_projects)
            {
                projects = this.m_projects.ToList ();
            }

            if (projects.Count > 0 && !forced)
            {
                return false;
            }

            foreach (FrameProject project in projects)
            {
                project.DisposeRequest (true);
            }

            this.m_disposed = true;
            return true;
        }

        /// <summary>
        /// The catalogue the projects find their DTMs' device types in.
        /// </summary>
        internal DtmCatalog Catalog
        {
            get
            {
                return this.m_catalog ?? (this.m_catalog = new DtmCatalog (this.m_dtmDirectories, this.m_catalogFile, this.CatalogRecord, DataAccessModeEnum.ReadOnly, this.m_logListener));
            }
        }

        internal Fdt.Frame.TraceEventType Fdt2TraceLevel { get; private set; }

        internal void Unregister (FrameProject project)
        {
            lock (this.m_projects)
            {
                this.m_projects.Remove (project);
            }
        }

        /// <summary>
        /// The record the environment's database keeps the catalogue in; null without one.
        /// </summary>
        private IDTMCatalogRecord2 CatalogRecord
        {
            get { return this.m_environment == null || this.m_environment.Database == null ? null : this.m_environment.Database.GetDtmCatalogRecord (); }
        }

        private UserInformation User
        {
            get { return this.m_user ?? new UserInformation { UserName = Environment.UserName, UserRole = UserRoleEnum.Administrator }; }
        }

        private void Register (FrameProject project)
        {
            lock (this.m_projects)
            {
                this.m_projects.Add (project);
            }
        }

        private void CheckNotDisposed ()
        {
            if (this.m_disposed)
            {
                throw new RuntimeFrameException ("The runtime frame has ended.");
            }
        }

        private void OnProgress (int percent, string message)
        {
            ProgressEventHandler handler = this.Progress;
            if (handler != null)
            {
                handler (this, new ProgressEventArgs (ProgressEventArgs.ProgressType.DtmLoading, percent, message, percent < 100));
            }
        }

        private static string ReadPath (XmlDocument configuration, string key)
        {
            var node = configuration.SelectSingleNode (string.Format (System.Globalization.CultureInfo.InvariantCulture, DirectoryPathsXPath, key)) as XmlElement;
            return node == null || !node.HasAttribute ("value") ? null : node.GetAttribute ("value");
        }

        private static string ToAbsolute (string path)
        {
            path = path.Trim ().Replace ('\\', Path.DirectorySeparatorChar);
            return Path.IsPathRooted (path) ? path : Path.Combine (AppDomain.CurrentDomain.BaseDirectory, path);
        }
    }

    /// <summary>
    /// The runtime's factory of type information and device type keys.
    /// </summary>
    internal sealed class RuntimeFactory : IRuntimeFactoryFdt2
    {
        public ITypeInfoProvider CreateTypeInfoProvider (IDeviceTypeInfoEntry deviceTypeInfo)
        {
            return deviceTypeInfo.TypeInfo;
        }

        public string BuildDeviceTypeIdentifier (IDeviceTypeInfoEntry deviceTypeInfo)
        {
            return this.BuildDeviceTypeIdentifier (deviceTypeInfo.TypeInfo);
        }

        public string BuildDeviceTypeIdentifier (ITypeInfoProvider typeInfoProvider)
        {
            return typeInfoProvider.Identifier;
        }
    }
}
