// Stand-in for Prism 4's ModuleExportAttribute (Microsoft.Practices.Prism.MefExtensions.Modularity).
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Modularity;

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
    /// <summary>
    /// Exports a class as an IModule, so that the MEF bootstrapper finds and initializes it.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class ModuleExportAttribute : ExportAttribute
    {
        public ModuleExportAttribute(Type moduleType)
            : base(typeof(IModule))
        {
            if (moduleType == null)
            {
                throw new ArgumentNullException("moduleType");
            }

            ModuleType = moduleType;
            ModuleName = moduleType.Name;
        }

        public string ModuleName { get; private set; }

        public Type ModuleType { get; private set; }
    }
}
