using System;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Collections.Specialized;
using System.Configuration;
using System.Reflection;
using System.Xml.Schema;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.BaseUtils.ActivateApplication;

using Callalor.DDP.DesktopObjects.Factory;
using Callalor.DDP.XmlDoc;
using Callalor.DDP.DesktopFoundationLayer.FrameWindow;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;

namespace Callalor.DDP.DesktopFoundationLayer
{
	#region DFLConfigurationFileManager
	/// <summary>
	/// This class provides an interface for configuration services.
	/// The services provided currently are, 
	/// Provide Configuration directory,
	/// Provide Work directory,
	/// Provide AppSettings 
	/// </summary>
	public class DFLConfigurationFileManager : IConfigurationFileManager
	{
		#region Public
		/// <summary>
		/// The default file name for XML with application settings
		/// </summary>
		private const string AppSettingsXmlDefaultFileName = "DDP.AppSettings.xml";

		/// <summary>
		/// The application settings user directory
		/// </summary>
		private const string AppSettingUserConfig = "userDirectoryPath";

		/// <summary>
		/// Application's root folder in All User Folder
		/// </summary>
		private const string AppName = "ddpApplicationDirectory";
		/// <summary>
		/// Application's default root folder in All User Folder
		/// </summary>
		private const string DefaultNameDDP = "DDP";

		/// <summary>
		/// Config sub folder name
		/// </summary>
		private const string ConfigPath = "Config";

		/// <summary>
		/// User sub folder name
		/// </summary>
		private const string UserPath = "User";

		/// <summary>
		/// Layout sub folder name
		/// </summary>
		private const string LayoutPath = "Layouts";

		/// <summary>
		/// Instance sub folder name
		/// </summary>
		private const string DesktopsPath = "Desktops";

		/// <summary>
		/// Log sub folder name
		/// </summary>
		private const string LogPath = "Logs";

		/// <summary>
		/// Library sub folder name
		/// </summary>
		private const string LibraryPath = @"AddOn\Library";

		/// <summary>
		/// Help sub folder name
		/// </summary>
		private const string HelpPath = "help";

		#endregion

		#region Private

		/// <summary>
		/// table for keep AppSettings
		/// </summary>
		private StringDictionary _appSettingsTable;

		/// <summary>
		/// netAppSetting file name
		/// </summary>
		private string _appSettingsXmlFile;
		/// <summary>
		/// local data file path
		/// </summary>
		private string _localAppDir = null;

		/// <summary>
		/// common data file path
		/// </summary>
		private string _commonAppDir = null;

		/// <summary>
		/// user defined configuration data file path
		/// </summary>
		private string _userConfigDir = null;

		/// <summary>
		/// DDP config file path
		/// </summary>
		private string _configDir = null;


		/// <summary>
		/// The library for third party application
		/// </summary>
		private string _libraryAppDir = null;

		/// <summary>
		/// local help file path
		/// </summary>
		private string _helpDir = null;

		/// <summary>
		/// current language string
		/// </summary>
		private static string _langExt;

		/// <summary>
		/// flag determining if application settings are available
		/// </summary>
		private bool _isAppSettingsAvailable;

		/// <summary>
		/// flag determining if application settings are available
		/// </summary>
		public bool IsAppSettingsAvailable
		{
			get
			{
				return _isAppSettingsAvailable;
			}
		}
		private string _cachedBinPath = string.Empty;
		#endregion

		#region public functions
		/// <summary>
		/// Configuration file constructor
		/// </summary>
		/// <param name="appSettingsXmlFile">Application settings Xml file</param>
		public DFLConfigurationFileManager(string appSettingsXmlFile)
		{
			_appSettingsXmlFile = appSettingsXmlFile;
			// The service is registered before any path is built, so other components can query it
			// even when path setup returns early.
			ServiceManager.GetInstance().RegisterService(ConfigurationFileManagerService.GUID, this);
            if (!GetPaths())
            {
                return;
            }
            // Reached only when GetPaths succeeds; it always returns true here, so the working
            // directory is always set to the folder of the DesktopObjectFactory assembly.
            ActivateApplicationHelper.WorkingDirectory = _cachedBinPath;
        }

