/*
 * Stores layout XML sections and typed parameters through the singleton PersistenceFileManager and
 * calls per-section and per-parameter subscribers after each successful save. Setting FileName
 * builds a full path under the user configuration directory's "Desktops" folder and the current
 * desktop id, then ReadPersistenceManagerXMLFiles binds the file manager to it, first writing the
 * embedded default layout if the file manager reports no data. The explicit interface members
 * forward to private or internal helpers that wrap file-manager failures in
 * PersistenceManagerException. Because _pfManager is only assigned in
 * ReadPersistenceManagerXMLFiles, FileName (or that method) has to run before any save, restore,
 * erase or Flush. Once the desktop frame manager service is registered, a DesktopShutdown
 * subscription raises a flag that Flush passes on to the file manager.
 */
#region System + 3rd party usings

using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

#endregion


using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;

using static Callalor.DDP.ConfigurationManagement.Constants;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.FoundationObjects.Services;



namespace Callalor.DDP.DesktopFoundationLayer.PersistenceManagerImplementation
{
    /// <summary>
    /// The DFLPersistenceManager object is the Stardard Implementation of the PersistenceManager in DFL
    /// </summary>
    public class DFLPersistenceManager : IPersistenceManager
    {
        #region Variables
        /// <summary>
        /// After FileName is set this holds the combined full path, not the raw value the caller
        /// gave; it stays empty until then.
        /// </summary>
        private string _fileName = string.Empty;
        /// <summary>
        /// Assigned only by ReadPersistenceManagerXMLFiles; every save, restore, erase and Flush
        /// goes through it.
        /// </summary>
        private ConfigurationManagement.PersistenceFileManager _pfManager;
        /// <summary>
        /// Maps a section guid to one combined LayoutSavedEventHandler delegate; entries are
        /// rebuilt and stored back on add and remove because delegates are immutable.
        /// </summary>
        private readonly Hashtable _saveStateCollection = new Hashtable();
        /// <summary>
        /// Maps the key from CreateParamStorageKey to a ParamEventStorage whose delegate is changed
        /// in place, so the table entry itself is never replaced.
        /// </summary>
        private readonly Hashtable _paramSaveStateCollection = new Hashtable();
        /// <summary>
        /// False until DesktopShutdown fires; Flush passes it to the file manager.
        /// </summary>
        private bool _shutdown;
        /// <summary>
        /// Used through its IDesktopFrameManager interface only to reach the DesktopShutdown event.
        /// </summary>
        private readonly DFLDesktopFrameManager _desktopFrameManager;
        #endregion

        #region Construction/Destruction

        /// <summary>
        /// Constructor
        /// </summary>
        public DFLPersistenceManager(DFLDesktopFrameManager desktopFrameManager)
        {
            /* register service */
            ServiceManager.GetInstance().RegisterService(PersistenceManagerService.GUID, this);

            /* Detect for bootstrap finished */
            ServiceManager.GetInstance().ServiceRegistered += ServiceRegistered;

            _desktopFrameManager = desktopFrameManager;
        }

        #endregion

        #region IPersistenceManager member functions

        /// <summary>
        /// Read Layout Files (called from bootstrap loader)
        /// </summary>
        public void ReadPersistenceManagerXMLFiles()
        {
            /* Instance of the file manager */
            _pfManager = ConfigurationManagement.PersistenceFileManager.GetInstance();
            // When called directly rather than from the FileName setter, this passes whatever
            // _fileName currently holds, which may still be empty.
            _pfManager.FileName = _fileName;
            // With no persisted data the embedded default layout is written to disk and the method
            // then reads again.
            if (!_pfManager.HasPersistenceData)
            {
                // The executing assembly is this one, so the resource name refers to the default
                // layout embedded in this library.
                Assembly thisAssembly = Assembly.GetExecutingAssembly();

                //The Assembly object has a method called GetManifestResourceStream that will get the resource from the assembly. 
                //One thing to note is that the resource has to be present in form of embedded.
                using (Stream xmlStream = thisAssembly.GetManifestResourceStream("Callalor.DDP.DesktopFoundationLayer.DefaultPMLayout.xml"))
                {
                    // If the resource is not embedded nothing is written, and the re-read below
                    // runs against the same state.
                    if (xmlStream != null)
                    {
                        using (StreamReader xmlReader = new StreamReader(xmlStream))
                        {
                            // Here the embedded file has been successfully loaded.
                            string layout = xmlReader.ReadToEnd();
                            // The folder is created before the file so the file write has a target
                            // directory.
                            _pfManager.CreateConfigurationFolder();
                            _pfManager.CreateConfigurationFile(layout);
                        }
                    }
                }
                // Calls itself so the file manager is bound again and HasPersistenceData is
                // checked again against the file just written.
                ReadPersistenceManagerXMLFiles();
            }


        }

