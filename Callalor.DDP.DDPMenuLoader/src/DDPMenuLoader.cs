/*
 * Desktop application that registers the menu schemas and, on creation, locates the loader and
 * menu definition files and hands them to the menu loader manager. The constructor adds four
 * schemas to the configuration service's schema set. DoCreate first passes its object pool to the
 * manager, then resolves both paths. It calls the manager's Init only when both files exist.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using Callalor.DDP.ApplicationBaseClasses;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopApplication;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DDPMenuLoader
{
    public class DDPMenuLoader : ApplicationFoundation
    {
        public DDPMenuLoader() :
            base("Callalor.DDP.DDPMenuLoader.DDPMenuLoader")
        {
            fixedGUID = "{EC3916B5-00F4-4523-BE95-304358CB5940}";

            ServiceManager serviceManager = ServiceManager.GetInstance();
            IConfigurationFileManager configFileManager
                = serviceManager.QueryService(ConfigurationFileManagerService.GUID)
                              as IConfigurationFileManager;
            // Without the configuration service, no schemas are registered here.
            if (null != configFileManager)
            {
                XmlSchemaSet set = configFileManager.XmlSchemaSet;
                string schemaPath = configFileManager.SchemaDirectoryPath + Path.DirectorySeparatorChar;
                {
                    // Each namespace is added only if it is absent, so a schema already in the
                    // shared set is kept and not added twice.
                    if (!set.Contains("uri://IxdalinCallalor/DDP/configuration/desktop/desktopobjectpool"))
                    {
                        set.Add("uri://IxdalinCallalor/DDP/configuration/desktop/desktopobjectpool", schemaPath + "DDP.DesktopObjectPool.xsd");
                    }
                    if (!set.Contains("uri://Callalor/DDP/configuration/DDPMenuEditor"))
                    {
                        set.Add("uri://Callalor/DDP/configuration/DDPMenuEditor", schemaPath + "DDP.DDPMenuEditor.xsd");
                    }
                    if (!set.Contains("uri://Callalor/DDP/configuration/DDPMenuLoader"))
                    {
                        set.Add("uri://Callalor/DDP/configuration/DDPMenuLoader", schemaPath + "DDP.DDPMenuLoader.xsd");
                    }
                    if (!set.Contains("uri://Callalor/DDP/configuration/DDPCapture"))
                    {
                        set.Add("uri://Callalor/DDP/configuration/DDPCapture", schemaPath + "DDP.DDPCapture.xsd");
                    }
                }
            }
        }

        protected override void DoCreate(IDesktopApplicationCreateInfo createInfo)
        {
            DDPMenuLoaderManager.GetInstance().DesktopObjectPool = desktopObjectPool;
            // With no configured XML, only the object pool is handed over and the manager is not
            // initialized.
            if (createInfo.XmlConfiguredInfo != string.Empty)
            {
                var createInfoXml = new XmlDocument();
                createInfoXml.LoadXml(createInfo.XmlConfiguredInfo);
                // The first node of the document must have at least two child nodes with a
                // location attribute. The second names the loader file and the first names the
                // menu definition.
                string loaderXmlPath = createInfoXml.ChildNodes[0].ChildNodes[1].Attributes["location"].Value;
                string menuDefPath = createInfoXml.ChildNodes[0].ChildNodes[0].Attributes["location"].Value;

                ServiceManager serviceManager = ServiceManager.GetInstance();
                IConfigurationFileManager configFileManager
                    = serviceManager.QueryService(ConfigurationFileManagerService.GUID)
                                  as IConfigurationFileManager;

                string finalLoaderPath = loaderXmlPath;
                // A rooted path is used as is. A relative one is tried under the configuration
                // directory; if no file is there, it is taken under the user's Personal folder
                // without a further check. Example: Menus\Loader.xml becomes
                // ConfigDir\Menus\Loader.xml if that exists, else Personal\Menus\Loader.xml.
                if (!Path.IsPathRooted(finalLoaderPath))
                {
                    finalLoaderPath = Path.Combine(configFileManager.ConfigDirectoryPath, loaderXmlPath);
                    if (!File.Exists(finalLoaderPath))
                    {
                        finalLoaderPath = Path.Combine( Environment.GetFolderPath(Environment.SpecialFolder.Personal), loaderXmlPath);
                    }
                }

                string finalMenuDef = menuDefPath;
                if (!Path.IsPathRooted(finalMenuDef))
                {
                    finalMenuDef = Path.Combine(configFileManager.ConfigDirectoryPath, menuDefPath);
                    if (!File.Exists(finalMenuDef))
                    {
                        finalMenuDef = Path.Combine( Environment.GetFolderPath(Environment.SpecialFolder.Personal), menuDefPath);
                    }
                }

                // A missing file ends creation silently and leaves the manager uninitialized.
                if (!File.Exists(finalLoaderPath) || !File.Exists(finalMenuDef))
                {
                    return;
                }

                DDPMenuLoaderManager.GetInstance().Init(finalLoaderPath, finalMenuDef);
            }
        }


    }
}
