/*
 * Reads the desktop frame's configuration and applies it. The constructor resolves the main
 * configuration XML file, taking a "configxml" command-line value over the default name. It loads
 * that file, or the subclass's default settings XML, into the Desktop and FileSettings nodes and
 * sets the persistence file name. It can also load extra loading-sequence XML files into a list.
 * Initialize must then be called with the frame manager; it also applies the UI culture. After
 * that, LoadConfigurationSettings and SetUpGUI apply frame style, icon, window state and geometry.
 * Most settings take a command-line argument first, then the options XML persisted under a fixed
 * key, then the Desktop node.
 */
#region Using directives

using System;
using System.IO;
using System.Drawing;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;

using Callalor.DDP.BaseUtils.CommandLineHelper;
using Callalor.DDP.CoreServices;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;

using Callalor.DDP.DesktopObjects.Events;

using Callalor.DDP.DesktopServices;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.BaseUtils.XmlParsing;

using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Performance;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.XmlDoc;

#endregion

namespace Callalor.DDP.DesktopFoundationLayer
{
  /// <summary>
  /// Abstract base class to have common functionality to all configuration file loaders
  /// </summary>
  public abstract class DFLConfigurationFileLoader
  {
    /// <summary>
    /// Defines the namespace used within the configuration XML file.
    /// </summary>
    public struct Namespace
    {
      /// <summary>
      /// The namespace identifier.
      /// </summary>
      public static string ID = "ns";

      /// <summary>
      /// The namespace name.
      /// </summary>
      /// <remarks>
      /// Do not change this string as the whole namespace stuff is tied to this name. If you do, it will no longer be
      /// possible to open existing projects.
      /// </remarks>
      public static string Name = "uri://IxdalinCallalor/DDP/configuration/desktop";
    }

    /// <summary>
    /// Defines the attributes of the configuration XML file.
    /// </summary>
    private struct Attributes
    {
      /// <summary>
      /// These names also serve as command-line argument keys in SetUpGUI, so renaming one changes
      /// both the Position attribute and the command-line option.
      /// </summary>
      public const string Top = "top";
      public const string Left = "left";
      public const string Width = "width";
      public const string Height = "height";
      /// <summary>
      /// GetDefaultMDIWindowState reads this attribute through its own literal
      /// "defaultMDIWindowState", so this constant and that literal must stay the same text.
      /// </summary>
      public const string MdiWindowState = "defaultMDIWindowState";
    }

    /// <summary>
    /// Defines the XML nodes of the configuration XML file.
    /// </summary>
    private struct Nodes
    {
      /// <summary>
      /// Element names are looked up both under the Desktop node of the configuration file and in
      /// the persisted OptionsSettings XML built by GetCurrentSettingsXml.
      /// </summary>
      public const string XPStyle = "XPStyle";
      public const string MDIStyle = "MDIStyle";
      public const string WindowState = "WindowState";
      public const string Position = "Position";
      public const string Desktop = "Desktop";
      public const string FileSettings = "FileSettings";
      public const string DesktopIcon = "DesktopIcon";
      public const string RestoreLayout = "RestoreLayout";
      public const string AskOnClose = "AskOnClose";
      public const string MenubarVisible = "MenubarVisible";
      public const string TitlebarText = "TitlebarText";
      public const string TitlebarFirstPartOfText = "TitlebarFirstPartOfText";
      public const string ClosePanelService = "ClosePanelService";
      /// <summary>
      /// Content "0" under the Desktop node turns off loading-sequence processing even when the
      /// constructor asked for it; no other value can turn it on.
      /// </summary>
      public const string ProcessLoadingSequenceFiles = "ProcessLoadingSequenceFiles";
      /// <summary>
      /// When present under the Desktop node, its content replaces the default help file name in
      /// ReadDefaultValues.
      /// </summary>
      public const string DesktopHelpFileName = "DesktopHelpFileName";
    }

    #region Static Constants
    /// <summary>
    /// Persistence key for the UI culture, stored as a single UICulture element; UICultureChanged
    /// writes it and Initialize reads it back.
    /// </summary>
    private const string _cultureGUID = "{027ACB65-CAFD-41a7-8D2F-0759E3BECACC}";
    /// <summary>
    /// Persistence key for the OptionsSettings XML and for the LayoutSaved handler registration;
    /// the stored XML is erased when the configuration file is newer than the persistence file.
    /// </summary>
    private const string _persistGuid = "0D0157BF-69A0-472f-96DA-6767299AF878";
    /// <summary>
    /// Persistence key under which SaveConfigSettingsAsDefault stores the settings built from the
    /// Desktop node.
    /// </summary>
    private const string _defaultValuesGuid = "44317D74-92ED-4c40-9962-AE31203722B6";
    /// <summary>
    /// Core service key of the branding manager that TitlebarFirstPartOfText queries on every read.
    /// </summary>
    private const string _brandingServiceGuid = "{77DCA585-42A4-43be-937D-2659B66C7F11}";
    /// <summary>
    /// Fallback file name, used only when started with the default configuration and the requested
    /// configuration file cannot be resolved.
    /// </summary>
    private const string _defaultDDPConfigurationFile = "DDP.Config.xml";
    /// <summary>
    /// Area and category names passed to the performance manager for the timed sections of the
    /// constructor and the loader.
    /// </summary>
    private const string _performanceArea = "DDP";
    private const string _performanceCategory = "Configuration File Loader";
    #endregion

    #region Static Attributes
    /// <summary>
    /// Static, so it is shared by every loader instance; only its keys are read, by
    /// BuildXMLValidationExceptionList.
    /// </summary>
    private static readonly Hashtable validationErrors = new Hashtable();
    #endregion

    #region Instance Attributes
    private readonly CommandLineHelper _commandLineHelper;
    /// <summary>
    /// Holds the root element of the loaded configuration file, or the document built from
    /// GetDefaultSettingsXML when the file is missing or unreadable.
    /// </summary>
    private XmlDoc.Xml _configurationFile = null;
    /// <summary>
    /// Set from the configuration in the constructor and may be null there; Initialize replaces a
    /// null value with an empty document. Most later methods use it without a null check, so
    /// Initialize has to run first.
    /// </summary>
    private XmlDoc.Xml _desktopNode;
    /// <summary>
    /// Source of the optional PersistenceManagerFile element whose Name attribute overrides the
    /// persistence file name.
    /// </summary>
    private XmlDoc.Xml _fileSettingsNode;
    /// <summary>
    /// Starts as true, so SetUpGUI restores persisted window state and geometry unless
    /// ReadDefaultValues or the setter changed it; SetUpGUI re-reads it at the end for the next
    /// call.
    /// </summary>
    private bool _restoreLayout = true;
    private bool _mdiStyle;
    private FormWindowState _defaultMDIWindowState;
    /// <summary>
    /// Kept as the raw "1"/"0" text rather than a bool, so empty content can be detected and the
    /// Desktop node consulted instead; only "1" shows the menu bars.
    /// </summary>
    private string _menuBarVisible = "1";
    private bool _askOnClose;
    private string _titlebarText = string.Empty;
    private string _titlebarFirstPartOfText = string.Empty;
    private bool _closePanelService;
    /// <summary>
    /// Default help file name, returned by HelpFileName when the Desktop node has no
    /// DesktopHelpFileName element.
    /// </summary>
    private string _helpFileName = "IndraWorks_UsersGuide.chm";

    /// <summary>
    /// Becomes true only after ReadDefaultValues finishes without an exception; until then every
    /// lazy getter calls it again.
    /// </summary>
    private bool _defaultValuesRead;

    /// <summary>
    /// Configuration directory from the configuration file manager; relative icon names and
    /// loading-sequence files are resolved against it.
    /// </summary>
    private readonly string _configDirectory = string.Empty;
    /// <summary>
    /// Full path of the default loading-sequence file, consulted only when started with the default
    /// configuration and the specific sequence file does not exist.
    /// </summary>
    private readonly string _loadSequenceXMLFile = string.Empty;
    /// <summary>
    /// Full path of the main configuration file, or null when it could not be resolved to an
    /// existing file.
    /// </summary>
    private readonly string _configXMLFile = string.Empty;
    /// <summary>
    /// Defaults to DFLFrameWindow.DesktopConfigurationName plus "PMF.xml", for example "FooPMF.xml"
    /// for a name of "Foo", unless the FileSettings node names another file.
    /// </summary>
    private string _persistenceManagerFileName = string.Empty;
    /// <summary>
    /// File-name pattern for extra loading-sequence files; an empty string turns off this search.
    /// </summary>
    private readonly string _specificLoadingSequenceForFileWildcard = string.Empty;
    /// <summary>
    /// Name of the loading-sequence file, combined with the configuration directory in
    /// ParseLoadSequenceFile.
    /// </summary>
    private readonly string _specificLoadingSequenceFile = string.Empty;