        /// <summary>
        /// These interface members only forward to the private or internal helpers below, which add
        /// the exception wrapping.
        /// </summary>
        void IPersistenceManager.EraseXMLInfo(string sectionID)
        {
            EraseXMLInfo(sectionID);
        }

        void IPersistenceManager.EraseParameterInfo(string sectionID, string paramID)
        {
            EraseParameterInfo(sectionID, paramID);
        }

        /// <summary>
        /// The first handler for a guid is stored as is; later ones are combined into the same
        /// delegate.
        /// </summary>
        void IPersistenceManager.AddEventHandler(string guid, LayoutSavedEventHandler handler)
        {
            /* Search for the event if exists */
            if (_saveStateCollection.ContainsKey(guid))
            {
                LayoutSavedEventHandler layoutSavedEvent = _saveStateCollection[guid] as LayoutSavedEventHandler;
                // += builds a new delegate rather than changing the stored one, so the result has
                // to be written back on the next line or the handler is lost.
                layoutSavedEvent += handler;
                _saveStateCollection[guid] = layoutSavedEvent;
            }
            else
            {
                _saveStateCollection.Add(guid, handler);
            }
        }

        /// <summary>
        /// Removing the last handler leaves the key with a null value; SaveXMLInfo checks for null
        /// before invoking, and a later add turns null += handler into just that handler.
        /// </summary>
        void IPersistenceManager.RemoveEventHandler(string guid, LayoutSavedEventHandler handler)
        {
            /* Search for the event if exists */
            if (_saveStateCollection.ContainsKey(guid))
            {
                LayoutSavedEventHandler layoutSavedEvent = _saveStateCollection[guid] as LayoutSavedEventHandler;
                layoutSavedEvent -= handler;
                _saveStateCollection[guid] = layoutSavedEvent;
            }
        }

        void IPersistenceManager.AddEventHandler(string guid, string paramGuid, LayoutParamSavedEventHandler handler)
        {
            /* Search for the event if exists */
            string key = CreateParamStorageKey(guid, paramGuid);
            // Keys combine section and parameter ids, so the same parameter id under two sections
            // gets separate handlers.
            if (_paramSaveStateCollection.ContainsKey(key))
            {
                ParamEventStorage paramSavedEvent = _paramSaveStateCollection[key] as ParamEventStorage;
                if (paramSavedEvent != null)
                {
                    // ParamEventStorage is a reference type, so setting its EventHandler updates
                    // the entry already in the table without writing the key again.
                    LayoutParamSavedEventHandler layoutParamSavedEvent = paramSavedEvent.EventHandler;
                    layoutParamSavedEvent += handler;
                    paramSavedEvent.EventHandler = layoutParamSavedEvent;
                }
            }
            else
            {
                ParamEventStorage eventStorage =
                    new ParamEventStorage(handler);
                // A new key gets a fresh holder wrapping the single handler.
                _paramSaveStateCollection.Add(key, eventStorage);
            }
        }

        void IPersistenceManager.RemoveEventHandler(string guid, string paramGuid, LayoutParamSavedEventHandler handler)
        {
            /* Search for the event if exists */
            string key = CreateParamStorageKey(guid, paramGuid);
            if (_paramSaveStateCollection.ContainsKey(key))
            {
                // A missing key is ignored, so removing a handler that was never added has no
                // effect.
                ParamEventStorage paramSavedEvent = _paramSaveStateCollection[key] as ParamEventStorage;
                if (paramSavedEvent != null)
                {
                    LayoutParamSavedEventHandler layoutParamSavedEvent = paramSavedEvent.EventHandler;
                    layoutParamSavedEvent -= handler;
                    paramSavedEvent.EventHandler = layoutParamSavedEvent;
                }
            }
        }

