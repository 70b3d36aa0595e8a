/*
 * Reads string settings from an XML file that sits next to the executing assembly and is named
 * after it with ".config" appended. GetDLLSettingReader loads that file once into a static
 * document, and ReadSetting queries the document by XPath. ReadSetting returns the caller's
 * default when the file, the node or its value attribute is absent. A missing file is remembered
 * in a static flag, so later calls skip the disk check.
 */
using System;
using System.Xml;
using System.Reflection;
using System.Text;
namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// Reads settings from the configuration file of this assembly.
	/// </summary>
	class DLLSettings
	{
		protected static XmlDocument _dllSettingReader;
		private static bool _loadSettingFileFailed = false;

		public DLLSettings()
		{
		}

		public static string ReadSetting(string xPath,string defaultValue)
		{  
			XmlDocument dllSettingReader = DLLSettings.GetDLLSettingReader();
			if(dllSettingReader == null)
			{
				return defaultValue;
			}

			try
			{
				XmlNode element = dllSettingReader.SelectSingleNode(xPath);		
				if(element==null)
				{
					return defaultValue;
				}

				// An element found without a "value" attribute falls back to the default, just as
				// a missing element does.
				XmlNode attributeNode = element.SelectSingleNode("@value");	
				if(attributeNode == null)
				{
					return defaultValue;
				}

				return attributeNode.Value;
			}
			catch
			{					
				// Any error while selecting, such as a malformed XPath expression, yields the
				// default instead of propagating.
				return defaultValue;
			}
		}

		protected static XmlDocument GetDLLSettingReader()
		{
			if(_loadSettingFileFailed)
			{
				return null;
			}
			
			string assemblyFilePath = String.Empty;
			try
			{		
				if (_dllSettingReader == null)
				{
					StringBuilder configPath = new StringBuilder(Assembly.GetExecutingAssembly().Location);
					configPath.Append(".config");
					Uri configUri = new Uri(configPath.ToString());
					assemblyFilePath = configUri.LocalPath;
					if (System.IO.File.Exists(assemblyFilePath))
					{
						_dllSettingReader = new XmlDocument();
						_dllSettingReader.Load(assemblyFilePath);
					}
					else
					{
						_loadSettingFileFailed = true;
					}
				}
				return _dllSettingReader;
			}
			catch(Exception e)
			{
				// GetDLLSettingReader is called outside ReadSetting's try, so this first load
				// failure reaches ReadSetting's caller. Because the flag is set here, later calls
				// get null, and ReadSetting then returns defaults.
				_dllSettingReader = null;
				_loadSettingFileFailed = true;
				StringBuilder exceptionString = new StringBuilder("Can't load configuration file: ");
				exceptionString.Append(assemblyFilePath);
				throw new Exception(exceptionString.ToString(),e);
			}
		}

	}
}