    /// <summary>
    /// Full paths of the loading-sequence files already loaded; ProcessFiles matches by lower-cased
    /// file name only, without the directory, to skip later files with the same name.
    /// </summary>
    private readonly ArrayList _processedFiles;
    /// <summary>
    /// Holds loaded XmlDoc.Xml documents, not paths, in load order: files listed in the sequence
    /// file, then pattern matches from the configuration directory, then from the user
    /// configuration directory.
    /// </summary>
    private readonly ArrayList _sequencedApplicationConfigurationFiles;

    /// <summary>
    /// Set by Initialize or lazily by GetDeskopId; LoadConfigurationSettings, SetUpGUI and
    /// SaveOptionsSettingsXml use it directly, so it must be set before them.
    /// </summary>
    private DFLDesktopFrameManager _desktopFrameManager;
    /// <summary>
    /// Only the constructor's handler registration and SavedEventHandler check this for null; every
    /// other use, including the constructor's own loading step, needs a persistence manager.
    /// </summary>
    private readonly DFLPersistenceManager persistenceManager = null;
    /// <summary>
    /// Owner of the XML error dialog; when null, ShowXmlException uses the frame window if a frame
    /// manager is already known.
    /// </summary>
    private readonly Form _errorsDialogOwner = null;
    #endregion

    #region Properties

    /// <summary>
    /// The configuration file that is loaded
    /// </summary>
    public XmlDoc.Xml ConfigurationFile
    {
      // Stays the same object until a new loader is constructed; LoadAndValidateXMLSchemaFiles is
      // the only place that assigns it.
      get
      {
        return _configurationFile;
      }
    }

    /// <summary>
    /// Additional configuration files
    /// </summary>
    public ArrayList SequencedApplicationConfigurationFiles
    {
      // The list exists from construction on but stays empty when loading-sequence processing is
      // turned off.
      get
      {
        return _sequencedApplicationConfigurationFiles;
      }
    }

    /// <summary>
    /// Flag to determine whether it should be an MDI or a TAB frame
    /// </summary>
    public bool MDIStyle
    {
      // False until LoadConfigurationSettings runs GetMDIStyle; only a value of "1" from the
      // command line, persisted options or Desktop node makes it true.
      get
      {
        return _mdiStyle;
      }
    }

    /// <summary>
    /// Default MDI window state
    /// </summary>
    public FormWindowState DefaultMDIWindowState
    {
      get
      {
        return _defaultMDIWindowState;
      }
      set
      {
        // Besides changing the field, this only affects GetCurrentSettingsXml, which writes the
        // value when the Desktop node has no MDIStyle element.
        _defaultMDIWindowState = value;
      }
    }

    /// <summary>
    /// Flag to determine whether the layout should be restored at next startup
    /// </summary>
    public bool RestoreLayout
    {
      get
      {
        // The first read loads all lazy defaults together; ReadDefaultValues can throw, in which
        // case it has already erased the persisted options.
        if (!_defaultValuesRead)
        {
          ReadDefaultValues();
        }
        return _restoreLayout;
      }
      set
      {
        // Setting the value neither persists it nor raises RestoreLayoutChanged; SetUpGUI reads
        // the field directly.
        _restoreLayout = value;
      }
    }

    /// <summary>
    /// Flag to set whether the user should be asked before the application is closed
    /// </summary>
    public bool AskOnClose
    {
      get
      {
        if (!_defaultValuesRead)
        {
          ReadDefaultValues();
        }
        return _askOnClose;
      }
      set
      {
        // Setting the same value returns early; a changed value is stored but not persisted and
        // raises no AskOnCloseChanged event.
        if (_askOnClose == value) return;
        _askOnClose = value;
      }
    }

    /// <summary>
    /// Gets the name of the help file (*.chm)
    /// </summary>
    internal string HelpFileName
    {
      get
      {
        if (!_defaultValuesRead)
        {
          ReadDefaultValues();
        }
        return _helpFileName;
      }
    }

    /// <summary>
    /// True only when the Desktop node has a ClosePanelService element with content "1"; no
    /// command-line or persisted value overrides it.
    /// </summary>
    public bool ClosePanelService
    {
      get
      {
        if (!_defaultValuesRead)
        {
          ReadDefaultValues();
        }

        return _closePanelService;
      }
    }

    /// <summary>
    /// Gets the complete Titlebar text
    /// </summary>
    public string TitlebarText
    {
      // Taken from the "titlebartext" command-line argument, else from the Desktop node; persisted
      // options are not consulted.
      get
      {
        if (!_defaultValuesRead)
        {
          ReadDefaultValues();
        }

        return _titlebarText;
      }
    }

    /// <summary>
    /// Gets the first part of Titlebar text
    /// </summary>
    public string TitlebarFirstPartOfText
    {
      get
      {
        if (!_defaultValuesRead)
        {
          ReadDefaultValues();
        }

        // needed to remake the title window in case the client language has been changed
        IBrandingManagerService service = CoreServiceManager.GetInstance().GetCoreService(_brandingServiceGuid) as IBrandingManagerService;

        // Whenever the branding service exists, its "FrameWindowFirstPartOfTitle" string replaces
        // the field on every read. The command-line or configured value is returned only when no
        // branding service is registered.
        if (service != null)
        {
          _titlebarFirstPartOfText = service.GetString("FrameWindowFirstPartOfTitle");
        }

        return _titlebarFirstPartOfText;
      }
    }

    /// <summary>
    /// Gets the Name of the PeristenceFile
    /// </summary>
    public string PersistenceManagerFileName
    {
      get
      {
        return _persistenceManagerFileName;
      }
    }

    #endregion

    #region c'tor
    /// <summary>
    /// c'tor
    /// </summary>
    protected DFLConfigurationFileLoader(DFLPersistenceManager persistenceManager,
                                          string specificLoadingSequenceFile,
                                          string specificLoadingSequenceForFileWildcard,
                                          string defaultConfigXMLFile)
      : this(persistenceManager,
              specificLoadingSequenceFile,
              specificLoadingSequenceForFileWildcard,
              defaultConfigXMLFile,
        true)
    {
    }

    /// <summary>
    /// c'tor
    /// </summary>
    protected DFLConfigurationFileLoader(DFLPersistenceManager persistenceManager,
                                          string specificLoadingSequenceFile,
                                          string specificLoadingSequenceForFileWildcard,
                                          string defaultConfigXMLFile,
                                          bool processLoadingSequenceFiles)
      : this(persistenceManager,
              specificLoadingSequenceFile,
              specificLoadingSequenceForFileWildcard,
              defaultConfigXMLFile,
              processLoadingSequenceFiles,
              null)
    {
    }