        string IPersistenceManager.RestoreXMLInfo(string guid)
        {
            return RestoreXMLInfo(guid);
        }

        void IPersistenceManager.SaveXMLInfo(string guid, string xmlInfo)
        {
            SaveXMLInfo(guid, xmlInfo);
        }

        /// <summary>
        /// Implementation of the IPersistenceManager::EraseInfo
        /// </summary>
        void IPersistenceManager.EraseInfo(string guid)
        {
            EraseInfo(guid);
        }

        /// <summary>
        /// Implementation of the IPersistenceManager::SaveParameterInfo
        /// </summary>
        void IPersistenceManager.SaveParameterInfo(string sectionID, string paramID, string paramValue)
        {
            /* Handle empty string exception */
            paramValue = paramValue ?? String.Empty;
            // A null string is stored as an empty string, so a string parameter is never saved as
            // null.
            SaveParameterInfo(sectionID, paramID, paramValue, ParameterDataType.typeString);
        }

        void IPersistenceManager.SaveParameterInfo(string sectionID, string paramID, int paramValue)
        {
            SaveParameterInfo(sectionID, paramID, paramValue, ParameterDataType.typeInt);
        }

        void IPersistenceManager.SaveParameterInfo(string sectionID, string paramID, long paramValue)
        {
            SaveParameterInfo(sectionID, paramID, paramValue, ParameterDataType.typeLong);
        }

        void IPersistenceManager.SaveParameterInfo(string sectionID, string paramID, double paramValue)
        {
            SaveParameterInfo(sectionID, paramID, paramValue, ParameterDataType.typeDouble);
        }

        void IPersistenceManager.SaveParameterInfo(string sectionID, string paramID, char[] paramValue)
        {
            Encoding encoding = Encoding.UTF8;
            byte[] bytes = encoding.GetBytes(paramValue);
            // Characters are stored as UTF-8 bytes under typeByteArray, for example ['é'] becomes
            // the two bytes 0xC3 0xA9; the char[] restore overload decodes them with the same
            // encoding.
            SaveParameterInfo(sectionID, paramID, bytes, ParameterDataType.typeByteArray);
        }

        /// <summary>
        /// Implementation of the IPersistenceManager::RestoreParameterInfo
        /// </summary>
        string IPersistenceManager.RestoreParameterInfo(string sectionID, string paramID, string defaultValue)
        {
            // The default is returned only when the file manager hands back null for the
            // parameter.
            string rv = defaultValue;
            object storedValue = RestoreParameterInfo(sectionID, paramID, ParameterDataType.typeString);
            if (storedValue != null)
            {
                rv = (string)storedValue;
            }
            return rv;
        }

        int IPersistenceManager.RestoreParameterInfo(string sectionID, string paramID, int defaultValue)
        {
            int rv = defaultValue;

            object storedValue =
                RestoreParameterInfo(sectionID, paramID, ParameterDataType.typeInt);
            if (storedValue != null)
            {
                // Unboxing needs an object that is exactly a boxed int; a boxed long or double
                // throws InvalidCastException here, outside the PersistenceManagerException
                // wrapping.
                rv = (int)storedValue;
            }
            return rv;
        }

        long IPersistenceManager.RestoreParameterInfo(string sectionID, string paramID, long defaultValue)
        {
            long rv = defaultValue;

            object storedValue =
                RestoreParameterInfo(sectionID, paramID, ParameterDataType.typeLong);
            if (storedValue != null)
            {
                rv = (long)storedValue;
            }
            return rv;
        }

        double IPersistenceManager.RestoreParameterInfo(string sectionID, string paramID, double defaultValue)
        {
            double rv = defaultValue;

            object storedValue =
                RestoreParameterInfo(sectionID, paramID, ParameterDataType.typeDouble);
            if (storedValue != null)
            {
                rv = (double)storedValue;
            }
            return rv;
        }

        char[] IPersistenceManager.RestoreParameterInfo(string sectionID, string paramID, char[] defaultValue)
        {
            char[] rv = defaultValue;
            object storedValue =
                RestoreParameterInfo(sectionID, paramID, ParameterDataType.typeByteArray);
            if (storedValue != null)
            {
                Byte[] bytes = (Byte[])storedValue;
                Encoding encoding = Encoding.UTF8;
                // Decodes with UTF-8 to match the encoding used by the char[] save overload.
                rv = encoding.GetChars(bytes);
            }
            return rv;
        }

