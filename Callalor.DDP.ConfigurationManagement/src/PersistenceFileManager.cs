namespace Callalor.DDP.ConfigurationManagement
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using Callalor.DDP.ConfigurationManagement.Exceptions;
    using Callalor.DDP.DesktopServices.ConfigurationFileManager;
    using Callalor.DDP.FoundationObjects;
    using Callalor.DDP.FoundationObjects.Exceptions;
    using Callalor.DDP.FoundationObjects.Services;
    using Callalor.DDP.Logging.EventSchema;

    /// <summary>
    /// This class provides methods to mange Persisting data to the DDP Persistence file.
    /// </summary>
    /// <example>
    /// <code>
    /// // Storing a property for a section
    /// PersistenceFileManager.GetInstance().SaveParameterInfo("Section1", "Key1", aStringValue, Constants.ParameterDataType.typeString); 
    /// // Storing custom XML for a section
    /// PersistenceFileManager.GetInstance().SetSectionCustomInfo("Section1", customSectionInfo);
    /// // retrieving a property for a section
    /// string sValue = (string)PersistenceFileManager.GetInstance().GetParameterInfo("Section1", "Key1", Constants.ParameterDataType.typeString);
    /// // retrieving custom XML for a section
    /// string customSectionInfo = PersistenceFileManager.GetInstance().GetSectionCustomInfo("Section1"));
    /// </code>
    /// </example>    
    public class PersistenceFileManager
    {
        #region Private Fields

        /// <summary>
        /// A single shared instance per process is handed out by GetInstance.
        /// </summary>
        private static readonly ServicesCreationManager<PersistenceFileManager> _serviceCreationManager = new ServicesCreationManager<PersistenceFileManager>();
        
        private PersistenceFileContent _persistenceData = null;
        private string _persistenceFileName = string.Empty;
        private string _persistenceFilePath = string.Empty;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the section GUIDs.
        /// </summary>
        /// <value>The section GUIDs.</value>
        public List<string> SectionsGUIDs
        {
            // Throws NullReferenceException when no file has been loaded.
            get { return this._persistenceData.SectionsGUIDs; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Gets the manager.
        /// </summary>
        /// <returns>Returns the service representing the PersistenceFileManager</returns>
        public static PersistenceFileManager GetInstance()
        {
            return _serviceCreationManager.GetServiceInstance();
        }

        /// <summary>
        /// Set the value of this property to the file name of the persistence file.
        /// <remarks>The file should be located in the User's Profile directory specified
        /// by the ConfigurationFileManagerService.  If value is null or empty, no file
        /// will be loaded.</remarks>
        /// </summary>
        /// <value>string</value>
        public string FileName
        {
            // Setting the file name immediately reloads from disk, discarding any unsaved changes
            // in memory.
            set
            {
                this._persistenceFilePath = value;
                this._persistenceFileName = Path.GetFileName(this._persistenceFilePath);
                this.LoadPersistenceData();
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has persistent data.
        /// </summary>
        /// <value><c>true</c> if this instance has persistent data; otherwise, <c>false</c>.</value>
        public bool HasPersistenceData
        {
            get
            {
                // False when the file did not exist at the last load; all accessors below then
                // throw.
                return this._persistenceData != null;
            }
        }

        /// <summary>
        /// Flushes this file manager instance to the persistent file.
        /// </summary>
        /// <param name="shutdown">Not used.</param>
        public void Flush(bool shutdown)
        {
            if (this._persistenceData != null)
            {
                this.PersistData();
            }
        }

        /// <summary>
        /// Persists the data.
        /// </summary>
        public void PersistData()
        {
            try
            {
                // Throws NullReferenceException, wrapped, when no data is loaded; Flush checks
                // first, this method does not.
                this._persistenceData.WritePMFile(this._persistenceFilePath);
            }
            catch (Exception ex)
            {
                throw new ConfigurationManagementException(ex);
            }
        }

        /// <summary>
        /// Creates the configuration folder.
        /// </summary>
        public void CreateConfigurationFolder()
        {
            string path;
            // With a path set, its folder is used; otherwise the user configuration folder from
            // the service is used.
            if (this._persistenceFilePath != string.Empty)
            {
                path = Path.GetDirectoryName(this._persistenceFilePath);
            }
            else
            {
                IConfigurationFileManager configMgr = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
                if (configMgr == null)
                {
                    throw new DDPApplicationException("IConfigurationFileManager not available !");
                }

                path = configMgr.UserConfigDirectoryPath;
            }

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// Creates the configuration file.
        /// </summary>
        /// <param name="content">The content.</param>
        public void CreateConfigurationFile(string content)
        {
            string filePath;

            if (this._persistenceFilePath != string.Empty)
            {
                filePath = this._persistenceFilePath;
            }
            else
            {
                IConfigurationFileManager configMgr = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
                if (configMgr == null)
                {
                    throw new DDPApplicationException("IConfigurationFileManager not available !");
                }

                filePath = Path.Combine(configMgr.UserConfigDirectoryPath, this._persistenceFileName);
            }

            // An existing file is never overwritten, so this only seeds a missing file.
            if (!File.Exists(filePath))
            {
                Mutex configFileMutex = null;

                try
                {
                    bool createdNew;
					// The mutex is named after the file name, the same name WritePMFile uses, so
					// creation and saves of that file exclude each other.
					configFileMutex = new Mutex(true, this._persistenceFileName, out createdNew);
					if (!createdNew)
					{
						// When the mutex already existed this thread did not gain ownership, so it
						// waits without a time limit.
						configFileMutex.WaitOne();
					}

                    XmlTextWriter pWriter = new XmlTextWriter(filePath, Encoding.UTF8);
                    pWriter.Formatting = Formatting.Indented;
                    // The content is written raw, with no check that it is valid XML.
                    pWriter.WriteRaw(content);
                    pWriter.Flush();
                    pWriter.Close();
                }
                finally
                {
                    if (configFileMutex != null)
                    {
					   configFileMutex.ReleaseMutex();
                    }
                }
            }
        }

        /// <summary>
        /// Sets the custom section information.
        /// </summary>
        /// <param name="guid">The string guid denoting the section.</param>
        /// <param name="xmlInfo">The customXML string.</param>
        /// <exception cref="ConfigurationManagementException">Thrown when there is an error loading the configuration file.</exception>
        public void SetSectionCustomInfo(string guid, string xmlInfo)
        {
            if (this._persistenceData != null)
            {
                PersistenceSection section = this._persistenceData.GetSection(guid, true);
                // A section is created on demand, so the next save writes it even if it holds no
                // parameters.
                section.CustomXMLInfo = xmlInfo;
            }
            else
            {
                throw new ConfigurationManagementException();
            }
        }

        /// <summary>
        /// Gets the section custom info.
        /// </summary>
        /// <param name="guid">The string guid denoting the section.</param>
        /// <returns>the CustomXML for a section as a string.</returns>
        /// <exception cref="ConfigurationManagementException">Thrown when there is an error getting the section's custom XML.</exception>
        public string GetSectionCustomInfo(string guid)
        {
            string customXML = string.Empty;
            if (this._persistenceData != null)
            {
                PersistenceSection section = this._persistenceData.GetSection(guid, false);
                if (section != null)
                {
                    // May be null for a section that never received custom XML.
                    customXML = section.CustomXMLInfo;
                }
            }
            else
            {
                throw new ConfigurationManagementException();
            }

            return customXML;
        }

        /// <summary>
        /// Erases the XML info.
        /// </summary>
        /// <param name="guid">The sctuib denoting the section.</param>
        public void EraseXMLInfo(string guid)
        {
            if (this._persistenceData != null)
            {
                // get section from the Manager data
                PersistenceSection section = this._persistenceData.GetSection(guid, false);
                if (section != null)
                {
                    // Set to empty rather than null so the save skips writing custom content for
                    // the section.
                    section.CustomXMLInfo = string.Empty;
                }
            }
            else
            {
                throw new ConfigurationManagementException();
            }
        }

        /// <summary>
        /// Saves the parameter information.
        /// </summary>
        /// <param name="sectionID">The string sectionID denoting the section.</param>
        /// <param name="parameterID">The parameter unique id or key.</param>
        /// <param name="parameterValue">The parameter value to store.</param>
        /// <param name="dataType">The data type of the parameter being stored.</param>
        /// <exception cref="ConfigurationManagementException">Thrown when there is an error accessing the configuration file.</exception>
        public void SaveParameterInfo(string sectionID, string parameterID, object parameterValue, Constants.ParameterDataType dataType)
        {
            if (this._persistenceData != null)
            {
                this._persistenceData.SaveParameterInfo(sectionID, parameterID, parameterValue, dataType);
            }
            else
            {
                throw new ConfigurationManagementException();
            }
        }


        /// <summary>
        /// Gets the parameter info.
        /// </summary>
        /// <param name="sectionID">The string sectionID denoting the section.</param>
        /// <param name="paramID">The parameter unique id or key.</param>
        /// <param name="dataType">The datatype of the parameter.</param>
        /// <exception cref="ConfigurationManagementException">Thrown when there is an error accessing the configuration file.</exception>
        /// <returns>The parameter based on the sectionID, paramID, and datatype.</returns>
        public object GetParameterInfo(string sectionID, string paramID, Constants.ParameterDataType dataType)
        {
            if (this._persistenceData != null)
            {
                return this._persistenceData.GetParameterInfo(sectionID, paramID, dataType);
            }

            // Throws when no file has been loaded, even for a read.
            throw new ConfigurationManagementException();
        }

        /// <summary>
        /// Erases the Section information and customXML tags within the Persistence file
        /// for a section of the configuration persistence file.
        /// </summary>
        /// <param name="sectionID">The string sectionID denoting the section.</param>
        /// <exception cref="ConfigurationManagementException">Thrown when there is an error accessing the configuration file.</exception>
        public void EraseInfo(string sectionID)
        {
            if (this._persistenceData != null)
            {
                // The deletion reaches disk only on the next save.
                this._persistenceData.DeleteSection(sectionID);
            }
            else
            {
                throw new ConfigurationManagementException();
            }
        }

        /// <summary>
        /// Erases the parameter.
        /// </summary>
        /// <param name="sectionID">The string sectionID denoting the section.</param>
        /// <param name="parameterID">The parameter unique id or key.</param>
        /// <exception cref="ConfigurationManagementException">Thrown when there is an error accessing the configuration file.</exception>
        public void EraseParameterInfo(string sectionID, string parameterID)
        {
            if (this._persistenceData != null)
            {
                this._persistenceData.DeleteParameter(sectionID, parameterID);
            }
            else
            {
                throw new ConfigurationManagementException();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Creates a new PersistenceFileManger.
        /// </summary>
        public PersistenceFileManager()
        {
        }

        /// <summary>
        /// Loads the persistence data.
        /// </summary>
        private void LoadPersistenceData()
        {
            if (File.Exists(this._persistenceFilePath))
            {
                if (this._persistenceData != null)
                {
                    // Dropping the old content first means a failed read leaves no stale data from
                    // the previous file.
                    this._persistenceData = null;
                }

                PersistenceFileContent content = new PersistenceFileContent();
                // ReadPMFile may throw; the field then stays empty.
                content.ReadPMFile(this._persistenceFilePath);
                this._persistenceData = content;
            }
            else
            {
                // A missing file leaves no content, and every later call except Flush throws until
                // the file exists and the name is set again.
                this._persistenceData = null;
            }
        }
        #endregion
    }
}