    /// <summary>
    /// c'tor
    /// </summary>
    protected DFLConfigurationFileLoader(DFLPersistenceManager persistenceManager,
                                          string specificLoadingSequenceFile,
                                          string specificLoadingSequenceForFileWildcard,
                                          string defaultConfigXMLFile,
                                          bool processLoadingSequenceFiles,
                                          Form errorDialogsOwner)
    {
      // The shorter constructors chain here: the four-argument one passes true for
      // processLoadingSequenceFiles, and the five-argument one passes a null dialog owner.
      this._errorsDialogOwner = errorDialogsOwner;
      _commandLineHelper = CommandLineHelper.GetInstance();

      // A missing configuration file manager stops construction at once, before any file is read.
      IConfigurationFileManager cfm = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;

      if (cfm == null)
      {
        throw new DDPApplicationException("IConfigurationFileManager not available !");
      }

      _configDirectory = cfm.ConfigDirectoryPath;
      _loadSequenceXMLFile = Path.Combine(_configDirectory, "DDP.LoadingSequence.xml");
      // A "configxml" command-line argument replaces the defaultConfigXMLFile passed in by the
      // subclass.
      string file = GetCommand("configxml");

      _configXMLFile = file ?? defaultConfigXMLFile;

      // With the default configuration, a file that cannot be resolved falls back to
      // DDP.Config.xml. Otherwise _configXMLFile may become null, and
      // LoadAndValidateXMLSchemaFiles then uses the default settings XML.
      if (DFLFrameWindow.StartedWithDefaultConfiguration)
      {
        _configXMLFile = GetFullPathOfConfigurationFile(_configXMLFile) ??
                         GetFullPathOfConfigurationFile(_defaultDDPConfigurationFile);
      }
      else
      {
        _configXMLFile = GetFullPathOfConfigurationFile(_configXMLFile);
      }

      // The id stays 0 when the performance manager is not initialized; every Start and Stop call
      // is guarded by the same check.
      long id = 0;

      if (PerformanceManager.IsInitialized)
      {
        id = PerformanceManager.GetInstance().Start(_performanceArea, _performanceCategory, "C'tor", "#1");
      }

      this.persistenceManager = persistenceManager;

      // Registering SavedEventHandler under the options key lets later saves of the options XML
      // update AskOnClose and RestoreLayout.
      if (persistenceManager != null)
      {
        ((IPersistenceManager)persistenceManager).AddEventHandler(_persistGuid, new LayoutSavedEventHandler(SavedEventHandler));
      }

      _specificLoadingSequenceForFileWildcard = specificLoadingSequenceForFileWildcard;
      _specificLoadingSequenceFile = specificLoadingSequenceFile;

      if (PerformanceManager.IsInitialized)
      {
        PerformanceManager.GetInstance().Stop(id);
        id = PerformanceManager.GetInstance().Start(_performanceArea, _performanceCategory, "C'tor", "#3");
      }

      // Both lists must exist before LoadAndValidateXMLSchemaFiles runs, because
      // ParseLoadSequenceFile fills them during that call.
      _processedFiles = new ArrayList();
      _sequencedApplicationConfigurationFiles = new ArrayList();

      // validate xml file
      LoadAndValidateXMLSchemaFiles(processLoadingSequenceFiles);

      if (PerformanceManager.IsInitialized)
      {
        PerformanceManager.GetInstance().Stop(id);
      }
    }

    #endregion

    #region Public CommandLine Support

    /// <summary>
    /// GetCommand
    /// </summary>
    /// <param name="param"></param>
    /// <returns></returns>
    public string GetCommand(string param)
    {
      // Null stands for "argument not given". It is returned when there is no command-line helper
      // or param is null, and callers treat any non-null result as an override.
      string command = null;

      if ((_commandLineHelper != null) && (param != null))
      {
        command = _commandLineHelper.GetCommandArg(param, true);
      }

      return command;
    }

    #endregion

    #region Private Static Methods


    /// <summary>
    /// Gets the complete Path of a ConfigurationFile
    /// </summary>
    /// <param name="configFile"></param>
    /// <returns></returns>
    private static string GetFullPathOfConfigurationFile(string configFile)
    {
      // A missing configuration file manager throws; a null name from the manager, or a path that
      // does not exist on disk, yields null.
      IConfigurationFileManager cfm = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;

      if (cfm == null)
      {
        throw new DDPApplicationException("IConfigurationFileManager not available !");
      }

      string fileName = cfm.GetConfigurationFile(configFile);

      if (fileName != null && !File.Exists(fileName))
      {
        fileName = null;
      }

      return fileName;
    }

    /// <summary>
    /// Returns an array with all file that are compliant to the wildcard string
    /// </summary>
    /// <param name="wildCard">Wildcard string</param>
    /// <returns></returns>
    private static string[] FindFiles(string baseDirectory, string wildCard)
    {
			// Collects matches from the whole directory tree and sorts the full paths with the
			// default comparer. Any exception, such as a missing base directory or a subdirectory
			// that cannot be read, yields an empty array and drops every match.
			try
			{
				DirectoryInfo info = new DirectoryInfo(baseDirectory);
				ArrayList list = new ArrayList();

				FindFiles(info, wildCard, list);

				list.Sort();

				string[] files = new String[list.Count];
				list.CopyTo(files);

				return files;
			}
			catch (Exception)
			{
				return new string[0];
			}
    }

    /// <summary>
    /// Helper method for FindFiles( <see cref="string">string</see> )
    /// </summary>
    /// <param name="dirInfo"><see cref="DirectoryInfo">Basedirectory</see> the method starts seeking ddp config files</param>
    /// <param name="wildCard">Wildcard string</param>
    /// <param name="results">An IList instance with all found files</param>
    private static void FindFiles(DirectoryInfo dirInfo, string wildCard, IList results)
    {
      // Subdirectories are searched before the files of this directory; the order does not matter
      // because the caller sorts the result.
      DirectoryInfo[] dirInfos = dirInfo.GetDirectories();
      foreach (DirectoryInfo info in dirInfos)
      {
        FindFiles(info, wildCard, results);
      }

			FileInfo[] fileInfos = dirInfo.GetFiles(wildCard);
      foreach (FileInfo info in fileInfos)
			{
				results.Add(info.FullName);
			}
    }
    #endregion

    #region Misc

    /// <summary>
    /// This Method only loads the main configuration file.
    /// </summary>
    public void LoadConfigurationSettings()
    {
      bool framworkVersionOlderV2 = false;

      // store the current configuration settings as default values
      SaveConfigSettingsAsDefault();

      XmlDoc.Xml xmlDoc = new XmlDoc.Xml();

      // An empty result means no options were persisted yet, or they were erased. The current
      // settings are then saved, so a later SetUpGUI finds them instead of throwing.
      string xmlInfo = persistenceManager.RestoreXMLInfo(_persistGuid);

      if (xmlInfo != string.Empty)
      {
        xmlDoc.LoadXml(xmlInfo);
      }
      else
      {
        SaveOptionsSettingsXml();
      }

      // In that empty case xmlDoc stays an empty document, and the getters below use the empty
      // xmlInfo to go straight to the Desktop node.
      GetMDIStyle(xmlInfo, xmlDoc);
      GetDefaultMDIWindowState(xmlInfo, xmlDoc);
      GetXPStyle(xmlInfo, xmlDoc);

      if (framworkVersionOlderV2 == false)
      {
        GetIcon(xmlDoc);
      }
    }

    private void GetIcon(XmlDoc.Xml xmlDoc)
    {
      string iconPath = string.Empty;

      // GetDeskopId also fetches the frame manager from the service manager when
      // _desktopFrameManager is still null, and SetFrameWindowIcon at the end needs it.
      DesktopImplementationId desktopImplementationId = GetDeskopId();

      string iconFilename = "DDP.EngineeringDesktop.ico"; // default value if we can't find anything in the config files

      // The persisted DesktopIcon wins over the Desktop node; without either, the built-in default
      // file name is used.
      if (xmlDoc.FindChild("DesktopIcon") != null)
      {
        iconFilename = xmlDoc.GetChildContent("DesktopIcon");
      }
      else if (_desktopNode.FindChild("DesktopIcon") != null)
      {
        iconFilename = _desktopNode.GetChildContent("DesktopIcon");
      }

      // Empty icon content leaves the frame icon unchanged.
      if (string.IsNullOrEmpty(iconFilename))
      {
        return;
      }

      // A name without a volume separator is resolved against the configuration directory. For
      // "app.ico" the loader tries the config directory's app.ico first, and if that file is
      // missing, loads "app.ico" as given. A name with a volume separator leaves iconPath empty,
      // so File.Exists fails and the name is loaded directly.
      int pos = iconFilename.IndexOf(Path.VolumeSeparatorChar);

      if (pos == -1)
      {
        iconPath = Path.Combine(_configDirectory, iconFilename);
      }

      Icon icon = null;
      try
      {
        if (File.Exists(iconPath))
        {
          icon = new Icon(iconPath);
        }
        else
        {
          icon = new Icon(iconFilename);
          iconPath = iconFilename;
        }
      }
      catch(Exception ex)
      {
        // A failed load is reported and leaves icon null, so the frame icon is not changed.
        ExceptionReport.DoReport(new Exception("The application icon cannot be found. Check your configuration.", ex));
      }

      if (icon != null)
      {
        _desktopFrameManager.SetFrameWindowIcon(icon, iconPath);
      }
    }