        void IPersistenceManager.Flush()
        {
            // Passes true only after DesktopShutdown has fired, letting the file manager tell a
            // shutdown flush from an ordinary one.
            _pfManager.Flush(_shutdown);
        }

        #endregion

        #region Helper Classes

        /// <summary>
        /// A mutable holder for one parameter's handler chain, so adds and removes change the
        /// delegate without touching the Hashtable entry.
        /// </summary>
        class ParamEventStorage
        {
            private LayoutParamSavedEventHandler _eventHandler;

            public ParamEventStorage(LayoutParamSavedEventHandler handler)
            {
                _eventHandler = handler;
            }

            public LayoutParamSavedEventHandler EventHandler
            {
                get
                {
                    return _eventHandler;
                }
                set
                {
                    _eventHandler = value;
                }
            }

        }
        #endregion

        #region Functions

        /// <summary>
        /// Remove the sectionsGUIDs whose Guid is not part of the ignoreList
        /// </summary>
        public void RemoveAllSectionsExcept(List<string> ignoreList)
        {
            // Each section guid is compared with List.Contains, which uses exact, case-sensitive
            // string equality, so a guid differing only in letter case is erased.
            foreach (string guid in _pfManager.SectionsGUIDs)
            {
                if (!ignoreList.Contains(guid))
                {
                    _pfManager.EraseInfo(guid);
                }
            }
        }

        private static string CreateParamStorageKey(string sectionGuid, string paramGuid)
        {
            // For section "A" and parameter "B" the key is "sApB"; both add/remove and
            // FireParameterEvent build keys this way so they match.
            String key = "s";
            key += sectionGuid;
            key += "p";
            key += paramGuid;
            return key;
        }

        internal void EraseXMLInfo(string sectionID)
        {
            try
            {
                _pfManager.EraseXMLInfo(sectionID);
            }
            catch (Exception e)
            {
                throw new PersistenceManagerException(e);
            }
        }

        private void EraseParameterInfo(string sectionID, string paramID)
        {
            try
            {
                _pfManager.EraseParameterInfo(sectionID, paramID);
            }
            catch (Exception e)
            {
                throw new PersistenceManagerException(e);
            }
        }


        /// <summary>
        /// Called only after the file manager has saved the value, and since it runs inside
        /// SaveParameterInfo's try, an exception thrown by a handler comes back wrapped in
        /// PersistenceManagerException.
        /// </summary>
        private void FireParameterEvent(string sectionID, string paramID)
        {
            String key = CreateParamStorageKey(sectionID, paramID);
            if (_paramSaveStateCollection.ContainsKey(key))
            {
                ParamEventStorage paramSavedEvent = _paramSaveStateCollection[key] as ParamEventStorage;
                if (paramSavedEvent != null)
                {
                    LayoutParamSavedEventHandler layoutParamSavedEvent = paramSavedEvent.EventHandler;

                    if (layoutParamSavedEvent != null)
                        layoutParamSavedEvent(this, new LayoutParamSavedEventArgs(sectionID, paramID));
                }
            }

        }

        /// <summary>
        /// RestoreXMLInfo
        /// </summary>
        internal string RestoreXMLInfo(string guid)
        {
            try
            {
                return _pfManager.GetSectionCustomInfo(guid);
            }
            catch (Exception e)
            {
                throw new PersistenceManagerException(e);
            }
        }
        /// <summary>
        /// Save Method
        /// </summary> 
        internal void SaveXMLInfo(string guid, string xmlInfo)
        {
            try
            {
                // The section is written before handlers run, so a handler that reads it back sees
                // the new content; a handler exception is wrapped like a save failure.
                _pfManager.SetSectionCustomInfo(guid, xmlInfo);
                //fire save event  
                if (_saveStateCollection.ContainsKey(guid))
                {
                    LayoutSavedEventHandler layoutSavedEvent = _saveStateCollection[guid] as LayoutSavedEventHandler;

                    if (layoutSavedEvent != null)
                        layoutSavedEvent(this, new LayoutSavedEventArgs(guid));
                }
            }
            catch (Exception e)
            {
                throw new PersistenceManagerException(e);
            }
        }