		/// <summary>
		/// Gets the path of application's config directory depending on user entry
		/// </summary>
		/// <returns></returns>
		private string GetUserPathFromApplicationSettings()
		{
			string path = ((IConfigurationFileManager)this).GetAppSetting(AppSettingUserConfig);
			if (! string.IsNullOrEmpty(path))
			{  //Change path, if path is used by application 
				//Replace special folders received from framework. 
				string[] names = Enum.GetNames(typeof(System.Environment.SpecialFolder));
				string pattern;
				string replace;
				foreach (string name in names)
				{
					// Stops scanning special folder names once no placeholder brace remains in the
					// path, e.g. "{MyDocuments}\DDP" becomes the user's Documents folder plus
					// "\DDP" and the rest of the loop is skipped.
					if (path.IndexOf("{") == -1)
					{
						break;
					}
					// The doubled braces produce literal braces, so for the name "ApplicationData"
					// the pattern is "{ApplicationData}"; the match is case-sensitive even though
					// Enum.Parse below ignores case.
					pattern = System.String.Format("{{{0}}}", name);
					replace = System.Environment.GetFolderPath(
						(Environment.SpecialFolder)Enum.Parse(typeof(Environment.SpecialFolder), name, true)
						);
					path = path.Replace(pattern, replace);
				}
			}
			return path;
		}

		/// <summary>
		/// This gets called when the 'UICultureChanged' event is raised.
		/// </summary>
		/// <param name="sender">The GlobalResourceManager instance.</param>
		/// <param name="args">The event arguments.</param>
		private static void UICultureChanged(object sender, UICultureChangedEventArgs args)
		{
			_langExt = args.UICultureInfo.TwoLetterISOLanguageName;
		}

		/// <summary>
		/// Builds the path names for DesktopDataPath
		/// </summary>
		private bool GetPaths()
		{
			//Subscribe to the UICultureChangedEvent in order to set the correct _langExt variable
			GlobalResourceManager.GetInstance().UICultureChanged += new UICultureChangedHandler(UICultureChanged);

			DesktopObjectFactory objFactory;

			//The cachedBinPath should be set only once when this method is called for the first time. Since,
			//cachedBinPath is set when GetPaths() is called, we can safely say that the flag can check for the emptyness
			//of _cachedBinPath
			if (string.IsNullOrEmpty(_cachedBinPath))
			{
				objFactory = DesktopObjectFactory.Instance;
				string location = objFactory.GetType().Assembly.Location;
                _cachedBinPath = Path.GetDirectoryName(location);
			}
			string dir = GetConfigDirectory();
			// Settings are loaded last; every later lookup of the user or common directory reads
			// them through GetAppSetting.
			LoadAppSettings(dir);
			return true;
		}

		/// <summary>
		/// Gets the current config directory path
		/// </summary>
		/// <returns></returns>
		private string GetConfigDirectory()
		{
			//According to the new requirements the config and bin are the same directory
			string configPath = string.Empty;
			if (String.IsNullOrEmpty(configPath))
			{
				configPath = Path.Combine(_cachedBinPath, ConfigPath);
			}
			return configPath;
		}

		/// <summary>
		/// Gets User config directory
		/// </summary>
		/// <returns></returns>
		private string GetUserConfigDirectory()
		{
			//Get user config dir path from XML
			string dir = ((IConfigurationFileManager)this).UserDirectoryPath;
			dir = Path.Combine(dir, ConfigPath);
			return dir;
		}

		/// <summary>
		/// Gets third party library directory
		/// </summary>
		/// <returns></returns>
		private static string GetLibraryAppDirectory()
		{
			//This folder has only files loaded on demand by a third party product
			//the path is common for all users

			string libDirPath = string.Empty;
			if (String.IsNullOrEmpty(libDirPath))
			{
				libDirPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				libDirPath = Path.Combine(libDirPath, LibraryPath);
			}
			return libDirPath;
		}

		/// <summary>
		/// Gets help file directory
		/// </summary>
		/// <returns></returns>
		private static string GetHelpAppDirectory()
		{
			//This folder has only help files
			//the path is common for all users

			string helpDirPath = string.Empty;
			if (String.IsNullOrEmpty(helpDirPath))
			{
				helpDirPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				helpDirPath = Path.Combine(helpDirPath, HelpPath);
				// If no UICultureChanged event has fired yet, _langExt is still null and
				// Path.Combine returns the help folder without a language subfolder.
				helpDirPath = Path.Combine(helpDirPath, _langExt);
			}
			return helpDirPath;
		}

		/// <summary>
		/// Gets config files directory common for all users
		/// </summary>
		/// <returns></returns>
		private string GetCommonAppDirectory()
		{
			//Config folder has all config and layout files except user specific
			//the path is common for all users

			string commonConfigDirPath = string.Empty;
			if (String.IsNullOrEmpty(commonConfigDirPath))
			{

				// The "ddpApplicationDirectory" setting names the root folder under the all-users
				// data folder, and "DDP" is used when it is absent or empty.
				string mainFolder = ((IConfigurationFileManager)this).GetAppSetting(AppName);
				if (string.IsNullOrEmpty(mainFolder))
				{
					mainFolder = DefaultNameDDP;
				}

				commonConfigDirPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
				commonConfigDirPath = Path.Combine(commonConfigDirPath, mainFolder);
			}
			return commonConfigDirPath;
		}