    /// <summary>
    /// Retrieves the XP style of the application
    /// </summary>
    /// <param name="xmlInfo">a XML string</param>
    /// <param name="xmlDoc">a Xml object</param>
    private void GetXPStyle(string xmlInfo, XmlDoc.Xml xmlDoc)
    {
      // Order: the "xpstyle" command-line argument, then the persisted XPStyle, then the Desktop
      // node. When none of them has a value, the frame style is not touched.
      string xpStyle = GetCommand("xpstyle");

      if (xpStyle != null)
      {
        string style = xpStyle;
        ApplyFrameStyle(style);
      }
      else
      {
        if (xmlInfo == string.Empty)
        {
          if (_desktopNode.FindChild(Nodes.XPStyle) != null)
          {
            string style = _desktopNode.GetChildContent(Nodes.XPStyle);
            ApplyFrameStyle(style);
          }
        }
        else
        {
          if (xmlDoc.FindChild(Nodes.XPStyle) != null)
          {
            string style = xmlDoc.GetChildContent(Nodes.XPStyle);
            ApplyFrameStyle(style);
          }
          else if (_desktopNode.FindChild(Nodes.XPStyle) != null)
          {
            string style = _desktopNode.GetChildContent(Nodes.XPStyle);
            ApplyFrameStyle(style);
          }
        }
      }
    }

    private void ApplyFrameStyle(string style)
    {
      // Maps "0" to "4" to the five frame styles. Any other text leaves
      // default(DesktopFrameStyle), which is still assigned to the frame manager.
      DesktopFrameStyle type = default(DesktopFrameStyle);

      if (style == "0")
      {
        type = DesktopFrameStyle.DDPLight;
      }
      else if (style == "1")
      {
        type = DesktopFrameStyle.DDPBlue;
      }
      else if (style == "2")
      {
        type = DesktopFrameStyle.DDPGray;
      }
      else if (style == "3")
      {
        type = DesktopFrameStyle.DDPGlow;
      }
      else if (style == "4")
      {
        type = DesktopFrameStyle.DDPLighter;
      }

      ((IDesktopFrameManager)_desktopFrameManager).FrameStyle = type;
    }

