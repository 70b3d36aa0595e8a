using System;
using System.Collections.Generic;
using System.Globalization;
using MelmeNix.DtmRuntime;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities;

namespace MelmeNix.DtmInterop
{
    /// <summary>
    /// Loads the interop factories the installed manifests name and finds them by FDT version.
    /// It registers itself and the device matcher with the runtime's services.
    /// </summary>
    public sealed class DtmInteropManager : ServiceBase, IDtmInteropManager
    {
        private readonly FactoryRegistry<IDtmInteropFactoryFdt2> fdt2Factories;
        private readonly FactoryRegistry<IDtmInteropFactoryFdt3> fdt3Factories;

        public DtmInteropManager(IBaseAspects baseAspects, IDTMCatalog dtmCatalog)
            : base(baseAspects)
        {
            this.fdt2Factories = new FactoryRegistry<IDtmInteropFactoryFdt2>(baseAspects);
            this.fdt3Factories = new FactoryRegistry<IDtmInteropFactoryFdt3>(baseAspects);
            this.IocContainer.Register<IDtmInteropManager>(this);
            this.IocContainer.Register<IDeviceMatchingManager>(new DeviceMatcher(baseAspects, dtmCatalog));
        }

        /// <summary>
        /// Registers the factory of each manifest. The FDT 2 factories come first, since an FDT 3
        /// factory may build on one; a factory that can't be created is logged and left out.
        /// </summary>
        public void LoadFactories()
        {
            List<Tuple<DtmInteropManifest, Type>> manifests = new ManifestLoader(this.BaseAspects).LoadManifests() ?? [];

            foreach (Tuple<DtmInteropManifest, Type> manifest in manifests)
            {
                if (typeof(IDtmInteropFactoryFdt2).IsAssignableFrom(manifest.Item2))
                {
                    this.Register(manifest, this.fdt2Factories.Register);
                }
            }

            foreach (Tuple<DtmInteropManifest, Type> manifest in manifests)
            {
                if (typeof(IDtmInteropFactoryFdt3).IsAssignableFrom(manifest.Item2))
                {
                    this.Register(manifest, this.fdt3Factories.Register);
                }
            }
        }

        public IDtmInteropFactory FindInteropFactory(FdtInterfaceVersion interfaceVersion, int sourceFdtVersion)
        {
            switch (interfaceVersion)
            {
                case FdtInterfaceVersion.Fdt2:
                    return this.fdt2Factories.FindByVersion(sourceFdtVersion);
                case FdtInterfaceVersion.Fdt3:
                    return this.fdt3Factories.FindByVersion(sourceFdtVersion);
                default:
                    return null;
            }
        }

        private void Register(Tuple<DtmInteropManifest, Type> manifest, Action<Type> register)
        {
            try
            {
                register(manifest.Item2);
            }
            catch (Exception exception)
            {
                this.LogEvent(LogEventTypeEnum.Error, string.Format(CultureInfo.InvariantCulture, "{0}, {1}", manifest.Item1.ClassName, manifest.Item1.AssemblyName));
                this.LogEvent(LogEventTypeEnum.Exception, exception.Message, exception);
            }
        }
    }
}
