/*
 * Describes a read-only source of configuration paths (config, schema, bin, user, desktop, current
 * desktop and layout directories), the loaded XML schema set, app settings and named configuration
 * files.
 */
using System.Xml.Schema;

namespace Callalor.DDP.DesktopServices.ConfigurationFileManager
{
	public interface IConfigurationFileManager
	{
		XmlSchemaSet XmlSchemaSet
		{
			get;
		}

		string ConfigDirectoryPath 
		{
			get;
		}

		string SchemaDirectoryPath
		{
			get;
		}

		string BinPath
		{
			get;
		}

		string UserConfigDirectoryPath
		{
			get;
		}

		string UserDirectoryPath
		{
			get;
		}

		string DesktopsDirectoryPath
		{
			get;
		}

		string CurrentDesktopDirectoryPath
		{
			get;
		}

		string LayoutDirectoryPath
		{
			get;
		}

		string LayoutDirectory
		{
			get;
		}

		string GetAppSetting(string key);

		string GetConfigurationFile(string fileName);

		void CheckAndCreateValidDirectory(string fileName);

	}
}
