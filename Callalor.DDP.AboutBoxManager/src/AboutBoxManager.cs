using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Xml;
using System.Windows.Forms;
using System.Reflection;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.ActionsService;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopServices.AboutBoxManager;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Resources;

using ActionCategoryServiceGUIDS=Callalor.DDP.ActionCategoryService.GUIDS;
using Callalor.DDP.ActionCategoryService;
using Callalor.DDP.ApplicationBaseClasses;

namespace Callalor.DDP.AboutBoxManager
{
	/// <summary>
	/// Stellt den Menüeintrag und den Dialog der AboutBox bereit.
	/// </summary>
	public class AboutBoxManager : ApplicationFoundation , IAboutBoxManager
	{
		#region private member variables

		private bool										_configurationFilesStored;
		private readonly System.Collections.ArrayList		_componentInfos;
		private DDPAssemblyComponentInfo					_mainComponent;

		/// <summary>
		/// Resource Beschreibung für Sprachinformationen.
		/// </summary>
		protected AssemblyResourceDescription				resourceDescription;
		/// <summary>
		/// Resourcemanager für die AboutBox.
		/// </summary>
		private static ResourceManager						_resources;
		/// <summary>
		/// Static, so shared across all instances; cleared together with _resources when the UI
		/// culture changes.
		/// </summary>
		private static Hashtable							_resourcesCache;

		/// <summary>
		/// Gibt an, ob der Button "Datei Informationen" angezeigt werden soll.
		/// </summary>
		private bool										_showFileInfoButton;

		/// <summary>
		/// Gibt an ob der Button "Systeminformationen" angezeigt werden soll.
		/// </summary>
		private bool										_showSystemInfoButton;

		/// <summary>
		/// Applikationskonfiguration
		/// </summary>
		private IDesktopApplicationCreateInfo _appInfo;

		#endregion

		// 
		//  constructor
		//
		/// <summary>
		/// Creator of AboutBoxManager
		/// </summary>
		public AboutBoxManager ( ) : base("Callalor.DDP.AboutBoxManager.AboutBoxManager")
		{
			// just to identify this type
			fixedGUID		= "{9981B1C8-6B44-4aaf-91B7-8EDB22AFABF6}";
			_componentInfos	= new System.Collections.ArrayList();
		}

		/// <summary>
		/// erzeugt das Objekt
		/// </summary>
		protected override void DoCreate(IDesktopApplicationCreateInfo info)
		{
			// The menu entry is added at creation, but configuration and component files are only
			// read on the first ShowDialog.
			AddAboutBoxMenuItem();

			_appInfo = info;

			GlobalResourceManager.GetInstance().UICultureChanged	+= new UICultureChangedHandler (UICultureChanged);
		}

		/// <summary>
		/// zerstört das Objekt
		/// </summary>
		protected override void DoDestroy(IDesktopApplicationDestroyInfo destroyInfo)
		{
			base.DoDestroy(destroyInfo);
			// Unsubscribing a new delegate instance works because delegate equality compares
			// target and method; the handler is static.
			GlobalResourceManager.GetInstance().UICultureChanged	-= new UICultureChangedHandler (UICultureChanged);
		}

		#region configuration

