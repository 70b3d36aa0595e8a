/*
 * Reads and writes three perspective settings (an auto-save flag, a default perspective name and a
 * last active perspective name) through a persistence manager fetched from the service registry
 * when the helper is built. Every value is kept as a string under one shared section ID, each with
 * its own parameter ID, and the flag is turned into text with ToString and back with bool.Parse.
 */
using Callalor.DDP.DesktopServices.DesktopPerspectiveManager;
using Callalor.DDP.DesktopServices.PersistenceManager;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.PerspectiveManager
{
    internal class PersistenceHelper
    {
        readonly IPersistenceManager _persistenceManager;

        public PersistenceHelper()
        {
            // The as cast gives null if the lookup returns null or an object that is not an
            // IPersistenceManager, so the check below covers both cases and the constructor throws
            // instead of leaving the field null.
            _persistenceManager = ServiceManager.GetInstance().QueryService(PersistenceManagerService.GUID) as IPersistenceManager;
            if (_persistenceManager == null)
            {
                throw new System.Exception("The persistence manager object can not be null." +
                                           "Please check your configuration.");
            }
        }

        public bool PersistentAutoSaveLayout
        {
            get
            {
                var sValue = _persistenceManager.RestoreParameterInfo( PerspectivesConstants.PersistenceSectionID,
                                                                       PerspectivesConstants.PerspectivesAutoSaveParamID, 
                                                                       "True" );
                // bool.Parse accepts "True" or "False" in any case, which matches what the
                // setter's ToString writes; any other stored text throws FormatException. With the
                // "True" default, auto-save counts as on until something is saved.
                return bool.Parse(sValue);
            }
            set
            {
                _persistenceManager.SaveParameterInfo( PerspectivesConstants.PersistenceSectionID, 
                                                        PerspectivesConstants.PerspectivesAutoSaveParamID, 
                                                        value.ToString() );
            }
        }

        public string PersistentDefaultPerspective
        {
            get
            {
                string sDefaultValue = null;
                var sValue = _persistenceManager.RestoreParameterInfo(PerspectivesConstants.PersistenceSectionID,
                                                                      PerspectivesConstants.DefaultPerspectiveParamID,
                                                                      sDefaultValue);
                // A null default is passed, so callers must allow for a null result as well as the
                // empty string the setter writes.
                return sValue;
            }
            set
            {
                // Null is written as the empty string, so after setting null the getter gives ""
                // rather than null.
                _persistenceManager.SaveParameterInfo(PerspectivesConstants.PersistenceSectionID, 
                                                      PerspectivesConstants.DefaultPerspectiveParamID, 
                                                      value ?? string.Empty);
            }
        }

        public string PersistentLastActivePerspective
        {
            get
            {
                string sDefaultValue = null;
                var sValue = _persistenceManager.RestoreParameterInfo(PerspectivesConstants.PersistenceSectionID,
                                                                     PerspectivesConstants.LastActivePerspectiveParamID, 
                                                                     sDefaultValue);
                return sValue;
            }
            set
            {
                // As with the default perspective, null is written as the empty string.
                _persistenceManager.SaveParameterInfo(PerspectivesConstants.PersistenceSectionID, 
                                                      PerspectivesConstants.LastActivePerspectiveParamID, 
                                                      value ?? string.Empty);
            }
        }
    }
}
