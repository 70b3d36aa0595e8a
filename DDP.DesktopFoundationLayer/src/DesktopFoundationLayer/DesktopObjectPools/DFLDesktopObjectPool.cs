/*
 * Supplies the schema set and file paths that the base object pool asks for, both taken from the
 * configuration file manager service, which is looked up once at construction. When that service
 * is absent, no schema set is returned and file names pass through unchanged; otherwise a name
 * without a drive part is joined to the manager's bin path.
 */
using System.Xml.Schema;
using System.IO;

using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;


namespace Callalor.DDP.DesktopFoundationLayer.DesktopObjectPools
{
    /// <summary>
    /// Summary description for DFLDesktopObjectPool.
    /// </summary>
    public class DFLDesktopObjectPool : DesktopObjectPool
    {
        #region [...] Fields

        #region [...] Private

        /// <summary>
        /// May be null if the service is not registered; both overrides check it before use.
        /// </summary>
        private readonly IConfigurationFileManager configFileManager;

        #endregion Private
        #endregion Fields

        #region [...] Ctors

        public DFLDesktopObjectPool()
        {
            // get config file manager
            configFileManager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
        }

        #endregion Ctors

        #region [...] Methods

        #region [...] Protected

        /// <summary>
        /// <see cref="DesktopObjectPool.GetSchemaSet"/>
        /// </summary>
        protected override XmlSchemaSet GetSchemaSet()
        {
            if (configFileManager != null)
            {
                return configFileManager.XmlSchemaSet;
            }
            return null;
        }

        /// <summary>
        /// <see cref="DesktopObjectPool.BuildPathFromFilename"/>
        /// </summary>	
        protected override string BuildPathFromFilename(string filename)
        {
            if (configFileManager == null)
            {
                return filename;
            }

            // A volume separator after the first character, as in "C:\a.xml" at index 1, marks an
            // absolute path that is returned as is; a plain "a.xml" gets the bin path prepended
            // instead.
            if (filename.IndexOf(Path.VolumeSeparatorChar) > 0)
            {
                return filename;
            }
            string pathPart = configFileManager.BinPath;

            return Path.Combine(pathPart, filename);
        }


        #endregion Protected
        #endregion Methods
    }
}
