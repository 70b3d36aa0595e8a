// Stand-in for Prism 4's Bootstrapper (Microsoft.Practices.Prism): the order of the start-up steps.
using System.Windows;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Regions;

namespace Microsoft.Practices.Prism
{
    /// <summary>
    /// Runs the start-up of the application: logger, container, service locator, region adapters
    /// and behaviours, shell, modules. A container-specific subclass fills in the steps.
    /// </summary>
    public abstract class Bootstrapper
    {
        protected ILoggerFacade Logger { get; set; }

        protected DependencyObject Shell { get; set; }

        public void Run()
        {
            Run(true);
        }

        public abstract void Run(bool runWithDefaultConfiguration);

        protected virtual ILoggerFacade CreateLogger()
        {
            return new TraceLogger();
        }

        protected abstract void ConfigureServiceLocator();

        /// <summary>
        /// Maps the control types that can host a region to their adapters.
        /// </summary>
        protected virtual RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var regionAdapterMappings = CommonServiceLocator.ServiceLocator.Current.GetInstance<RegionAdapterMappings>();
            if (regionAdapterMappings != null)
            {
                regionAdapterMappings.RegisterMapping(typeof(System.Windows.Controls.ContentControl), CommonServiceLocator.ServiceLocator.Current.GetInstance<ContentControlRegionAdapter>());
                regionAdapterMappings.RegisterMapping(typeof(System.Windows.Controls.ItemsControl), CommonServiceLocator.ServiceLocator.Current.GetInstance<ItemsControlRegionAdapter>());
            }

            return regionAdapterMappings;
        }

        /// <summary>
        /// Registers the behaviours every new region gets; none by default.
        /// </summary>
        protected virtual IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            return CommonServiceLocator.ServiceLocator.Current.GetInstance<IRegionBehaviorFactory>();
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual void InitializeModules()
        {
        }
    }
}
