/*
 * Finds and parses the XML file that lists action categories, turning each ActionCategory element
 * into an ActionCategoryDescription. The constructor requires the configuration file manager
 * service and picks the file name from the desktop frame manager, if one is present. If the chosen
 * file does not exist, no document is loaded and GetActionCategoryDescriptions returns null, which
 * ActionCategoryManager treats as nothing configured.
 */
using System.IO;
using System.Xml;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.XmlDoc;

namespace Callalor.DDP.ActionCategoryService
{
	/// <summary>
	/// Helper class for reading configuration files.
	/// </summary>
	public class ConfigHelper
	{		
		/// <summary>
		/// Stays null when the configuration file does not exist; GetActionCategoryDescriptions
		/// checks this first.
		/// </summary>
		private readonly XmlDocument _configDocument;

        public ConfigHelper()
		{
			IConfigurationFileManager configurationFileManager = 
				ServiceManager.GetInstance().QueryService(
				ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
			// Without the configuration file manager there is no directory to look in, so
			// construction fails rather than yielding a helper with no document.
			if (configurationFileManager == null)
			{
				throw new DDPApplicationException("IConfigurationFileManager not available !");
			}

            IDesktopFrameManager desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;

            string actionCategoryConfigurationFile;
            // Example: with a non-default configuration active and a ShortName of "X", the file
            // read is "DDP.XActionCategoryServiceConfig.xml" (no separator); with no frame manager
            // or the default configuration, it is "DDP.ActionCategoryServiceConfig.xml".
            if ((desktopFrameManager != null) && (!desktopFrameManager.DesktopImplementation.IsDefaultConfigurationActive))
            {
                actionCategoryConfigurationFile = Path.Combine(configurationFileManager.ConfigDirectoryPath, "DDP." + desktopFrameManager.DesktopImplementation.ShortName + "ActionCategoryServiceConfig.xml");
            }
            else
            {
                actionCategoryConfigurationFile = Path.Combine(configurationFileManager.ConfigDirectoryPath, "DDP.ActionCategoryServiceConfig.xml");
            }
		
			if (File.Exists(actionCategoryConfigurationFile))
			{
				_configDocument = new XmlDocument();
				// With a null resolver, loading does not resolve external resources such as DTDs
				// or external entities.
				_configDocument.XmlResolver = null;
				_configDocument.Load(actionCategoryConfigurationFile);
			}
		}

		/// <summary>
		/// Get the configured action category descriptions.
		/// </summary>
		/// <returns></returns>
		public ActionCategoryDescription[] GetActionCategoryDescriptions()
		{
			if(_configDocument == null) return null;
			XmlNodeList actionCategory = _configDocument.SelectNodes("/ActionCategories/ActionCategory");
			if (actionCategory == null) return null;
			// One slot per matched element, filled by index, so the result length equals the
			// element count; zero matches give an empty array, not null.
			ActionCategoryDescription[] actionCategoryDescriptions = new ActionCategoryDescription[actionCategory.Count];
			for (int i = 0; i < actionCategory.Count; i++)
			{
				// Every value defaults to an empty string, so a missing attribute or child element
				// yields an empty value rather than null.
				string name = string.Empty;
				string guid = string.Empty;
				string acDescToken = string.Empty;
				string acDescBaseName = string.Empty;
				string acDescAssembly = string.Empty;
				string acDispToken = string.Empty;
				string acDispBaseName = string.Empty;
				string acDispAssembly = string.Empty;

				XmlNode actionCategoryNode = actionCategory[i];
				if (actionCategoryNode.Attributes["name"] != null)
				{
					name = actionCategoryNode.Attributes["name"].Value;
				}
				if (actionCategoryNode.Attributes["guid"] != null)
				{
					guid = actionCategoryNode.Attributes["guid"].Value;
				}
				// Children are scanned in order; if Description or DisplayText appears more than
				// once, a later element overwrites only the attributes it carries.
				for(int j = 0; j < actionCategoryNode.ChildNodes.Count ; j++)
				{
					XmlNode childNode = actionCategoryNode.ChildNodes[j];
					if(childNode.Name == "Description")
					{
						if (childNode.Attributes["assembly"] != null)
						{
							acDescAssembly = childNode.Attributes["assembly"].Value;
						}
						if (childNode.Attributes["token"] != null)
						{
							acDescToken = childNode.Attributes["token"].Value;
						}
						if (childNode.Attributes["baseName"] != null)
						{
							acDescBaseName = childNode.Attributes["baseName"].Value;
							// ReplaceCompanyText is applied to the base name only, not to the
							// assembly or token.
							acDescBaseName = Xml.ReplaceCompanyText(acDescBaseName);
						}
					}
					if(childNode.Name == "DisplayText")
					{
						if (childNode.Attributes["assembly"] != null)
						{
							acDispAssembly = childNode.Attributes["assembly"].Value;
						}
						if (childNode.Attributes["token"] != null)
						{
							acDispToken = childNode.Attributes["token"].Value;
						}
						if (childNode.Attributes["baseName"] != null)
						{
							acDispBaseName = childNode.Attributes["baseName"].Value;
							acDispBaseName = Xml.ReplaceCompanyText(acDispBaseName);
						}
					}
				}
				// For both description and display text, the constructor takes its arguments in
				// the order token, assembly, base name.
				ActionCategoryDescription descr = new ActionCategoryDescription(name,guid,
					acDescToken,acDescAssembly,acDescBaseName,acDispToken,acDispAssembly,acDispBaseName);
				actionCategoryDescriptions[i] = descr;
			}
			return actionCategoryDescriptions;
		}
    }
}