		private string GetLocalAppDirectory()
		{
			//Gets user data directory (log files + user files: sd overview, plcdata overview)
			string localConfigDirPath = string.Empty;
            if (String.IsNullOrEmpty(localConfigDirPath))
            {

                string mainFolder = ((IConfigurationFileManager)this).GetAppSetting(AppName);
                if (string.IsNullOrEmpty(mainFolder))
                {
                    mainFolder = DefaultNameDDP;
                }

                localConfigDirPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                localConfigDirPath = Path.Combine(localConfigDirPath, mainFolder);
            }
            return localConfigDirPath;
		}

		/// <summary>
		/// Loads AppSettings from XML
		/// </summary>
		/// <param name="dir"></param>
		private void LoadAppSettings(string dir)
		{
			// The flag starts true and is cleared only when reading the XML throws, so an absent
			// file name still reports the settings as available.
			_isAppSettingsAvailable = true;

			string xmlFile = Path.Combine(dir, AppSettingsXmlDefaultFileName);

			// When the application started with its default configuration and the default file
			// exists in dir, that file replaces the name passed to the constructor.
			if (File.Exists(xmlFile) == true && DFLFrameWindow.StartedWithDefaultConfiguration)
				_appSettingsXmlFile = AppSettingsXmlDefaultFileName;
			else if (string.IsNullOrEmpty(_appSettingsXmlFile))
				return;
			else
				xmlFile = Path.Combine(dir, _appSettingsXmlFile);

			XmlTextReader r;
			try
			{
				r = new XmlTextReader(xmlFile);
				// Clearing the resolver stops the reader from fetching external DTDs or entities
				// referenced by the file.
				r.XmlResolver = null;
				while(r.Read())
				{
					if(r.NodeType == XmlNodeType.Element && r.HasAttributes)
					{
						if(r.Name.CompareTo("AppSetting")==0)
						{
							// If an attribute is missing, the reader stays on the previous node,
							// so the empty-value check below filters out most incomplete entries.
							r.MoveToAttribute("key");
							string key = r.Value;
							r.MoveToAttribute("value");
							string val = r.Value;
							if(!String.IsNullOrEmpty(key) && !String.IsNullOrEmpty(val))
							{
								if(_appSettingsTable == null)
									_appSettingsTable = new StringDictionary();
								key = Xml.ReplaceCompanyText(key);
								val = Xml.ReplaceCompanyText(val);
								// StringDictionary.Add throws on a duplicate key; the catch below
								// then ends loading with the settings read so far and marks them
								// unavailable.
								_appSettingsTable.Add(key,val);
							}
							// Moves back from the attribute to the element so the next Read
							// continues in document order.
							r.MoveToElement();
						}
					}
				}

			}
			catch(Exception e)
			{
				System.Diagnostics.Trace.WriteLine("Error AppSettings XML: " + e.Message);
				_isAppSettingsAvailable = false;
			}
		}

		/// <summary>
		/// Checks whether the file resource exist or not given the file path link
		/// OR directory exists with in a file path link 
		/// OR if a file is the only resource in a file path link
		/// </summary>
		/// <param name="configFile"></param>
		/// <param name="fileName"></param>
		/// <returns></returns>
		private static string CheckFileOrDirectoryExistence(string configFile, string fileName)
		{
			if (!String.IsNullOrEmpty(configFile))
			{

                // Resource instead of External file
                if (configFile.StartsWith("res://"))
                {
                    return configFile;
                }

                if (! string.IsNullOrEmpty(fileName))
                {
                    // Resource instead of External file
                    if (fileName.StartsWith("res://"))
                    {
                        return fileName;
                    }
                    // With a file name, only an existing file counts; without one, configFile
                    // itself may be an existing directory or file.
                    configFile = Path.Combine(configFile, fileName);
					var fi = new FileInfo(configFile);
					if (fi.Exists == true)
						return configFile;
				}
				else
				{
					var di = new DirectoryInfo(configFile);
					if (di.Exists)
					{
						return configFile;
					}
					var fi = new FileInfo(configFile);
					if (fi.Exists == true)
					{
						return configFile;
					}
				}
			}
			return null;

        }
		#endregion

		#region IConfigurationFileManager Members

		XmlSchemaSet IConfigurationFileManager.XmlSchemaSet
		{
			get
			{
				return DFLFrameWindow.XMLSchemaSet;
			}
		}

