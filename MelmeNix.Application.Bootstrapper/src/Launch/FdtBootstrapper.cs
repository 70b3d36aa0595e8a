using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.IO.Abstractions;
using System.Linq;
using System.Reflection;
using System.Windows;
using ActiproSoftware.Windows.Controls.Docking;
using CommonServiceLocator;
using Microsoft.Practices.Prism.Regions;
using MelmeNix.Application.Infrastructure.RegionSupport;
using MEFedMVVM.ViewModelLocator;
using Microsoft.Practices.Prism.MefExtensions;
using MelmeNix.Application.Bootstrapper.Settings;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.OEMInterfaces;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.WindowsManagement.Service.Launch
{
    /// <summary>
    /// Composes the application: its catalogue holds the part assemblies beside the program that
    /// the plug-ins validator accepts, and the settings and the command line manager the launcher
    /// set up before composition. The shell is not created here; the startup workflow shows it.
    /// </summary>
    public class FdtBootstrapper : MefBootstrapper, IContainerProvider
    {
        /// <summary>
        /// The assemblies that export the application's parts, as the build names them.
        /// </summary>
        public static readonly string[] PartAssemblyNames =
        {
            "MelmeNix.Application",
            "MelmeNix.Application.FoundationObjects",
            "MelmeNix.Application.Infrastructure",
            "MelmeNix.Application.BaseApplication",
            "MelmeNix.Application.WindowsManagement",
            "MelmeNix.Application.ApplicationControls",
            "MelmeNix.Application.ApplicationDialogs",
            "MelmeNix.Application.ApplicationViews",
            "MelmeNix.Application.AccountManagement",
            "MelmeNix.Application.ProjectManagement",
            "MelmeNix.Application.Scanning",
            "MelmeNix.Application.HTMLExport",
            "MelmeNix.Application.PDFReport",
            "MelmeNix.lorveZa.Integration",
            "MelmeNix.Application.HARTProtocolHandler",
            "MelmeNix.Application.ProfibusDPV0ProtocolHandler",
            "MelmeNix.Application.ProfibusDPV1ProtocolHandler",
            "MelmeNix.Application.FFH1ProtocolHandler",
            "MelmeNix.Application.FFHSEProtocolHandler",
            "MelmeNix.Application.ModBusSerialProtocolHandler",
            "MelmeNix.Application.ModBusTcpProtocolHandler",
            "Sensor Studio 2.RibbonPlugin",
            "SensorStudio2.CmdLinePlugin",
            "SensorStudio2.CustomOptions",
            "SensorStudio2.Services",
        };

        private readonly IPluginsValidator _pluginsValidator;

        public FdtBootstrapper(IPluginsValidator pluginsValidator)
        {
            this._pluginsValidator = pluginsValidator;
        }

        /// <summary>
        /// The catalogue the container was built from.
        /// </summary>
        public ComposablePartCatalog InitializeContainer()
        {
            return this.AggregateCatalog;
        }

        CompositionContainer IContainerProvider.CreateContainer()
        {
            return this.Container;
        }

        /// <summary>
        /// The program (its own parts first) and the part assemblies in <paramref name="directory"/>
        /// that the validator accepts; an assembly that isn't there is skipped.
        /// </summary>
        public static IEnumerable<string> GetValidPartAssemblyPaths(string directory, string programPath, IPluginsValidator pluginsValidator)
        {
            var paths = new[] { programPath }
                .Concat(PartAssemblyNames.Select(name => Path.Combine(directory, name + ".dll")))
                .Where(path => !string.IsNullOrEmpty(path) && File.Exists(path))
                .ToList();
            return pluginsValidator == null ? paths : pluginsValidator.Validate(paths);
        }

        protected override void ConfigureAggregateCatalog()
        {
            base.ConfigureAggregateCatalog();
            var program = Assembly.GetEntryAssembly();
            var programPath = program == null ? null : program.Location;
            foreach (var path in GetValidPartAssemblyPaths(AppDomain.CurrentDomain.BaseDirectory, programPath, this._pluginsValidator))
            {
                this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(path));
            }
        }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
            // One instance each: the launcher reads and saves these before and after composition.
            this.Container.ComposeExportedValue<IUserSettings>(UserSettings.Default);
            this.Container.ComposeExportedValue<ILayoutSettings>(LayoutSettings.Default);
            this.Container.ComposeExportedValue<ILoggingSettings>(LoggingSettings.Default);
            this.Container.ComposeExportedValue<IPdfReportSettings>(PdfReportSettings.Default);
            this.Container.ComposeExportedValue<IApplicationSettings>(ApplicationSettings.Default);
            this.Container.ComposeExportedValue<ICommandLineArgsManager>(CommandLineArgsManager.Instance);
            this.Container.ComposeExportedValue<ICommandLineParsingCustomizable>(CommandLineArgsManager.Instance);
            // The file system the lorveZa store's cache and uploads work on.
            this.Container.ComposeExportedValue<IFileSystem>(new FileSystem());
        }

        /// <summary>
        /// The main view's dock site hosts the tool windows' region.
        /// </summary>
        protected override RegionAdapterMappings ConfigureRegionAdapterMappings()
        {
            var regionAdapterMappings = base.ConfigureRegionAdapterMappings();
            if (regionAdapterMappings != null)
            {
                regionAdapterMappings.RegisterMapping(typeof(DockSite), ServiceLocator.Current.GetInstance<MefDockSiteRegionAdapter>());
            }

            return regionAdapterMappings;
        }

        /// <summary>
        /// Every region is filled with the views exported to it (ViewExport).
        /// </summary>
        protected override IRegionBehaviorFactory ConfigureDefaultRegionBehaviors()
        {
            var regionBehaviorFactory = base.ConfigureDefaultRegionBehaviors();
            if (regionBehaviorFactory != null)
            {
                regionBehaviorFactory.AddIfMissing(typeof(AutoPopulateExportedViewsBehavior).Name, typeof(AutoPopulateExportedViewsBehavior));
            }

            return regionBehaviorFactory;
        }

        protected override DependencyObject CreateShell()
        {
            return null;
        }
    }
}
