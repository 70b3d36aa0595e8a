// Stand-in for Prism 4's MefBootstrapper (Microsoft.Practices.Prism.MefExtensions): start-up on a MEF container.
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;

namespace Microsoft.Practices.Prism.MefExtensions
{
    /// <summary>
    /// Builds a MEF container from the aggregate catalog (with the Prism services added when run
    /// with the default configuration), makes it the service locator, sets up the regions, creates
    /// the shell and initializes every exported module.
    /// </summary>
    public abstract class MefBootstrapper : Bootstrapper
    {
        protected AggregateCatalog AggregateCatalog { get; set; }

        protected CompositionContainer Container { get; set; }

        public override void Run(bool runWithDefaultConfiguration)
        {
            Logger = CreateLogger();
            Logger.Log("Creating the aggregate catalog.", Category.Debug, Priority.Low);
            AggregateCatalog = CreateAggregateCatalog();
            ConfigureAggregateCatalog();
            if (runWithDefaultConfiguration)
            {
                // The Prism services (event aggregator, region manager, region adapters and
                // behaviour factory) are exported from the Prism assembly.
                AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(RegionManager).Assembly));
            }

            Logger.Log("Creating the container.", Category.Debug, Priority.Low);
            Container = CreateContainer();
            ConfigureContainer();
            ConfigureServiceLocator();
            ConfigureRegionAdapterMappings();
            ConfigureDefaultRegionBehaviors();

            Logger.Log("Creating the shell.", Category.Debug, Priority.Low);
            Shell = CreateShell();
            if (Shell != null)
            {
                RegionManager.SetRegionManager(Shell, ServiceLocator.Current.GetInstance<IRegionManager>());
                InitializeShell();
            }

            Logger.Log("Initializing the modules.", Category.Debug, Priority.Low);
            InitializeModules();
            Logger.Log("Bootstrapper sequence completed.", Category.Debug, Priority.Low);
        }

        protected virtual AggregateCatalog CreateAggregateCatalog()
        {
            return new AggregateCatalog();
        }

        protected virtual void ConfigureAggregateCatalog()
        {
        }

        protected virtual CompositionContainer CreateContainer()
        {
            return new CompositionContainer(AggregateCatalog);
        }

        protected virtual void ConfigureContainer()
        {
            Container.ComposeExportedValue<ILoggerFacade>(Logger);
            Container.ComposeExportedValue(AggregateCatalog);
        }

        protected override void ConfigureServiceLocator()
        {
            var serviceLocator = new MefServiceLocatorAdapter(Container);
            ServiceLocator.SetLocatorProvider(() => serviceLocator);
        }

        protected override void InitializeModules()
        {
            foreach (var module in Container.GetExportedValues<IModule>())
            {
                module.Initialize();
            }
        }
    }
}