		string IConfigurationFileManager.ConfigDirectoryPath
		{
			get
			{
				// Computed once and cached; an empty result would be recomputed on the next call.
				if (String.IsNullOrEmpty(_configDir))
				{
					_configDir = GetConfigDirectory();
				}
				return _configDir;
			}
		}

        string IConfigurationFileManager.SchemaDirectoryPath
        {
            get { return ((IConfigurationFileManager)this).ConfigDirectoryPath; }
        }

        string IConfigurationFileManager.BinPath
        {
            get { return _cachedBinPath; }
        }

		string IConfigurationFileManager.UserConfigDirectoryPath
		{
			get
			{
				// Cached after the first call, so changes to the "userDirectoryPath" setting are
				// not picked up afterwards.
				if (String.IsNullOrEmpty(_userConfigDir))
				{
					_userConfigDir = GetUserConfigDirectory();
				}
				return _userConfigDir;
			}
		}

		string IConfigurationFileManager.DesktopsDirectoryPath
		{
			get
			{
				string instDir = ((IConfigurationFileManager)this).UserConfigDirectoryPath;
				instDir = Path.Combine(instDir, DesktopsPath);
				return instDir;
			}
		}


		string IConfigurationFileManager.CurrentDesktopDirectoryPath
		{
			get
			{
				string instDir = ((IConfigurationFileManager)this).UserConfigDirectoryPath;
				// The result depends on the current desktop id, so it is rebuilt on every call
				// instead of being cached.
				instDir = Path.Combine(
					Path.Combine(instDir, DesktopsPath),
					MultiDesktopServiceInstancesManager.GetCurrentDesktopId()
					);
				return instDir;
			}
		}


		string IConfigurationFileManager.LayoutDirectoryPath
		{
			get
			{
				string responsePath = ((IConfigurationFileManager)this).UserConfigDirectoryPath;
				responsePath = Path.Combine(
					Path.Combine(responsePath, DesktopsPath),
					MultiDesktopServiceInstancesManager.GetCurrentDesktopId()
					);
				responsePath = Path.Combine(responsePath, LayoutPath);
				return responsePath;
			}
		}

		string IConfigurationFileManager.LayoutDirectory
		{
			get { return LayoutPath; }
		}

		string IConfigurationFileManager.UserDirectoryPath
		{
			get
			{
				//Get User Directory Path from XML
				string userPath = GetUserPathFromApplicationSettings();
				// Without a "userDirectoryPath" setting, user data lives in a "User" folder next
				// to the binaries.
				if (string.IsNullOrEmpty(userPath))
				{
                    userPath = Path.Combine(_cachedBinPath, UserPath);
				}
				return userPath;
			}

		}

		string IConfigurationFileManager.GetAppSetting(string key)
		{
			string val = null;
			// The XML settings take precedence; the application's .config appSettings are
			// consulted only for keys missing there.
			if (_appSettingsTable != null && _appSettingsTable.Count > 0)
			{
				val = _appSettingsTable[key];
			}
			if (val == null)
			{
				//Hard coded in UsingFWSettings keep the catch
				try
				{
					// The return value is not used; the lookup below reads the static AppSettings,
					// and a malformed config file leaves val null instead of throwing.
					ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
					val = ConfigurationManager.AppSettings[key];
				}
				catch (ConfigurationErrorsException)
				{
				}
			}
			return val;
		}

		string IConfigurationFileManager.GetConfigurationFile(string fileName)
		{
			// The user configuration folder is searched first, so a user copy overrides the shared
			// one in the config directory.
			string layoutPath = ((IConfigurationFileManager)this).UserConfigDirectoryPath;
			layoutPath = CheckFileOrDirectoryExistence(layoutPath, fileName);
			if (!String.IsNullOrEmpty(layoutPath))
			{
				return layoutPath;
			}

			layoutPath = ((IConfigurationFileManager)this).ConfigDirectoryPath;
			layoutPath = CheckFileOrDirectoryExistence(layoutPath, fileName);
			if (!String.IsNullOrEmpty(layoutPath))
			{
				return layoutPath;
			}
			return null;
		}

		void IConfigurationFileManager.CheckAndCreateValidDirectory(string fileName)
		{
			// make sure that there is a valid destination folder for creating the file
			var di = new DirectoryInfo(fileName);
			// CreateDirectory also creates missing parent folders; the argument is treated as a
			// directory path, not a file path.
			if (!di.Exists)
			{
				Directory.CreateDirectory(fileName);
			}
			
		}

		#endregion
	}
	#endregion
}