		/// <summary>
		/// Die Konfiguration der AboutBox laden und setzen
		/// </summary>
		private void GetConfiguration(IDesktopApplicationCreateInfo info)
		{
			// evaluating the configured-info
			if (info.XmlConfiguredInfo != string.Empty)
			{
				XmlDocument doc = new XmlDocument();
				// No resolver, so external entities and DTDs in the configured info are not
				// fetched.
				doc.XmlResolver = null;
				doc.LoadXml(info.XmlConfiguredInfo);

				// create namespace manager (XmlDocument doesn't as standard)
				XmlNamespaceManager nsmgr = new XmlNamespaceManager(doc.NameTable);

				// search configfile-path
				XmlAttribute attr = doc.SelectSingleNode("//ShowFileInfo/@value",nsmgr) as XmlAttribute;
				if(attr != null)
				{
					// Throws FormatException for anything other than "true" or "false" in any
					// case; the button flags stay false when the element is absent.
					this._showFileInfoButton = Convert.ToBoolean(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
				}

				// search configured desktop application
				attr = doc.SelectSingleNode("//ShowSystemInfo/@value",nsmgr) as XmlAttribute;
				if(attr != null)
				{
					_showSystemInfoButton = Convert.ToBoolean(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
				}
			}
		}
		#endregion

		#region menu entry handling

		/// <summary>
		/// erstellt MenuEntry für AboutBox
		/// </summary>
		private void AddAboutBoxMenuItem()
		{

			ActionGroup agHelpAboutBoxMenu = this.desktopObjectPool.NewActionGroup(); 
			agHelpAboutBoxMenu.Name = "HelpAboutBox";
      agHelpAboutBoxMenu.Priority = 10000;
			// Priority and slot decide where the group appears; the slot is resolved by GUID, not
			// by the Help menu name.
			agHelpAboutBoxMenu.ActionGroupSlotItemReference.SetByGUID(AboutBoxManagerService.MenuEntrySlotGUID);
			this.desktopObjectPool.ActionGroups.Add(agHelpAboutBoxMenu); 
			
			// Must run before the command texts below, which take this description for their token
			// lookup.
			this.CreateResourceDescription();

			IActionCategoryService actionCategoryService = ServiceManager.GetInstance().QueryService(ActionCategoryServiceGUIDS.ServiceGUID) as IActionCategoryService;

			ActionCategory	ac = null;
			if (actionCategoryService != null)
			{
				// The category is optional; without the service the command is created
				// uncategorized.
				ac = actionCategoryService.GetActionCategory("Help");
			}

			CommandAction caAboutBoxCmd = this.desktopObjectPool.NewCommandAction(); 
			caAboutBoxCmd.Name = "HelpAboutBoxCommandn"; 
			caAboutBoxCmd.Click += new EventHandler (this.AboutBoxClickEventHandler); 
			caAboutBoxCmd.Text.Token = "AboutBoxMenuEntry";
			caAboutBoxCmd.Text.ResourceDescription.SetByObject(this.resourceDescription);
			caAboutBoxCmd.Description.Token = "AboutBoxMenuEntryDescription";
			caAboutBoxCmd.Description.ResourceDescription.SetByObject(this.resourceDescription);
			caAboutBoxCmd.Visible = true; 
			if(ac!=null)
			{
				caAboutBoxCmd.ActionCategory.SetByObject(ac);
			}
			
			ActionViewItem avi = this.desktopObjectPool.NewActionViewItem();
			avi.Name = "{476A7E1C-1083-46cf-B2B3-486093D60FEE}";
			avi.ActionReference.SetByObject(caAboutBoxCmd); 
			avi.BeginGroup = true;
			
			agHelpAboutBoxMenu.SubItems.Add(avi); 
			this.desktopObjectPool.Actions.Add(caAboutBoxCmd); 

		}

		private void CreateResourceDescription()
		{
			this.resourceDescription = this.desktopObjectPool.NewAssemblyResourceDescription();
			this.resourceDescription.GUID = System.Guid.NewGuid().ToString();
			this.resourceDescription.BaseName = "Callalor.DDP.AboutBoxManager.AboutBoxManager";
			
			string aassemblyName = System.Reflection.Assembly.GetExecutingAssembly().GetName().Name;
			this.resourceDescription.Assembly = aassemblyName;

			this.desktopObjectPool.ResourceDescriptions.Add(this.resourceDescription);
		}

		private void AboutBoxClickEventHandler(object sender, EventArgs args)
		{
			ShowDialog();
		}
		#endregion

		#region Read Config

		/// <summary>
		/// Depth first: files in subdirectories are added before the files of the directory itself.
		/// </summary>
		private static void FindFiles(DirectoryInfo dirInfo, string wildCard, IList results)
		{
			DirectoryInfo[] subDirInfo = dirInfo.GetDirectories();
			foreach(DirectoryInfo info in subDirInfo)
			{
				FindFiles(info, wildCard, results);
			}

			FileInfo[] subFiles = dirInfo.GetFiles(wildCard);
			foreach(FileInfo info in subFiles)
			{
				results.Add(info.FullName);
			}
		}

		/// <summary>
		/// Laden und evaluieren der in der Boot-Konfiguration angegebenen
		/// Konfigurations-Dateien
		/// </summary>
		private void ReadConfigurationFiles()
		{
			List<string>				standardConfigFileNames	= new List<string>();			//Für Standard-AboutBox-Konfigurationen
			List<string>				specificConfigFileNames	= new List<string>();			//Für sprach-spezifische Konfigurationen
			List<string>				aboutConfigFileNames= new List<string>();			//Alle gefunden Konfigurationsdateien (um einfacher damit umzugehen)

			// Mit Hilfe des ConfigurationFileManagers soll ermittelt werden, in welchem Verzeichnis
			IConfigurationFileManager   configFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			if (configFileManager == null)
			{
				throw new FoundationObjects.Exceptions.DDPApplicationException("IConfigurationFileManager not available !");
			}
			
			string configDirectoryPath = configFileManager.ConfigDirectoryPath;

			IDesktopFrameManager	desktopFrameManager	= ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			
			if(desktopFrameManager == null)
			{
				throw new FoundationObjects.Exceptions.DDPApplicationException("IDesktopFrameManager not available !");	
			}

			// Gather configuration files depending on desktop skin
			string wildCard = "DDP." + desktopFrameManager.DesktopImplementation.ShortName + "About*.xml";
			// Skin-specific files are found first and go to the front of the list, so their main
			// component wins.
			FindFiles(new DirectoryInfo(configDirectoryPath), wildCard, specificConfigFileNames);

			// Standard-Konfigurationen nur dann, wenn MAE (DesktopImpl = 1) und keine Default-Konfiguration aktiv ist
			if(desktopFrameManager.DesktopImplementation.Id == DesktopImplementationId.MAE
					&& !desktopFrameManager.DesktopImplementation.IsDefaultConfigurationActive)
			{
				// Extra standard files are only gathered for the MAE desktop when no default
				// configuration is active.
				FindFiles(new DirectoryInfo(configDirectoryPath), "DDP.ENGAbout*.xml", standardConfigFileNames);
			}

			// Standard-Konfigurationdateien (falls solche vorhanden sind)
			FindFiles(new DirectoryInfo(configDirectoryPath), "DDP.About*.xml", standardConfigFileNames);

			// Merken, welche Dateien sprachspezifische Konfigurationsdateien waren
			int specificCount = specificConfigFileNames.Count;
			
			// Konfigurationsdateien zusammen führen. Zuerst die Standard-Konfigurationsdateien,
			// danach die sprachspezifischen Konfigurationen. Somit übernehmen die Sprach-Konfigurationen
			// die Sprachinformationen aus der Standard-Konfigurationsdatei.
			aboutConfigFileNames.AddRange(specificConfigFileNames);
			// Order is specific then standard files; with 2 skin files and 3 standard files, indexes 0 and 1
			// load in full and 2 to 4 load advanced-only.
			aboutConfigFileNames.AddRange(standardConfigFileNames);

			// Im MenuEnabling-Modus wird nicht die DefaultConfig verwendet (d.h sprach-sensitiv ist ausgeschaltet!)
			if(desktopFrameManager.DesktopImplementation.IsDefaultConfigurationActive)
			{
				// With the default configuration active every file is loaded in full, so nothing
				// is restricted to advanced entries.
				specificCount = aboutConfigFileNames.Count;
			}

			// Alle ermittelten Konfigurationsdateien verarbeiten.
			for (int	cfgFileIndex = 0; cfgFileIndex < aboutConfigFileNames.Count; cfgFileIndex++)
			{
				string	aboutBoxConfigFilename = aboutConfigFileNames[cfgFileIndex];
				// A new loader per file, so each file starts with an empty component list and no
				// main component.
				AboutBoxConfigurationLoader loader	= new AboutBoxConfigurationLoader();

				try
				{
					if (
                          cfgFileIndex < specificCount)  
					{
						loader.LoadConfiguration (aboutBoxConfigFilename, false);
					}
					else
					{
						loader.LoadConfiguration (aboutBoxConfigFilename, true);
					}
				}
				catch (XmlException xmlException)
				{
					String str = xmlException.Message;
					if(xmlException.InnerException != null) 
					{
						str += "\n\n";
						str += xmlException.InnerException.Message;
					}
					MessageBox.Show(str, AboutBoxManager.LoadString("AboutBoxErrorTitle"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					// A broken file is reported and skipped; the remaining files are still
					// processed.
					continue;
				}
				// Merken der Hauptassemblyinformationen
				if (_mainComponent == null)
				{
					// The first file that yields a main component keeps it; later ones are
					// ignored.
					_mainComponent = loader.MainComponent;
				}

				// Merken der Komponenten locken
				foreach (DDPAssemblyComponentInfo info in loader.Components)
				{
					bool addToList = true;
					// Duplicate check relies on DDPAssemblyComponentInfo.Equals; this is quadratic
					// in the number of components.
					foreach (DDPAssemblyComponentInfo dupInfo in _componentInfos)
					{
						// Komponenten nicht doppelt in die temmporäre Componenten-Liste aufnehmen.
						// (ist mit Equals implemetiert)
						if (info.Equals (dupInfo))
						{
							addToList = false;
							break;
						}
					}
					if (addToList)
					{
						_componentInfos.Add (info);
					}
				}
			}
		}
		#endregion

		#region UICultureChanged

		private static void UICultureChanged(Object sender, UICultureChangedEventArgs args)
		{
			if (_resourcesCache != null)
			{
				// Both caches are dropped so the next LoadString or LoadBitmap builds a new
				// ResourceManager and looks strings up again for the new culture.
				_resourcesCache.Clear();
			}
			_resources = null;
		}
		#endregion

		#region Resources

		/// <summary>
		/// Ressource von RESX-Datei holen
		/// </summary>
		/// <param name="token">Tokenname für den String</param>
		/// <returns>String.</returns>
		public static string LoadString(string token)
		{
			if (_resourcesCache == null)
			{
				_resourcesCache = new Hashtable();
			}
			if (_resourcesCache.ContainsKey(token))
			{
				return _resourcesCache[token].ToString();
			}
			if (_resources == null)
			{
				_resources = new ResourceManager("Callalor.DDP.AboutBoxManager.AboutBoxManager", System.Reflection.Assembly.GetExecutingAssembly());
			}
			// A missing token returns null and is not cached, so it is looked up again on every
			// call.
			string result = _resources.GetString(token);
			if (result != null)
			{
				_resourcesCache.Add(token, result);
			}
			return result;
		}

		/// <summary>
		/// Bitmap von RESX-Datei holen
		/// </summary>
		/// <param name="token">Tokenname</param>
		/// <returns>Bitmap.</returns>
		public static Bitmap LoadBitmap(string token)
		{
			if (_resources == null)
			{
				_resources = new ResourceManager("Callalor.DDP.AboutBoxManager.AboutBoxManager", System.Reflection.Assembly.GetExecutingAssembly());
			}
			return _resources.GetObject(token) as Image as Bitmap;
		}

		#endregion

		#region AboutBox showen

		/// <summary>
		/// Komponentenliste
		/// </summary>
		public DDPAssemblyComponentInfo[] Components
		{
			get
			{
				int	components = _componentInfos.Count;
				DDPAssemblyComponentInfo[] componentInfos = new DDPAssemblyComponentInfo[components];
				for(int i=0; i<components; ++i)
					componentInfos[i] = (DDPAssemblyComponentInfo)_componentInfos[i];
				
				return componentInfos;
			}
		}
		
		/// <summary>
		/// Hauptassembly
		/// </summary>
		public DDPAssemblyComponentInfo MainComponent
		{
			get 
			{
				return _mainComponent;
			}
		}


		/// <summary>
		/// Anzeigen des Dialoges.
		/// </summary>
		public void ShowDialog()
		{
			Cursor.Current = Cursors.WaitCursor;
			
			// Configuration is read only on the first call; later calls reuse the stored
			// components even if the files changed.
			if (!_configurationFilesStored)
			{
				//\\ Konfiguration abholen
				GetConfiguration(_appInfo);
				
				//\\ va Konfigurationsdateien auswerten.
				ReadConfigurationFiles();
				
				//\\ Konfiguration als gelesen kennzeichnen.
				_configurationFilesStored = true;
			}

		DDPAboutBox dialog     = new DDPAboutBox(this);
			// The wait cursor stays until the dialog object is built, then is reset before the
			// modal loop.
			Cursor.Current = Cursors.Default;
		
			dialog.ShowFileInfoButton   = this._showFileInfoButton;
			dialog.ShowSystemInfoButton = this._showSystemInfoButton;
			dialog.ShowDialog();
		}

		#endregion

	}
}
