/*
 * Loads an optional XML file that lists the tool windows meant for the top-level menu, and
 * remembers the position in the file of each listed GUID. The file name depends on whether the
 * desktop runs a non-default configuration. Without the file, every lookup reports no entry.
 * HasEntry and Indexof take a GUID string, so ToolWindowManager can ask both whether a window is
 * configured and at which rank. The constructor throws when the configuration file manager service
 * is missing or when an id attribute is not a valid GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.ToolWindowMenuService
{
    /// <summary>
    /// Summary description for ConfigHelper.
    /// </summary>
    internal class ConfigHelper
    {
        private readonly XmlDocument  _configDocument;
        /// <summary>
        /// Maps each configured GUID to its zero-based position among the ToolWindow nodes; a GUID
        /// listed twice makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private readonly Dictionary<Guid, int> entries = new Dictionary<Guid, int>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ConfigHelper"/> class.
        /// </summary>
        public ConfigHelper()
        {
            IConfigurationFileManager configurationFileManager = 
                ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;

            if (configurationFileManager == null)
            {
                throw new DDPApplicationException("IConfigurationFileManager not available !");                
            }


            IDesktopFrameManager frameMgr = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID) as IDesktopFrameManager;
            string fileName;

            // With a desktop short name of "Lab" and a non-default configuration active, the file
            // becomes DDP.LabToolWindowMenuServiceConfig.xml; a missing frame manager falls back
            // to the default name.
            if ((frameMgr != null) && (!frameMgr.DesktopImplementation.IsDefaultConfigurationActive))
            {
                 fileName = Path.Combine(configurationFileManager.ConfigDirectoryPath,
                    "DDP."+frameMgr.DesktopImplementation.ShortName + "ToolWindowMenuServiceConfig.xml");
            }
            else
            {
                fileName = Path.Combine(configurationFileManager.ConfigDirectoryPath,
                "DDP.ToolWindowMenuServiceConfig.xml");
            }
				
            if (File.Exists(fileName))
            {
                _configDocument = new XmlDocument();
                _configDocument.Load(fileName);
                         
                XmlNodeList nodeList = _configDocument.SelectNodes("/TopLevelToolWindows/ToolWindow"); 
               
                if (nodeList == null)
                    { return; }


                for (int index = 0; index <nodeList.Count; index ++)
                {
                    Guid entryGuid = Guid.Empty;
                    try
                    {
                        // A node without an id attribute also fails here and is wrapped by the
                        // same exception.
                        entryGuid =new Guid(nodeList[index].Attributes["id"].Value);
                    }
                    catch (Exception ex)
                    {
                        throw new ApplicationException("Invalid Guid in config file DDP.ToolWindowMenuServiceConfig.xml", ex);
                    }
                    entries.Add(entryGuid, index);
                }
            }
        }

        /// <summary>
        /// Determines whether the specified id has entry.
        /// </summary>
        /// <param name="id">The id.</param>
        public bool HasEntry(string id)
        {
            if (_configDocument == null ||
                entries.Count == 0)
            {
                return false;
            }
            if (string.IsNullOrEmpty(id))
                return false;
            // Guid parsing ignores case and accepts the braced form, so the lookup does not depend
            // on how the GUID string is written; an id that is not a GUID throws FormatException.
            Guid guid = new Guid(id);
            return entries.ContainsKey(guid);
        }
        /// <summary>
        /// Indexofs the specified id.
        /// </summary>
        /// <param name="id">The id.</param>
        public int Indexof(string id)
        {
            if (_configDocument == null || entries.Count == 0)
            {
                return -1;
            }
            if (string.IsNullOrEmpty(id))
                return -1;

            Guid guid = new Guid(id);
            if (entries.ContainsKey(guid))
            {
                return entries[guid];
            }
            return -1;
        }

    }
}