        private object RestoreParameterInfo(string sectionID, string paramID, ParameterDataType dataType)
        {
            try
            {
                return _pfManager.GetParameterInfo(sectionID, paramID, dataType);
            }
            catch (Exception e)
            {
                throw new PersistenceManagerException(e);
            }

        }

        /// <summary>
        /// Empty section or parameter ids are rejected with ArgumentException before reaching the
        /// file manager; these checks sit outside the try, so they are not wrapped, and a null id
        /// fails on Length with NullReferenceException.
        /// </summary>
        private void SaveParameterInfo(string sectionID, string paramID, object paramValue, ParameterDataType dataType)
        {
            if (sectionID.Length == 0)
            {
                throw new ArgumentException("IPersistenceManager.SaveParameterInfo", "sectionID");
            }
            if (paramID.Length == 0)
            {
                throw new ArgumentException("IPersistenceManager.SaveParameterInfo", "paramID");
            }
            if (dataType.ToString().Length == 0)
            {
                throw new ArgumentException("IPersistenceManager.SaveParameterInfo", "dataType");
            }
            try
            {
                // The parameter event fires only if this save returns without throwing.
                _pfManager.SaveParameterInfo(sectionID, paramID, paramValue, dataType);
                FireParameterEvent(sectionID, paramID);
            }
            catch (Exception e)
            {
                throw new PersistenceManagerException(e);
            }
        }

        private void EraseInfo(string guid)
        {
            try
            {
                _pfManager.EraseInfo(guid);
            }
            catch (Exception e)
            {
                throw new PersistenceManagerException(e);
            }
        }

        /// <summary>
        /// filename
        /// </summary>
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                // The raw value is stored first and then replaced by the combined path below, so
                // the getter returns the full path.
                _fileName = value;

                //get the Configuration file manager
                IConfigurationFileManager cfm =
                    ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;

                //check isn't null
                if (cfm == null)
                {
                    // Thrown after _fileName already holds the raw value, so a failed set still
                    // changes FileName.
                    throw new DDPApplicationException("IConfigurationFileManager not available !");
                }

                // For a config directory "C:\Cfg", desktop id "D1" and value "layout.xml" the
                // result is "C:\Cfg\Desktops\D1\layout.xml"; if the value is an absolute path,
                // Path.Combine returns that value unchanged.
                string path = Path.Combine(Path.Combine(cfm.UserConfigDirectoryPath, "Desktops"),
                    MultiDesktopServiceInstancesManager.GetCurrentDesktopId());

                _fileName = Path.Combine(path, _fileName);
                // Every set rebinds the file manager to the new file and seeds it with the default
                // layout when it has no data.
                ReadPersistenceManagerXMLFiles();
            }
        }
        
        /// <summary>
        /// Perisistence Location
        /// </summary>
        public string FileLocation
        {
            get
            {
                // Before FileName is set _fileName is empty, and FileInfo throws ArgumentException
                // for an empty path.
                var fi = new FileInfo(_fileName);
                return fi.DirectoryName;
            }
        }

        private void ServiceRegistered(ServiceManager sender,
                 ServiceRegisteredEventArgs e)
        {
            // Guids are compared in upper case, so the match ignores letter case.
            if (e.Guid.ToUpper() ==
                        DesktopFrameManagerService.GUID.ToUpper())
            {
                IDesktopFrameManager iDesktopFrameManager =
                    _desktopFrameManager;
                if (iDesktopFrameManager != null)
                {
                    iDesktopFrameManager.Events.DesktopShutdown +=
                        DesktopShutdown;
                    // Unsubscribes only after hooking DesktopShutdown, so the hookup happens once;
                    // while _desktopFrameManager is null the handler stays registered and keeps
                    // checking.
                    ServiceManager.GetInstance().ServiceRegistered -= ServiceRegistered;
                }
            }
        }
        private void DesktopShutdown(object sender, EventArgs e)
        {
            // Once set the flag is never cleared, and the handler removes itself so it runs only
            // once.
            _shutdown = true;
            IDesktopFrameManager iDesktopFrameManager = _desktopFrameManager;
            if (iDesktopFrameManager != null) iDesktopFrameManager.Events.DesktopShutdown -= DesktopShutdown;
        }
        #endregion
    }
}