    /// <summary>
    /// Retrieves the default window style for MDI Child windows of the application
    /// </summary>
    /// <param name="xmlInfo">a XML string</param>
    /// <param name="xmlDoc">a Xml object</param>
    private void GetDefaultMDIWindowState(string xmlInfo, XmlDoc.Xml xmlDoc)
    {
      // first command line
      string style = GetCommand("defaultmdiwindowstyle");

      if (style != null)
      {
        // The command-line value is parsed case-sensitively, while the configuration values below
        // ignore case. An unknown name throws ArgumentException, and Enum.Parse also accepts
        // numeric text.
        _defaultMDIWindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), style);
      }
      else
      {
        bool found = false;

        // When nothing was persisted, the Desktop node is tried first. Otherwise the persisted
        // MDIStyle attribute comes first and the Desktop node is the fallback.
        if (xmlInfo == string.Empty)
        {
          XmlDoc.Xml mdiStyleNode = _desktopNode.FindChild("MDIStyle");

          if (mdiStyleNode != null)
          {
            string defaultMDIWindowState = mdiStyleNode.GetAttrValue("defaultMDIWindowState");

            // An empty attribute value means "not set" and leaves _defaultMDIWindowState
            // unchanged.
            if (!String.Empty.Equals(defaultMDIWindowState))
            {
              _defaultMDIWindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), defaultMDIWindowState, true);
              found = true;
            }
          }
        }

        if (!found)
        {
          XmlDoc.Xml mdiStyleNode = xmlDoc.FindChild("MDIStyle");

          if (mdiStyleNode != null)
          {
            string defaultMDIWindowState = mdiStyleNode.GetAttrValue("defaultMDIWindowState");

            if (!String.Empty.Equals(defaultMDIWindowState))
            {
              _defaultMDIWindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), defaultMDIWindowState, true);
              found = true;
            }
          }

          if (!found)
          {
            mdiStyleNode = _desktopNode.FindChild("MDIStyle");

            if (mdiStyleNode != null)
            {
              string defaultMDIWindowState = mdiStyleNode.GetAttrValue("defaultMDIWindowState");

              if (!String.Empty.Equals(defaultMDIWindowState))
              {
                _defaultMDIWindowState = (FormWindowState)Enum.Parse(typeof(FormWindowState), defaultMDIWindowState, true);
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Retrieves the main window style of the application
    /// </summary>
    /// <param name="xmlInfo">a XML string</param>
    /// <param name="xmlDoc">a Xml object</param>
    private void GetMDIStyle(string xmlInfo, XmlDoc.Xml xmlDoc)
    {
      string typeStyle = GetCommand("windowstyle");

      if (typeStyle != null)
      {
        // Only "1" selects MDI style; any other command-line text, including "true", selects the
        // TAB frame.
        _mdiStyle = typeStyle == "1";
      }
      else
      {
        if (xmlInfo == string.Empty)
        {
          if (_desktopNode.FindChild(Nodes.MDIStyle) != null)
          {
            _mdiStyle = _desktopNode.GetChildContent(Nodes.MDIStyle) == "1";
          }
        }
        else
        {
          // A persisted MDIStyle element is used only when its text form is non-empty; otherwise
          // the Desktop node decides.
          if (xmlDoc.FindChild(Nodes.MDIStyle) != null && (xmlDoc.FindChild(Nodes.MDIStyle)).ToString() != "")
          {
            _mdiStyle = xmlDoc.GetChildContent(Nodes.MDIStyle) == "1";
          }
          else if (_desktopNode.FindChild(Nodes.MDIStyle) != null)
          {
            _mdiStyle = _desktopNode.GetChildContent(Nodes.MDIStyle) == "1";
          }
        }
      }
    }

    /// <summary>
    /// Changes the UI-Culture of the application
    /// </summary>
    /// <param name="culture">the culture string. e.g. 'de-de'</param>
    /// <returns>true if the culture was changed, otherwise false</returns>
    private bool ChangeUICulture(string culture)
    {
      // Any failure, whether creating the CultureInfo or switching the resource manager, shows a
      // stop message box and returns false.
      try
      {
        CultureInfo ci = new CultureInfo(culture);

        GlobalResourceManager.GetInstance().ChangeUICulture(ci);
      }
      catch
      {
        MessageBox.Show("Culture " + culture + " cannot be loaded!", GetMessageBoxTitle(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
        return false;
      }

      return true;
    }

    /// <summary>
    /// GetDeskopId
    /// </summary>
    /// <returns></returns>
    protected DesktopImplementationId GetDeskopId()
    {
      // The service is looked up only once; the direct cast requires the registered frame manager
      // service to be a DFLDesktopFrameManager.
      if (_desktopFrameManager == null)
      {
        IDesktopFrameManager dfm = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
        _desktopFrameManager = (DFLDesktopFrameManager)dfm;
      }

      return ((IDesktopFrameManager)_desktopFrameManager).DesktopImplementation.Id;
    }
    #endregion

    #region Load/Store

    /// <summary>
    /// SetUpGUI
    /// </summary>
    /// <param name="setStyle"></param>
    /// <param name="setState"></param>
    public void SetUpGUI(bool setStyle, bool setState)
    {
      // IgnoreUpdate stays true for the whole setup and is set to false at the end, whatever value
      // it had before.
      _desktopFrameManager.IgnoreUpdate = true;

      string info = persistenceManager.RestoreXMLInfo(_persistGuid);
      XmlDoc.Xml xmlDoc = new XmlDoc.Xml();

      if (info != string.Empty)
      {
        xmlDoc.LoadXml(info);
      }
      else
      {
        // Nothing persisted under the options key means LoadConfigurationSettings has not saved
        // the options yet, so this call must come after it.
        throw new ApplicationException("LoadConfiguration has not been called.");
      }

      // Defaults: maximized, and a 300 by 300 rectangle at the origin when the geometry below is
      // incomplete.
      FormWindowState state = FormWindowState.Maximized;
      Rectangle rect = new Rectangle(0, 0, 300, 300);
      string windowState;
      string pmText = string.Empty;
      bool commandlineWindowstate = false;
      int left = -1;
      int top = -1;
      int width = -1;
      int height = -1;
      XmlDoc.Xml geometry = null;

      // The persisted window state is used only while restore layout is on; otherwise, or when it
      // is empty, the Desktop node's value is used.
      if (_restoreLayout)
      {
        if (xmlDoc.FindChild(Nodes.WindowState) != null)
        {
          pmText = xmlDoc.GetChildContent(Nodes.WindowState);
        }
      }

      if (pmText == string.Empty && _desktopNode.GetChildContent(Nodes.WindowState) != null)
      {
        pmText = _desktopNode.GetChildContent(Nodes.WindowState);
      }

      // A "windowstate" command-line argument overrides both. The flag records this for the
      // minimized case below.
      string winstateCommand = GetCommand("windowstate");

      if (winstateCommand != null)
      {
        commandlineWindowstate = true;
        windowState = winstateCommand;
      }
      else
      {
        windowState = pmText;
      }

      // An empty persisted MenubarVisible value falls back to the Desktop node; without either
      // element, the field keeps its "1" default.
      if (xmlDoc.FindChild(Nodes.MenubarVisible) != null)
      {
        _menuBarVisible = xmlDoc.GetChildContent(Nodes.MenubarVisible);
      }

      if (_menuBarVisible == string.Empty && _desktopNode.FindChild(Nodes.MenubarVisible) != null)
      {
        _menuBarVisible = _desktopNode.GetChildContent(Nodes.MenubarVisible);
      }

      // The persisted Position is used only when restoring the layout. The Desktop node's Position
      // is used when there is no persisted one or when its top attribute is empty.
      if (_restoreLayout && info != string.Empty)
      {
        geometry = xmlDoc.FindChild(Nodes.Position);
      }

      if (geometry == null)
      {
        geometry = _desktopNode.FindChild(Nodes.Position);
      }

      if (geometry != null && geometry.GetAttrValue(Attributes.Top) == string.Empty)
      {
        geometry = _desktopNode.FindChild(Nodes.Position);
      }

      // any given param on commandline will overwrite the persisted values
      string cmdResult = GetCommand(Attributes.Top);

      // Each coordinate is resolved on its own: the command line first, then the chosen Position
      // node. int.Parse throws FormatException on non-numeric text.
      if (cmdResult != null)
      {
        top = int.Parse(cmdResult);
      }
      else if (geometry != null && geometry.GetAttrValue(Attributes.Top) != string.Empty)
      {
        top = int.Parse(geometry.GetAttrValue(Attributes.Top));
      }

      cmdResult = GetCommand(Attributes.Height);

      if (cmdResult != null)
      {
        height = int.Parse(cmdResult);
      }
      else if (geometry != null && geometry.GetAttrValue(Attributes.Height) != string.Empty)
      {
        height = int.Parse(geometry.GetAttrValue(Attributes.Height));
      }

      cmdResult = GetCommand(Attributes.Left);

      if (cmdResult != null)
      {
        left = int.Parse(cmdResult);
      }
      else if (geometry != null && geometry.GetAttrValue(Attributes.Left) != string.Empty)
      {
        left = int.Parse(geometry.GetAttrValue(Attributes.Left));
      }

      cmdResult = GetCommand(Attributes.Width);

      if (cmdResult != null)
      {
        width = int.Parse(GetCommand(Attributes.Width));
      }
      else if (geometry != null && geometry.GetAttrValue(Attributes.Width) != string.Empty)
      {
        width = int.Parse(geometry.GetAttrValue(Attributes.Width));
      }

      // All four values must be set, with -1 meaning unset. If only top=50 comes from the command
      // line and no Position supplies the others, left stays -1 and the 300 by 300 default is
      // kept.
      if (left != -1 && top != -1 && width != -1 && height != -1)
      {
        rect = new Rectangle(left, top, width, height);
      }

      // With setState the menu bar, window state and normal bounds are applied; without it the
      // frame is only moved and sized.
      if (setState)
      {
        if (_menuBarVisible != string.Empty)
        {
          ((IDesktopFrameManager)_desktopFrameManager).ShowMenuBarsAndTitleBar = _menuBarVisible == "1";
        }

        // Matching ignores case; an unrecognized or empty state keeps the Maximized default.
        if (windowState != string.Empty)
        {
          if (windowState.ToLower() == "maximized")
          {
            state = FormWindowState.Maximized;
          }
          else if (windowState.ToLower() == "minimized")
          {
            state = FormWindowState.Minimized;
          }
          else if (windowState.ToLower() == "normal")
          {
            state = FormWindowState.Normal;
          }
        }

        if (state == FormWindowState.Normal)
        {
          ((IDesktopFrameManager)_desktopFrameManager).WindowState = state;

          if (rect != Rectangle.Empty)
          {
            _desktopFrameManager.SetNormalPosition(rect, true, false);
          }
        }
        else if (state == FormWindowState.Maximized)
        {
          ((IDesktopFrameManager)_desktopFrameManager).WindowState = state;

          if (rect != Rectangle.Empty)
          {
            // For a maximized frame, IgnoreUpdate is lifted only around storing the normal bounds,
            // then set back to true.
            _desktopFrameManager.IgnoreUpdate = false;
            _desktopFrameManager.SetNormalPosition(rect, false, false);
            _desktopFrameManager.IgnoreUpdate = true;
          }
        }
        else if (state == FormWindowState.Minimized)
        {
          // When the command line forces minimized but the configured state is "maximized",
          // SetNormalPosition is told to switch to maximized after startup.
          bool switchMaximizedAfterStartup = false;

          if (commandlineWindowstate && pmText.ToLower().Equals("maximized"))
          {
            switchMaximizedAfterStartup = true;
          }

          ((IDesktopFrameManager)_desktopFrameManager).WindowState = state;

          if (rect != Rectangle.Empty)
          {
            _desktopFrameManager.SetNormalPosition(rect, !commandlineWindowstate, switchMaximizedAfterStartup);
          }
        }
      }
      else
      {
        // In this branch state still holds its Maximized default, so the frame gets the system's
        // maximum track size at -10000,-10000, outside the visible screen area.
        rect = state == FormWindowState.Maximized
          ? new Rectangle(-10000, -10000, SystemInformation.MaxWindowTrackSize.Width, SystemInformation.MaxWindowTrackSize.Height)
          : new Rectangle(rect.Top - 10000, rect.Left - 10000, rect.Width, rect.Height);

        ((IDesktopFrameManager)_desktopFrameManager).Top = rect.Top;
        ((IDesktopFrameManager)_desktopFrameManager).Left = rect.Left;
        ((IDesktopFrameManager)_desktopFrameManager).Width = rect.Width;
        ((IDesktopFrameManager)_desktopFrameManager).Height = rect.Height;
      }

      // RestoreLayout is re-read from the persisted options, else from the Desktop node, and takes
      // effect at the next SetUpGUI call and for the RestoreLayout property.
      if (xmlDoc.FindChild(Nodes.RestoreLayout) != null)
      {
        _restoreLayout = xmlDoc.GetChildContent(Nodes.RestoreLayout) == "1";
      }
      else if (_desktopNode.FindChild(Nodes.RestoreLayout) != null)
      {
        _restoreLayout = _desktopNode.GetChildContent(Nodes.RestoreLayout) == "1";
      }

      _desktopFrameManager.IgnoreUpdate = false;
    }

    /// <summary>
    /// get a desktop frame
    /// </summary>
    /// <param name="desktopFrameManager"></param>
    public void Initialize(DFLDesktopFrameManager desktopFrameManager)
    {
      // Must run before LoadConfigurationSettings and SetUpGUI, which use the frame manager and
      // Desktop node without null checks.
      _desktopFrameManager = desktopFrameManager;

      if (_desktopNode == null)
      {
        // Null nodes, left by a configuration without Desktop or FileSettings elements, are
        // replaced with empty documents so later lookups have an object to call.
        _desktopNode = new XmlDoc.Xml();
      }

      if (_fileSettingsNode == null)
      {
        _fileSettingsNode = new XmlDoc.Xml();
      }

      // Every later culture change is written to the persistence manager by UICultureChanged.
      GlobalResourceManager.GetInstance().UICultureChanged += UICultureChanged;

      string cult = GetCommand("Culture");

      // A "Culture" command-line argument that loads returns early, skipping the persisted
      // culture; one that fails shows a message and falls through to the persisted culture.
      if (!string.IsNullOrEmpty(cult))
      {
        if (ChangeUICulture(cult))
        {
          return;
        }
      }

      string xmlInfo = persistenceManager.RestoreXMLInfo(_cultureGUID);

      if (xmlInfo != string.Empty)
      {
        // The stored text looks like <UICulture>de-DE</UICulture>. MoveToContent moves to that
        // element and ReadInnerXml returns "de-DE". External resolution is off because XmlResolver
        // is null.
        StringReader stringReader = new StringReader(xmlInfo);
        XmlTextReader xmlTextReader = new XmlTextReader(stringReader);
        xmlTextReader.XmlResolver = null;

        xmlTextReader.MoveToContent();

        string cultureInfo = xmlTextReader.ReadInnerXml();

        if (!string.IsNullOrEmpty(cultureInfo))
        {
          ChangeUICulture(cultureInfo);
        }
      }
    }

    /// <summary>
    /// IsCultureAvailable
    /// </summary>
    /// <param name="cultureToBeChecked"></param>
    /// <returns>true if it is available</returns>
    private static bool IsCultureAvailable(CultureInfo cultureToBeChecked)
    {
      // Tries the satellite assembly for the exact culture, then for its two-letter neutral
      // culture. Only FileNotFoundException is caught, and true means either lookup found an
      // assembly.
      Assembly thisAssembly = null;

      try
      {
        thisAssembly = Assembly.GetExecutingAssembly().GetSatelliteAssembly(cultureToBeChecked);
      }
      catch (FileNotFoundException)
      {
        try
        {
          CultureInfo ci = new CultureInfo(cultureToBeChecked.TwoLetterISOLanguageName);
          thisAssembly = Assembly.GetExecutingAssembly().GetSatelliteAssembly(ci);
        }
        catch (FileNotFoundException)
        {
          // no satellite assembly for the neutral culture either
        }
      }

      if (thisAssembly == null)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// UICultureChanged
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void UICultureChanged(object sender, UICultureChangedEventArgs args)
    {
      // The current culture name is written, e.g. "de-DE" becomes <UICulture>de-DE</UICulture>,
      // for Initialize to restore on the next start.
      const string tag = "UICulture";
      string result = "<" + tag + ">";

      result += GlobalResourceManager.GetInstance().CurrentUICulture.ToString();

      result += "</" + tag + ">";

      persistenceManager.SaveXMLInfo(_cultureGUID, result);
    }
    #endregion

    #region Misc Methods/Helpers used in Loading

    /// <summary>
    /// Loads the configuration file and, if requested, the loading sequence files
    /// </summary>
    /// <exception cref="XMLValidationException"></exception>
    private void LoadAndValidateXMLSchemaFiles(bool processLoadingSequences)
    {
      long id = 0;

      if (PerformanceManager.IsInitialized)
      {
        id = PerformanceManager.GetInstance().Start(_performanceArea, _performanceCategory, "LoadAndValidateXMLSchemaFiles", "#1");
      }

      // The schema set is published through DFLFrameWindow.XMLSchemaSet after the configuration
      // has been loaded.
      XmlSchemaSet set = new XmlSchemaSet();
      try
      {
        if (PerformanceManager.IsInitialized)
        {
          PerformanceManager.GetInstance().Stop(id);
          id = PerformanceManager.GetInstance().Start(_performanceArea, _performanceCategory, "LoadAndValidateXMLSchemaFiles", "#2");
        }

        if (PerformanceManager.IsInitialized)
        {
          PerformanceManager.GetInstance().Stop(id);
          id = PerformanceManager.GetInstance().Start(_performanceArea, _performanceCategory, "LoadAndValidateXMLSchemaFiles", "#3");
        }

        string configFile = _configXMLFile;

        _configurationFile = new XmlDoc.Xml();

        // MinValue is kept when the file is not loaded, so the persisted options are never erased
        // for being older in that case.
        DateTime configurationFileModifyTime = DateTime.MinValue;

        if (configFile != null && File.Exists(configFile))
        {
          try
          {
            _configurationFile.LoadXmlFile(configFile);
            // After a successful load the field holds the root element, so the Desktop and
            // FileSettings lookups below search the root's children.
            _configurationFile = _configurationFile.GetRoot();

            // Determine last modified time of the config file
            configurationFileModifyTime = File.GetLastWriteTime(configFile);
          }
          catch (XmlException exception)
          {
            // A malformed file shows the XML error dialog and continues with the subclass's
            // default settings XML; other errors are reported and also fall back to the defaults.
            ShowXmlException(exception);

            // set default values
            _configurationFile.LoadXml(GetDefaultSettingsXML());
          }
          catch (Exception exc)
          {
            ExceptionReport.DoReport(exc);

            // set default values
            _configurationFile.LoadXml(GetDefaultSettingsXML());
          }
        }
        else
        {
          // set default values
          _configurationFile.LoadXml(GetDefaultSettingsXML());
        }

        if (_configurationFile != null)
        {
          _desktopNode = _configurationFile.FindChild(Nodes.Desktop);
          _fileSettingsNode = _configurationFile.FindChild(Nodes.FileSettings);

          // The FileSettings node's PersistenceManagerFile Name attribute overrides this default
          // name.
          _persistenceManagerFileName = DFLFrameWindow.DesktopConfigurationName + "PMF.xml";

          if (_fileSettingsNode != null)
          {
            XmlDoc.Xml node = _fileSettingsNode.FindChild("PersistenceManagerFile");

            if (node != null)
            {
              _persistenceManagerFileName = node.GetAttrValue("Name");
            }
          }

          // The file name is set here, before any persisted value is restored, so every later read
          // and write uses this file.
          persistenceManager.FileName = _persistenceManagerFileName;

          if (_desktopNode != null && _desktopNode.FindChild(Nodes.ProcessLoadingSequenceFiles) != null)
          {
            string node = _desktopNode.GetChildContent(Nodes.ProcessLoadingSequenceFiles);

            if (node == "0")
            {
              processLoadingSequences = false;
            }
          }

          // File.GetLastWriteTime returns a very early time for a missing file. So a configuration
          // file modified after the persistence file, or with no persistence file yet, erases the
          // persisted options, and LoadConfigurationSettings rebuilds them from the Desktop node.
          DateTime persistenceLastWriteTime = File.GetLastWriteTime(persistenceManager.FileName);

          // if the config file was modifed last, the persisted settings are considered outdated and will be erased.
          if (configurationFileModifyTime > persistenceLastWriteTime)
          {
            persistenceManager.EraseXMLInfo(_persistGuid);
          }
        }

        if (PerformanceManager.IsInitialized)
        {
          PerformanceManager.GetInstance().Stop(id);
          id = PerformanceManager.GetInstance().Start(_performanceArea, _performanceCategory, "LoadAndValidateXMLSchemaFiles", "#7");
        }

        DFLFrameWindow.XMLSchemaSet = set;

        if (PerformanceManager.IsInitialized)
        {
          PerformanceManager.GetInstance().Stop(id);
          id = PerformanceManager.GetInstance().Start(_performanceArea, _performanceCategory, "LoadAndValidateXMLSchemaFiles", "#8");
        }

        // Runs after the persistence file name is set; its load errors reach the catch blocks
        // below.
        if (processLoadingSequences)
        {
          ParseLoadSequenceFile();
        }

        if (PerformanceManager.IsInitialized)
        {
          PerformanceManager.GetInstance().Stop(id);
        }
      }
      catch (XmlException exception)
      {
        // Malformed XML only shows the error dialog, and construction continues with whatever was
        // loaded. A missing file shows a message box and is rethrown; any other error is wrapped
        // in XMLValidationException.
        ShowXmlException(exception);
      }
      catch (FileNotFoundException exception)
      {
        MessageBox.Show(exception.Message, GetMessageBoxTitle(), MessageBoxButtons.OK, MessageBoxIcon.Stop);
        throw new FileNotFoundException(exception.Message, exception.InnerException);
      }
      catch (Exception exception)
      {
        throw new XMLValidationException(exception);
      }
    }

    private void ShowXmlException(XmlException exception)
    {
      // if parsing services return errors, the external exceptions wrap errors (detail info) 
      // in InnerException. The local XmlException may be the part of the service parsing exception.
      // In this case we need the InnerException because it contains more information (detail info).
      XmlException exc = exception.InnerException as XmlException ?? exception;

      // The explicit owner wins, then the frame window once a frame manager is known; otherwise
      // the dialog has no owner.
      Form owner = _errorsDialogOwner ?? (_desktopFrameManager != null ? _desktopFrameManager.FrameWindow : null);

      XmlParsingErrors.ShowErrorMessageBox(owner, exc);
    }

    private static string GetMessageBoxTitle()
    {
      // The title stays empty when no frame manager service is registered, so this also works
      // before Initialize.
      string title = string.Empty;

      IDesktopFrameManager dfm = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;

      if (dfm != null)
      {
        title = dfm.MessageBoxTitle;
      }

      return title;
    }

    /// <summary>
    /// Parses the loading sequence XML file and adds the file, if found, to the additional configuration file list.
    /// </summary>
    /// <exception cref="DDPApplicationException"></exception>
    private void ParseLoadSequenceFile()
    {
      // The specific sequence file is looked up in the configuration directory;
      // DDP.LoadingSequence.xml replaces it only when it is missing and the default configuration
      // is in use.
      FileInfo loadSequenceFile = new FileInfo(Path.Combine(_configDirectory, _specificLoadingSequenceFile));
      string configDir = _configDirectory;

      if (!loadSequenceFile.Exists && DFLFrameWindow.StartedWithDefaultConfiguration)
      {
        loadSequenceFile = new FileInfo(_loadSequenceXMLFile);
      }

      if (loadSequenceFile.Exists)
      {
        DirectoryInfo dirInfo = new DirectoryInfo(configDir);
        string dirName = dirInfo.FullName;

        XmlDoc.Xml xmlDoc = new XmlDoc.Xml();
        xmlDoc.LoadXmlFile(loadSequenceFile.FullName);

        XmlDoc.Xml rootNode = xmlDoc.GetRoot();
        
        // Each file element under the root is handled in document order. For name="A.xml" the path
        // is the configuration directory, a backslash and "A.xml". Missing files are skipped
        // without a message.
        for (int i = 0; i < rootNode.NumChildrenHavingTag("file"); ++i)
        {
          string fileName = dirName + "\\" + rootNode.GetNthChildWithTag("file", i).GetAttrValue("name");
          
          FileInfo file = new FileInfo(fileName);
          if (file.Exists)
          {
            // The path is recorded after loading, so the pattern searches below skip files with
            // the same name; a load error propagates to the constructor's catch blocks.
            ProcessFile(file.FullName);

            _processedFiles.Add(file.FullName);
          }
        }
      }

      // The pattern searches run even when no loading-sequence file was found.
      ProcessRemainingSequenceFiles();
    }

    /// <summary>
    /// Reads the given configuration files unless a file with the same name has already been processed
    /// </summary>
    /// <param name="fileList">List of files</param>
    /// <exception cref="XMLValidationException"></exception>
    private void ProcessFiles(IEnumerable<string> fileList)
    {
      foreach (string file in fileList)
      {
        bool processFile = false;

        // Names are compared lower-cased and without directories, so "X.xml" in the user
        // configuration directory is skipped once "x.xml" from the configuration directory has
        // been loaded.
        string fullFilePathLower = Path.GetFileName(file.ToLower());

        foreach (string filePath in _processedFiles)
        {
          string fileNameLower = Path.GetFileName(filePath.ToLower());

          if (fullFilePathLower.CompareTo(fileNameLower) == 0)
          {
            // file already in processed files list, means don't touch this file
            processFile = true;
            break;
          }
        }

        // processFile being true means the name was already loaded, so the file is skipped;
        // otherwise it is loaded and its path recorded.
        if (!processFile)
        {
          ProcessFile(file);

          _processedFiles.Add(file);
        }
      }
    }

    private void ProcessFile(string fileName)
    {
      // Unlike the main configuration, the whole document is stored without taking its root
      // element.
      XmlDoc.Xml xmlDoc = new XmlDoc.Xml();

      xmlDoc.LoadXmlFile(fileName);

      _sequencedApplicationConfigurationFiles.Add(xmlDoc);
    }

    /// <summary>
    /// Processes additional loading sequence files found in the configuration and user configuration directories
    /// </summary>
    /// <exception cref="XMLValidationException"></exception>
    private void ProcessRemainingSequenceFiles()
    {
      // The configuration directory is searched before the user configuration directory, so with
      // the name check in ProcessFiles, a configuration-directory file wins over a user file with
      // the same name.
      string configDir = _configDirectory;

      ProcessRemainingSequenceFiles(configDir);

      IConfigurationFileManager cfm = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;

      if (cfm == null)
      {
        throw new DDPApplicationException("IConfigurationFileManager not available !");
      }

      configDir = cfm.UserConfigDirectoryPath;

      ProcessRemainingSequenceFiles(configDir);
    }

    private void ProcessRemainingSequenceFiles(string path)
    {
      // A null or empty directory, such as a missing user configuration path, is skipped.
      if (path == null || string.IsNullOrEmpty(path))
      {
        return;
      }

      // The built-in DDP.LoadingSequenceFor*.xml pattern is searched only with the default
      // configuration; the specific pattern is searched whenever it is non-empty, and both can run
      // on the same directory.
      if (DFLFrameWindow.StartedWithDefaultConfiguration)
      {
        string[] files = FindFiles(path, "DDP.LoadingSequenceFor*.xml");

        if (files != null)
        {
          ProcessFiles(files);
        }
      }

      if (_specificLoadingSequenceForFileWildcard != string.Empty)
      {
        string[] files = FindFiles(path, _specificLoadingSequenceForFileWildcard);

        if (files != null)
        {
          ProcessFiles(files);
        }
      }
    }

    /// <summary>
    /// Returns a string holding the currently thrown exceptions, separated by newline chars (\n).
    /// </summary>
    /// <returns></returns>
    public static string BuildXMLValidationExceptionList()
    {
      // Each key is prefixed with "\n", so keys "a" and "b" give "\na\nb" in Hashtable order,
      // which is not defined; with no entries the result is an empty string.
      IDictionaryEnumerator enumerator = validationErrors.GetEnumerator();
      string exceptionList = string.Empty;

      while (enumerator.MoveNext())
      {
        exceptionList = exceptionList + "\n" + enumerator.Key;
      }

      return exceptionList;
    }

    #endregion

    #region Events

    /// <summary>
    /// AskOnClose
    /// </summary>
    public event EventHandler AskOnCloseChanged;

    /// <summary>
    /// RestoreLayoutChanged
    /// </summary>
    public event EventHandler RestoreLayoutChanged;

    /// <summary>
    /// FireAskOnCloseChanged
    /// </summary>
    protected void FireAskOnCloseChanged()
    {
      // Raised only by SavedEventHandler when the persisted value differs from the field, with a
      // null sender and EventArgs.Empty.
      if (AskOnCloseChanged == null) return;

      EventArgs e = EventArgs.Empty;

      AskOnCloseChanged(null, e);
    }

    /// <summary>
    /// FireRestoreLayoutChanged
    /// </summary>
    protected void FireRestoreLayoutChanged()
    {
      if (RestoreLayoutChanged == null) return;

      EventArgs e = EventArgs.Empty;

      RestoreLayoutChanged(null, e);
    }

    #endregion

    #region Helpers

    private void SaveConfigSettingsAsDefault()
    {
      // Stores the settings built from the Desktop node under the defaults key, overwriting any
      // earlier snapshot.
      XmlDoc.Xml xmlCurrent = GetCurrentSettingsXml();

      persistenceManager.SaveXMLInfo(_defaultValuesGuid, xmlCurrent.GetXml());
    }

    /// <summary>
    /// GetOptionsSettingsXml
    /// </summary>
    /// <returns></returns>
    private XmlDoc.Xml GetCurrentSettingsXml()
    {
      // Builds an OptionsSettings document from the Desktop node, using current field values where
      // an element is missing. For example, a Desktop node without MDIStyle, with the field values
      // Maximized and false, gives <MDIStyle defaultMDIWindowState="Maximized">0</MDIStyle>.
      StringBuilder xml = new StringBuilder();

      xml.Append("<OptionsSettings>");

      if (_desktopNode.FindChild(Nodes.XPStyle) != null)
      {
        xml.Append(@"<XPStyle>").
            Append(_desktopNode.GetChildContent(Nodes.XPStyle)).
            Append(@"</XPStyle>");
      }
      else
      {
        // Without an XPStyle element the options get style "3".
        xml.Append(@"<XPStyle>3</XPStyle>");
      }

      if (_desktopNode.FindChild(Nodes.MDIStyle) != null)
      {
        xml.Append(@"<MDIStyle");

        if (_desktopNode.FindChild(Nodes.MDIStyle).GetAttrValue(Attributes.MdiWindowState) != string.Empty)
        {
          xml.Append(" defaultMDIWindowState=\"").
              Append(_desktopNode.FindChild(Nodes.MDIStyle).GetAttrValue(Attributes.MdiWindowState)).
              Append("\"");
        }

        xml.Append(@">").
            Append(_desktopNode.GetChildContent(Nodes.MDIStyle)).
            Append(@"</MDIStyle>");
      }
      else
      {
        xml.AppendFormat("<MDIStyle defaultMDIWindowState=\"{0}\">{1}</MDIStyle>",
          _defaultMDIWindowState,
          _mdiStyle ? "1" : "0");
      }

      // WindowState, Position and DesktopIcon are copied only when present; they have no fallback
      // value.
      if (_desktopNode.FindChild(Nodes.WindowState) != null)
      {
        xml.Append(@"<WindowState>").
            Append(_desktopNode.GetChildContent(Nodes.WindowState)).
            Append(@"</WindowState>");
      }

      if (_desktopNode.FindChild(Nodes.Position) != null)
      {
        XmlDoc.Xml xmlNode = _desktopNode.FindChild(Nodes.Position);

        // All four Position attributes are written even when empty; SetUpGUI treats an empty top
        // as missing.
        xml.Append(@"<Position top='").
          Append(xmlNode.GetAttrValue(Attributes.Top)).
          Append(@"' left='").
          Append(xmlNode.GetAttrValue(Attributes.Left)).
          Append(@"' width='").
          Append(xmlNode.GetAttrValue(Attributes.Width)).
          Append(@"' height='").
          Append(xmlNode.GetAttrValue(Attributes.Height)).
          Append(@"'/>");
      }

      if (_desktopNode.FindChild(Nodes.AskOnClose) != null)
      {
        XmlDoc.Xml xmlNode = _desktopNode.FindChild(Nodes.AskOnClose);

        xml.Append(@"<AskOnClose>").
            Append(xmlNode.Content).
            Append(@"</AskOnClose>");
      }
      else
      {
        xml.AppendFormat("<AskOnClose>{0}</AskOnClose>",
          _askOnClose ? "1" : "0");
      }

      if (_desktopNode.FindChild(Nodes.RestoreLayout) != null)
      {
        XmlDoc.Xml xmlNode = _desktopNode.FindChild(Nodes.RestoreLayout);

        xml.Append(@"<RestoreLayout>").
            Append(xmlNode.Content).
            Append(@"</RestoreLayout>");
      }
      else
      {
        xml.AppendFormat("<RestoreLayout>{0}</RestoreLayout>",
          _restoreLayout ? "1" : "0");
      }

      if (_desktopNode.FindChild(Nodes.MenubarVisible) != null)
      {
        XmlDoc.Xml xmlNode = _desktopNode.FindChild(Nodes.MenubarVisible);

        xml.Append(@"<MenubarVisible>").
            Append(xmlNode.Content).
            Append(@"</MenubarVisible>");
      }
      else
      {
        xml.AppendFormat("<MenubarVisible>{0}</MenubarVisible>",
          _menuBarVisible);
      }

      if (_desktopNode.FindChild(Nodes.DesktopIcon) != null)
      {
        XmlDoc.Xml xmlNode = _desktopNode.FindChild(Nodes.DesktopIcon);

        xml.Append(@"<DesktopIcon>").
            Append(xmlNode.Content).
            Append(@"</DesktopIcon>");
      }

      xml.Append(@"</OptionsSettings>");

      XmlDoc.Xml options = new XmlDoc.Xml();
      // The text is parsed back so callers can serialize it with GetXml.
      options.LoadXml(xml.ToString());

      return options;
    }

    /// <summary>
    /// SaveOptionsSettingsXml
    /// </summary>
    private void SaveOptionsSettingsXml()
    {
      XmlDoc.Xml xmlCurrent = GetCurrentSettingsXml();

      // IgnoreUpdate is saved first and restored to its earlier value afterwards, not forced to
      // false.
      bool oldIgn = _desktopFrameManager.IgnoreUpdate;

      _desktopFrameManager.IgnoreUpdate = true;
      ((IPersistenceManager)persistenceManager).RemoveEventHandler(_persistGuid, new LayoutSavedEventHandler(SavedEventHandler));
      persistenceManager.SaveXMLInfo(_persistGuid, xmlCurrent.GetXml());
      ((IPersistenceManager)persistenceManager).AddEventHandler(_persistGuid, new LayoutSavedEventHandler(SavedEventHandler));
      _desktopFrameManager.IgnoreUpdate = oldIgn;
    }

    /// <summary>
    /// returns the default settings as a string
    /// </summary>
    protected virtual string GetDefaultSettingsXML()
    {
      // The base class supplies no defaults; subclasses override this with the XML loaded when the
      // configuration file is missing or unreadable.
      return null;
    }

    private void SavedEventHandler(object sender, LayoutSavedEventArgs args)
    {
      // Returns when there is no persistence manager or no stored options; otherwise only
      // non-empty AskOnClose and RestoreLayout values are applied.
      if (persistenceManager == null)
      {
        return;
      }

      string info = persistenceManager.RestoreXMLInfo(_persistGuid);

      if (info == string.Empty)
      {
        return;
      }

      XmlDoc.Xml xmlDoc = new XmlDoc.Xml();
      xmlDoc.LoadXml(info);

      bool value;

      if (xmlDoc.FindChild(Nodes.AskOnClose) != null && xmlDoc.GetChildContent(Nodes.AskOnClose) != string.Empty)
      {
        value = (xmlDoc.GetChildContent(Nodes.AskOnClose) == "1") ? true : false;

        // The field is updated and the event raised only on a real change, so saving unchanged
        // options raises nothing.
        if (value != _askOnClose)
        {
          _askOnClose = value;
          FireAskOnCloseChanged();
        }
      }

      if (xmlDoc.FindChild(Nodes.RestoreLayout) != null && xmlDoc.GetChildContent(Nodes.RestoreLayout) != string.Empty)
      {
        value = (xmlDoc.GetChildContent(Nodes.RestoreLayout) == "1") ? true : false;

        if (value != _restoreLayout)
        {
          _restoreLayout = value;
          FireRestoreLayoutChanged();
        }
      }
    }

    private void ReadDefaultValues()
    {
      try
      {
        // For AskOnClose the order is the "askonclose" command-line argument, then a non-empty
        // persisted value, then the Desktop node. RestoreLayout has no command-line override.
        string info = persistenceManager.RestoreXMLInfo(_persistGuid);
        XmlDoc.Xml xmlDoc = new XmlDoc.Xml();

        if (info != string.Empty)
        {
          xmlDoc.LoadXml(info);
        }

        string result = GetCommand("askonclose");

        if (result != null)
        {
          _askOnClose = result == "1";
        }
        else if (info != string.Empty && xmlDoc.GetChildContent(Nodes.AskOnClose) != string.Empty)
        {
          _askOnClose = xmlDoc.GetChildContent(Nodes.AskOnClose) == "1";
        }
        else if (_desktopNode.FindChild(Nodes.AskOnClose) != null)
        {
          _askOnClose = _desktopNode.GetChildContent(Nodes.AskOnClose) == "1";
        }

        // Evaluation of command line parameter for titlebar string
        result = GetCommand("titlebartext");

        if (result != null)
        {
          _titlebarText = result;
        }
        else if (_desktopNode.FindChild(Nodes.TitlebarText) != null)
        {
          _titlebarText = _desktopNode.GetChildContent(Nodes.TitlebarText);
        }

        // Evaluation of command line parameter for first part of titlebar string
        result = GetCommand("titlebarfirstpartoftext");

        if (result != null)
        {
          _titlebarFirstPartOfText = result;
        }
        else if (_desktopNode.FindChild(Nodes.TitlebarFirstPartOfText) != null)
        {
          _titlebarFirstPartOfText = _desktopNode.GetChildContent(Nodes.TitlebarFirstPartOfText);
        }

        if (info != string.Empty && xmlDoc.GetChildContent(Nodes.RestoreLayout) != string.Empty)
        {
          _restoreLayout = xmlDoc.GetChildContent(Nodes.RestoreLayout) == "1";
        }
        else if (_desktopNode.FindChild(Nodes.RestoreLayout) != null)
        {
          _restoreLayout = _desktopNode.GetChildContent(Nodes.RestoreLayout) == "1";
        }

        if (_desktopNode.FindChild(Nodes.ClosePanelService) != null)
        {
          _closePanelService = _desktopNode.GetChildContent(Nodes.ClosePanelService) == "1";
        }

        if (_desktopNode.FindChild(Nodes.DesktopHelpFileName) != null)
        {
          _helpFileName = _desktopNode.GetChildContent(Nodes.DesktopHelpFileName);
        }

        // The flag is set last, so any failure above leaves it false and the next property read
        // tries again.
        _defaultValuesRead = true;
      }
      catch (Exception)
      {
        // On any failure, the persisted options are erased and the Desktop node is emptied before
        // the exception is rethrown, so a retry sees neither the stored options nor the configured
        // Desktop values.
        persistenceManager.EraseXMLInfo(_persistGuid);
        _desktopNode = new XmlDoc.Xml();
        throw;
      }
    }
    #endregion
  }
}
