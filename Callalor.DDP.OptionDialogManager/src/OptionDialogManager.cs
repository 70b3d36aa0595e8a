/*
 * Builds and shows an options dialog whose tree of folders and pages is read from XML files in the
 * configuration directory, and registers itself as the option dialog service. The constructor
 * looks up the configuration and frame manager services and works out the file paths. DoCreate
 * adds a command action that opens the dialog and reads size settings from the create info. The
 * first ShowDialog loads the schema, parses the files named in an order file in that order, then
 * parses every other matching options file in the directory tree, and hands the resulting
 * top-level folders to the form. The _needsInit flag makes later calls reuse the loaded form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Callalor.DDP.ApplicationBaseClasses;
using Callalor.DDP.OptionDialogService;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.FoundationObjects.Localization;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.OptionDialogService.Exceptions;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.ModalFormManager;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using DdpXml = Callalor.DDP.XmlDoc.Xml;


namespace Callalor.DDP.OptionDialogManager
{
	/// <summary>
	/// Handles bringing up and display of the option dialog
	/// </summary>
	public class OptionDialogManager : ApplicationFoundation,
	                                   IOptionDialogManager
	{
		#region Fields and Properties

		/// <summary>
		/// Lower bound in pixels for each side of the minimum page size, and the default for both
		/// sides when the configuration sets nothing.
		/// </summary>
		private const int   MinWidthHeight = 300;

		// fields read from the config file
		private const string AllowResize = "AllowResize";
		/// <summary>
		/// Element names matched in GetConfiguration; each element carries its values as
		/// attributes.
		/// </summary>
		private const string	MinPageSize  = "MinPageSize";
		private const string	InitialPageSize  = "InitialPageSize";
		/// <summary>
		/// Base name of the default order file and the schema, and the prefix of extra default
		/// option files.
		/// </summary>
		private const string BaseOptionFileName = "IWOptions";
		/// <summary>
		/// Used only when the default configuration is active; see FindFiles.
		/// </summary>
		private const string IwOptionsWildCard = "IWOptions_*.xml";
		
		// private fields
		private readonly string _orderXMLFile;
		/// <summary>
		/// The configuration directory, searched recursively for option files.
		/// </summary>
		private readonly string _xmlDirectory;
		private readonly string _schemaFile;
		/// <summary>
		/// Full paths of files already parsed through the order file, so that
		/// ProcessRemainingOptionsFiles does not parse them a second time.
		/// </summary>
		private readonly List<string> _processedFiles;
		private XmlSchema _xmlSchema;
		/// <summary>
		/// Set by XMLValidationEventHandler during Validate and reset after each file in
		/// ProcessFile.
		/// </summary>
		private bool _validationFailed;
		private readonly ValidationEventHandler _eventHandler;
		private readonly List<string> _validationErrors;
		/// <summary>
		/// Top-level folders in load order: order-file entries first, then the remaining files.
		/// </summary>
		private readonly List<OptionFolder> _topLevelNodes;
		private OptionDialogForm _theOptionDialogForm;
		/// <summary>
		/// Stays true until a ShowDialog call finishes all loading steps.
		/// </summary>
		private bool _needsInit;
		private bool _allowResize;
		private Size _minPageSize;
		private Size _initialPageSize;
		private readonly IDesktopFrameManager _desktopFrameManager;
        /// <summary>
        /// Desktop-specific base name, for example ShortName "X" gives "IWXOptions". It names the
        /// desktop order file and the desktop file pattern.
        /// </summary>
        private readonly string _desktopXmlBaseFileName;

		#endregion Fields and Properties

		#region Constructor

		/// <summary>
		/// Constructor for the OptionDialogManager
		/// </summary>
		public OptionDialogManager() : base("Callalor.DDP.OptionDialogManager.OptionDialogManager")
		{
			// initialize variables
			_orderXMLFile = string.Empty;
			_xmlDirectory = string.Empty;
			_schemaFile = string.Empty;
			_validationErrors = new List<string>();
			_topLevelNodes = new List<OptionFolder>();
			_needsInit = true;
			_allowResize = true;

			// Set the GUID of this service
			fixedGUID = "{03AE7170-5303-45ae-BCFE-4BB9E7A08312}";

			//find important description directories that everyone needs
			var cfm = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			// The manager cannot work without either service, so construction fails if one is
			// missing.
			if (cfm == null)
			{
				throw new DDPApplicationException("IConfigurationFileManager not available !");
			}

			_desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
			if (_desktopFrameManager == null)
			{
				throw new DDPApplicationException("IDesktopFrameManager not available !");
			}

			_desktopXmlBaseFileName = "IW" + _desktopFrameManager.DesktopImplementation.ShortName + "Options";

			_xmlDirectory = cfm.ConfigDirectoryPath;

			// _orderXMLFile stays empty unless the default configuration is active, so only the
			// desktop-specific order file can be used otherwise.
			if (_desktopFrameManager.DesktopImplementation.IsDefaultConfigurationActive)
			{
				_orderXMLFile = Path.Combine(_xmlDirectory, BaseOptionFileName + ".xml");
			}
			
			_schemaFile = Path.Combine(cfm.SchemaDirectoryPath, BaseOptionFileName + ".xsd");

			// register this service
			ServiceManager.GetInstance().RegisterService(OptionDialogManagerService.GUID, this);

			// _processedFiles is created here, so the readonly field is assigned only once.
			_processedFiles = new List<string>();
			_eventHandler = XMLValidationEventHandler;
			
			// Lets an already created form rebuild its texts when the UI culture changes.
			GlobalResourceManager.GetInstance().UICultureChanged += CultureChangedEventHandler;
		}

		#endregion Constructor

		#region Public Functions
		/// <summary>
		/// Joins the collected warnings and errors with newlines, and returns an empty string when
		/// there are none. ProcessFile calls it before its finally block clears the list.
		/// </summary>
		public string BuildXMLValidationExceptionList()
		{
			StringBuilder retString = new StringBuilder();
			foreach(string errString in _validationErrors)
			{
				if (retString.Length > 0)
				{
					retString.AppendFormat("\n");
				}
				retString.AppendFormat(errString);
			}
			return(retString.ToString());
		}
		#endregion Public Functions

		#region DDP Handlers
		/// <summary>
		/// Registers the menu command that opens the dialog, then reads the page size settings. The
		/// settings therefore exist before any ShowDialog call.
		/// </summary>
		protected override void DoCreate(IDesktopApplicationCreateInfo myinfo)
		{
			// Create a command action that opens the dialog
			CommandAction openDialogAction = AddCommandAction("OpenDialog", OpenDialog);
			openDialogAction.GUID = OptionDialogManagerService.ActionGUID;
			openDialogAction.Key.FilterKeyStroke = true;
			openDialogAction.Text.Token = "OpenOptionDialog";
			openDialogAction.Text.ResourceDescription.SetByObject(assemblyResourceDescription);

			openDialogAction.Description.Token = "OpenOptionDialogDescription";
			openDialogAction.Description.ResourceDescription.SetByObject(assemblyResourceDescription);

			openDialogAction.ToolTipText.Token = "OpenOptionDialogToolTip";
			openDialogAction.ToolTipText.ResourceDescription.SetByObject(assemblyResourceDescription);
			// Create action group
			ActionGroup actionGroup = AddActionGroup("Group");

			// Insert action into actiongroup
			AddItemToContainer("OpenDialog", "Group");

			// Set action group
			actionGroup.ActionGroupSlotItemReference.SetByGUID(OptionDialogManagerService.MenuEntrySlotGUID);

			// set configuration settings
			GetConfiguration(myinfo);
		}
		#endregion DDP Handlers

		#region GUI Handlers
		/// <summary>
		/// Does nothing until the form has been created. Any failure is wrapped in the dialog's
		/// culture change exception.
		/// </summary>
		private void CultureChangedEventHandler(object sender, UICultureChangedEventArgs args)
		{
			try
			{
				if (_theOptionDialogForm != null)
				{
					_theOptionDialogForm.ReInitializeComponent();
				}
			}
			catch (Exception ue)
			{
				throw new OptionsDialogCultureChangeException(string.Empty, ue);
			}
		}

		private void OpenDialog(object sender,
		                        EventArgs args)
		{
			((IOptionDialogManager) this).ShowDialog();
		}

		#endregion

		#region IOptionDialogManager Interface implementation
		/// <summary>
		/// The order of steps matters. The form must exist before the order file is parsed so that
		/// SetDefaultPage reaches it. The schema must be loaded before ProcessFile adds it to each
		/// document. The size settings are applied before Initialize.
		/// </summary>
		void IOptionDialogManager.ShowDialog()
		{
			Cursor.Current = Cursors.WaitCursor;

			if(_needsInit)
			{
				if(_theOptionDialogForm == null)
				{
					_theOptionDialogForm = new OptionDialogForm();
				}
			
				LoadSchemaFile();
				ParseOptionPageTopNodeFile();
				ProcessRemainingOptionsFiles();
				_theOptionDialogForm.AllowResize = _allowResize;
				_theOptionDialogForm.MinPageSize = _minPageSize;
				_theOptionDialogForm.StartPageSize = _initialPageSize;
				
				_theOptionDialogForm.Initialize(_topLevelNodes);

				_needsInit = false;
			}

			// Runs on every call, including when the loaded form is reused.
			_theOptionDialogForm.PrepareShowDialog();
			IModalFormManager modalFormManager = ServiceManager.GetInstance().QueryService(ModalFormManagerService.GUID) as IModalFormManager;
			// The wait cursor is reset before the form is handed to the modal form manager.
			Cursor.Current = Cursors.Default;
			modalFormManager.Show(_theOptionDialogForm);
		}
		#endregion IOptionDialogManager Interface implementation
		#region Service Functionality

		/// <summary>
		/// Get all configuration information specified for us
		/// </summary>
		/// <param name="info">The configuration contents</param>
		private void GetConfiguration(IDesktopApplicationCreateInfo info)
		{
			// give default values
			_minPageSize = new Size(MinWidthHeight, MinWidthHeight);
			// The initial size stays zero on any side that the configuration does not set.
			_initialPageSize = new Size(0, 0);
			// With no configuration, the defaults above apply and _allowResize keeps the true set
			// in the constructor.
			if (info.XmlConfiguredInfo == string.Empty)
			{
				return;
			}
			StringReader strReader = new StringReader(info.XmlConfiguredInfo);
			XmlTextReader xmlReader = new XmlTextReader(strReader);
			// With no resolver, no external resources are fetched while reading.
			xmlReader.XmlResolver = null;

			xmlReader.MoveToContent();
			// Visits every node. End elements have the same name but no attributes, so their
			// parses fail and change nothing.
			while (xmlReader.Read())
			{
				switch (xmlReader.Name)
				{
					case AllowResize:
						{
							bool allowResize;
							// A missing or unparsable value keeps the previous setting.
							if (!bool.TryParse(xmlReader.GetAttribute("value"), out allowResize))
							{
								continue;
							}
							_allowResize = allowResize;
						}
						break;
					case MinPageSize:
						{
							int width;
							if (int.TryParse(xmlReader.GetAttribute("width"), out width))
							{
								// Each side is clamped to at least MinWidthHeight and handled on
								// its own. A width of 250 gives 300, a width of 640 stays 640, and
								// a missing width still lets the height apply.
								_minPageSize.Width = Math.Max(MinWidthHeight, width);
							}
							int height;
							if (!int.TryParse(xmlReader.GetAttribute("height"), out height))
							{
								continue;
							}
							_minPageSize.Height = Math.Max(MinWidthHeight, height);
						}

						break;
					case InitialPageSize:
						{
							int width;
							if (int.TryParse(xmlReader.GetAttribute("width"), out width))
							{
								// The initial width is raised to at least the current minimum
								// width. For example, a minimum of 400 and a configured 350 give
								// 400. The minimum counts only if MinPageSize appears before
								// InitialPageSize.
								_initialPageSize.Width = Math.Max(_minPageSize.Width, width);
							_initialPageSize.Width = Math.Max(_initialPageSize.Width, width);
							}
							int height;
							if (int.TryParse(xmlReader.GetAttribute("height"), out height))
							{
								_initialPageSize.Height = Math.Max(_minPageSize.Height, height);
							_initialPageSize.Width = Math.Max(_initialPageSize.Width, width);
							}
						}

						break;
				}
			}
		}

        /// <summary>
        /// Full path of the desktop-specific order file in the configuration directory.
        /// </summary>
        private string GetFullFileName()
        {
            string fileName = _desktopXmlBaseFileName + ".xml";
            return Path.Combine(_xmlDirectory, fileName);
        }
		/// <summary>
		/// Pattern for extra desktop-specific files, for example "IWXOptions_*.xml".
		/// </summary>
		private string GetPatternFileName()
		{
			return _desktopXmlBaseFileName + "_*.xml";
		}

		/// <summary>
		/// Parses the top node order file and gets the order of the top nodes
		/// They will be sorted by this ordering prior to adding them top the
		/// top node list
		/// </summary>
		private void ParseOptionPageTopNodeFile()
		{
			try
			{
				// The desktop-specific order file takes precedence over the default one. If
				// neither exists, no ordering is applied and every file comes from
				// ProcessRemainingOptionsFiles.
				string orderFileToUse = _orderXMLFile;
				if (File.Exists(GetFullFileName()))
				{
					orderFileToUse = GetFullFileName();
				}

				if (!File.Exists(orderFileToUse))
				{
					return;
				}

				FileInfo orderFileInfo = new FileInfo(orderFileToUse);

				DirectoryInfo dirInfo = new DirectoryInfo(_xmlDirectory);
				string baseDir = dirInfo.FullName;

				XmlDocument document = new XmlDocument();
				document.XmlResolver = null;
                document.Load(DdpXml.GetTextFromXmlFile(orderFileInfo.FullName));
				XmlNode listnode = document.SelectSingleNode("optionlist");
				// The defaultpage attribute is required. Without it, .Value throws, and the catch
				// below wraps the error.
				string defaultpage = listnode.Attributes["defaultpage"].Value;
				if(_theOptionDialogForm != null)
				{
					_theOptionDialogForm.SetDefaultPage(defaultpage);
				}

				XmlNodeList nodelist = document.SelectNodes("optionlist/file");

				if (nodelist != null)
				{
					foreach (XmlNode node in nodelist)
					{
						// File names are relative to the configuration directory. Listed files
						// that do not exist are skipped silently.
						string fullFileName = string.Format("{0}{1}{2}", baseDir,
							                                Path.DirectorySeparatorChar, node.Attributes["name"].Value);

						FileInfo fileInfo = new FileInfo(fullFileName);

						if (fileInfo.Exists)
						{
							ProcessFile(fileInfo.FullName);
							// The file is recorded even when ProcessFile reported a failure, so
							// the remaining-files pass does not retry it.
							_processedFiles.Add(fileInfo.FullName);
						}
					}
				}
			}
			catch (Exception exc)
			{
				// Any error here aborts ShowDialog before the remaining files are read, and
				// _needsInit stays true.
				throw new OptionsDialogNodeOrderFileException(
					"An error occured parsing the Node order file.",
                    exc);
			}
		}

		/// <summary>
		/// Parses every matching file that the order file did not already cover. These folders are
		/// added after the ordered ones, in the order FindFiles returns them.
		/// </summary>
		private void ProcessRemainingOptionsFiles()
		{
			string specificWildCard = GetPatternFileName();
			string[] extraFiles = FindFiles(_xmlDirectory, IwOptionsWildCard, specificWildCard);
			foreach (string fileName in extraFiles)
			{
				bool processed = false;
				foreach (string processedFileName in _processedFiles)
				{
					// Compares full paths without case. For example, "C:\Cfg\IWOptions_A.xml"
					// matches "c:\cfg\iwoptions_a.xml".
					if (fileName.ToLower().CompareTo(processedFileName.ToLower()) == 0)
					{
						processed = true;
						break;
					}
				}

				if (!processed)
				{
					ProcessFile(fileName);
				}
			}
		}

		/// <summary>
		/// Parses one file into a top-level OptionFolder and appends it to _topLevelNodes. Errors
		/// are reported rather than thrown, so one bad file does not stop the others.
		/// </summary>
		private void ProcessFile(string fileName)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			// Depends on LoadSchemaFile having set _xmlSchema.
			document.Schemas.Add(_xmlSchema);
			try
			{
				document.Load(DdpXml.GetTextFromXmlFile(fileName));
				document.Validate(_eventHandler);

				// Only Error severity sets the flag. Files with warnings alone are still loaded.
				if (_validationFailed)
				{
					throw new OptionDialogXMLValidationException(BuildXMLValidationExceptionList());
				}

				// The document root is expected to be a folder element.
				XmlNode node = document.SelectSingleNode("folder");
				OptionFolder folder = new OptionFolder();

				RecursivelyParseNode(node, folder);

				// The top folder also gets DoLanguageChange. Nested folders get only Initialize
				// during the recursion.
				folder.Initialize();
				folder.DoLanguageChange();
				_topLevelNodes.Add(folder);
			}
			catch (Exception exc)
			{
				string s = "An error occured parsing the file " + fileName;
				OptionsDialogXmlFileException e = new OptionsDialogXmlFileException(s, exc);
				ExceptionReport.DoReport(e);
			}
			finally
			{
				// Clears the shared validation state so that the next file starts clean, whether
				// or not this one failed.
				_validationFailed = false;
				_validationErrors.Clear();
			}
		}

		/// <summary>
		/// Fills optionFolder from the element. The name, description and assemblyname attributes
		/// are required, and guid, resourcebasename and helpProvider are optional. Pages are added
		/// to OptionList before subfolders, each group in document order.
		/// </summary>
		private static void RecursivelyParseNode(XmlNode xmlFolder,
		                                         OptionFolder optionFolder)
		{
			XmlNode helpNode;
			try
			{
				optionFolder.NameToken = xmlFolder.Attributes["name"].Value;
				optionFolder.DescriptionToken = xmlFolder.Attributes["description"].Value;
				optionFolder.Assembly = xmlFolder.Attributes["assemblyname"].Value;

				//guid is optional
				if( xmlFolder.Attributes["guid"] != null )
					optionFolder.Guid = xmlFolder.Attributes["guid"].Value;

				// resource base name - optional
				if( xmlFolder.Attributes["resourcebasename"] != null )
					optionFolder.ResourceBaseName = xmlFolder.Attributes["resourcebasename"].Value;

				helpNode = xmlFolder.SelectSingleNode("helpProvider");
				if (helpNode != null)
				{
					optionFolder.HelpProvider = new HelpProvider();
					optionFolder.HelpProvider.Node = optionFolder;

					optionFolder.HelpProvider.Assemblyname =
						helpNode.Attributes["assemblyname"].Value;
					optionFolder.HelpProvider.Typename =
						helpNode.Attributes["type"].Value;
                    
                    // The tag is optional; assemblyname and type are required once a helpProvider
                    // element exists.
                    if (helpNode.Attributes["tag"] != null)
                        optionFolder.HelpProvider.Tag = helpNode.Attributes["tag"].Value;
				}


			}
			catch (Exception exc)
			{
				throw new OptionsDialogXmlFileException(string.Empty, exc);
			}

			// Pages also require controltype. A missing required attribute aborts the whole file
			// through the wrapped exception.
			XmlNodeList nodelist = xmlFolder.SelectNodes("page");
			if (nodelist != null)
			{
				foreach (XmlNode node in nodelist)
				{
					OptionPage oPage = new OptionPage();

					try
					{
						oPage.NameToken = node.Attributes["name"].Value;
						oPage.DescriptionToken = node.Attributes["description"].Value;
						oPage.Assembly = node.Attributes["assemblyname"].Value;
						oPage.ControlName = node.Attributes["controltype"].Value;

						//guid is optional
						if( node.Attributes["guid"] != null )
							oPage.Guid = node.Attributes["guid"].Value;
						
						// resource base name - optional
						if( node.Attributes["resourcebasename"] != null )
							oPage.ResourceBaseName = node.Attributes["resourcebasename"].Value;

						helpNode = node.SelectSingleNode("helpProvider");
						if (helpNode != null)
						{
							oPage.HelpProvider = new HelpProvider();
							oPage.HelpProvider.Node = oPage;
							oPage.HelpProvider.Assemblyname = helpNode.Attributes["assemblyname"].Value;
							oPage.HelpProvider.Typename = helpNode.Attributes["type"].Value;
							
							if (helpNode.Attributes["tag"] != null)
								oPage.HelpProvider.Tag = helpNode.Attributes["tag"].Value;
						}
					}
					catch (Exception exc)
					{
						throw new OptionsDialogXmlFileException(string.Empty, exc);
					}

					// Each page is initialized before it joins its parent's list.
					oPage.Initialize();
					optionFolder.OptionList.Add(oPage);
				}
			}

			// Subfolders recurse depth-first, and each is initialized after its own children are
			// built.
			nodelist = xmlFolder.SelectNodes("folder");
			if (nodelist == null)
			{
				return;
			}

			foreach (XmlNode node in nodelist)
			{
				OptionFolder oFolder = new OptionFolder();
				RecursivelyParseNode(node, oFolder);
				oFolder.Initialize();
				optionFolder.OptionList.Add(oFolder);
			}
		}

		/// <summary>
		/// The schema is mandatory. If it is missing, the exception aborts ShowDialog before any
		/// option file is read.
		/// </summary>
		private void LoadSchemaFile()
		{
			FileInfo fileInfo = new FileInfo(_schemaFile);
			if (fileInfo.Exists)
			{
				_xmlSchema = XmlSchema.Read(new XmlTextReader(_schemaFile), null);
			}
			else
			{
				throw new OptionsDialogSchemaNotFoundException(
					"OptionDialog schema not found." + "\n\n" + fileInfo.FullName);
			}
		}

		/// <summary>
		/// Collects each message with its severity prefix. Only errors mark the current file as
		/// failed.
		/// </summary>
		private void XMLValidationEventHandler(object sender,
		                                       ValidationEventArgs args)
		{
			switch (args.Severity)
			{
				case XmlSeverityType.Warning:
					_validationErrors.Add("WARNING: " + args.Message);
					break;
				case XmlSeverityType.Error:
					_validationErrors.Add("ERROR: " + args.Message);
					_validationFailed = true;
					break;
			}
		}

		/// <summary>
		/// FindFiles returns an array of files within specified base directory
		///  that match the specified wildcard pattern.
		/// </summary>
		/// <param name="baseDirectory"> base directory to start pattern matching</param>
		/// <param name="wildCard"> wildcard pattern</param>
		/// <param name="specificWildCard"> desktop specific wildcard pattern</param>
		/// <returns> string[] of full file names that match the pattern</returns>
		private string[] FindFiles(string baseDirectory, string wildCard, string specificWildCard)
		{
			// Returns default files first when the default configuration is active, then
			// desktop-specific files. Each group is in FindFiles traversal order.
			DirectoryInfo dirInfo = new DirectoryInfo(baseDirectory);
			ArrayList list = new ArrayList();
			if (_desktopFrameManager.DesktopImplementation.IsDefaultConfigurationActive)
			{
				ArrayList workList = new ArrayList();
				FindFiles(dirInfo, wildCard, workList);
				list.AddRange(workList);
			}
			
			ArrayList workList2 = new ArrayList();
			FindFiles(dirInfo, specificWildCard, workList2);
			list.AddRange(workList2);
			string[] retObj = new string[list.Count];
			list.CopyTo(retObj);
			return retObj;
		}

		/// <summary>
		/// Finds all files within directory and its subdirectories
		///  that match the specified wildcard pattern
		/// </summary>
		/// <param name="dirInfo"> Directory to parse </param>
		/// <param name="wildCard"> wildcard pattern</param>
		/// <param name="results"> IList to store results found</param>
		private void FindFiles(DirectoryInfo dirInfo,
		                       string wildCard,
		                       IList results)
		{
			// Searches depth-first: files in subdirectories are added before the files of this
			// directory.
			DirectoryInfo[] directories = dirInfo.GetDirectories();
			foreach (DirectoryInfo directory in directories)
			{
				FindFiles(directory, wildCard, results);
			}

			FileInfo[] files = dirInfo.GetFiles(wildCard);
			foreach (FileInfo file in files)
			{
				string name = file.Name;
				// Besides the wildcard match, the name must start with the expected prefix before
				// the file is added.
				if (_desktopFrameManager.DesktopImplementation.IsDefaultConfigurationActive && name.StartsWith(BaseOptionFileName + "_"))
				{
					results.Add(file.FullName);
				}

				if (name.StartsWith(_desktopXmlBaseFileName + "_"))
				{
					results.Add(file.FullName);
				}
			}
		}

		#endregion Service Functionality
	}
}
