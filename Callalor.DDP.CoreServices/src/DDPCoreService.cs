/*
 * Each instance resolves one core service from configuration and loads it by reflection. The
 * constructor reads the app setting for its guid, expected as "AssemblyName#TypeName"; if the
 * configuration manager is not registered yet, a ServiceRegistered handler retries the read when
 * it appears. Create then splits the setting, loads the assembly, instantiates the type and, if it
 * implements ICoreService, calls its Create. CoreServiceManager.LoadCoreService caches an instance
 * only when Create returns true; a bad setting or a missing type gives false, and load or
 * construction errors throw the two exception types below.
 */
using System;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.ConfigurationFileManager;
using System.Reflection;

namespace Callalor.DDP.CoreServices
{
    public class CoreService
    {
        protected string assemblyName = string.Empty;
        /// <summary>
        /// Separator between assembly name and type name in the configured value.
        /// </summary>
        protected char[] splitChars = new char[] { '#' };
        protected string typeName = string.Empty;
        protected string configInfo;
        protected object coreService;
        protected string guid;
        protected bool loaded = false;

        public CoreService(string guid)
        {
            // The guid is both the app setting key and the identifier used in exception messages.
            this.guid = guid;
            //register for ServiceManager.ServiceRegistered event to get the ConfigService;
            ServiceManager.GetInstance().ServiceRegistered += new ServiceRegisteredHandler(OnConfigServiceRegistered);
            // This can be null when the configuration manager is not registered yet; configInfo
            // then stays null until the handler below fills it.
            IConfigurationFileManager manager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
            if (manager != null)
            {
                configInfo = manager.GetAppSetting(guid);
            }
        }

        public object LoadedService
        {
            get
            {
                return coreService;
            }
        }

        /// <summary>
        /// Ignores every other registration, and only re-reads when configInfo is still null or
        /// empty, so a value read earlier is kept.
        /// </summary>
        private void OnConfigServiceRegistered(ServiceManager sender, ServiceRegisteredEventArgs args)
        {
            if (args.Guid != ConfigurationFileManagerService.GUID)
                return;
            //Try to access config settings from file again if configInfo is null or empty
            if (String.IsNullOrEmpty(configInfo))
            {
                IConfigurationFileManager manager = ServiceManager.GetInstance().QueryService(ConfigurationFileManagerService.GUID) as IConfigurationFileManager;
                if (manager != null)
                {
                    configInfo = manager.GetAppSetting(guid);
                }
            }
        }

        private bool GetNames()
        {
            if (configInfo == null)
                return false;

            if (configInfo.Length == 0)
                return false;

            string[] nameInfos = configInfo.Split(splitChars);

            // Exactly one '#' is required: "Asm" gives 1 part and "Asm#Ns.Type#X" gives 3, and
            // both fail.
            if (nameInfos.Length != 2)
                return false;

            assemblyName = nameInfos[0];
            typeName = nameInfos[1];

            // "#Ns.Type" splits into "" and "Ns.Type", so an empty half also fails.
            return !( ( string.IsNullOrEmpty( assemblyName ) == true ) ||
                      ( string.IsNullOrEmpty( typeName ) == true ) );
        }

        private bool CreateObject()
        {
            Type type;
            Assembly assembly;

            try
            {
                assembly = Assembly.Load(assemblyName);
            }
            catch (Exception e)
            {
                throw new CoreServiceAssemblyException("The assembly " + assemblyName + " defined for the DDP core service with the guid " + guid +
                                                       " cannot be loaded. Check the DDP.AppSettings configuration file.", e);
            }

            try
            {
                // This overload returns null for an unknown type instead of throwing, so that case
                // reaches the null check below and yields false.
                type = assembly.GetType(typeName);
            }
            catch (Exception e)
            {
                throw new CoreServiceAssemblyException("The type " + typeName + " that was specified for the DDP core service with the guid " + guid +
                                                       " was not found in the specified assembly(" + assemblyName + ").", e);
            }

            if (type == null)
                return false;

            try
            {
                // Requires a public parameterless constructor; any failure is wrapped with the
                // guid.
                coreService = Activator.CreateInstance(type);
            }
            catch (Exception e)
            {
                throw new CoreServiceTypeCreationException("The instance of the DDP core service with the guid " + guid + " cannot be created.", e);
            }

            if (coreService == null)
            {
                return false;
            }           

            loaded = true;
            return true;
        }

        private void CreateService()
        {
            if (!loaded)
                return;
            // A type that does not implement ICoreService still counts as loaded but gets no
            // Create call.
            ICoreService coreService2 = coreService as ICoreService;
            if (coreService2 != null)
            {
                coreService2.Create(new CoreServiceCreateInfo());
            }
        }

        /// <summary>
        /// Load and create the DDP core service 
        /// </summary>
        public bool Create()
        {
            if (!GetNames())
                return false;
            if (!CreateObject())
                return false;
            CreateService();

            // Always true here, because CreateObject sets loaded before returning true.
            return loaded;
        }
    }//class CoreService

    /// <summary>
    /// Exception, that signs an error declaring assembly.
    /// </summary>
    public class CoreServiceAssemblyException : Exception
    {
        public CoreServiceAssemblyException( string message, Exception innerException )
            : base(message, innerException)
        { 
        }
    }//class CoreServiceAssemblyException

    /// <summary>
    /// Exception, that signs an error creating instance of assembly type.
    /// </summary>
    public class CoreServiceTypeCreationException : Exception
    {
        public CoreServiceTypeCreationException( string message, Exception innerException )
            : base(message, innerException)
        { 
        }
    }//CoreServiceTypeCreationException
}
