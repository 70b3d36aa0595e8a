/*
 * MEF metadata attribute that exports a view class under the object contract, optionally under a
 * view name and tied to a region. Region behaviors read RegionName from this metadata to decide
 * which region gets the view.
 */
using System;
using System.ComponentModel.Composition;

namespace MelmeNix.Application.Infrastructure.RegionSupport
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    [MetadataAttribute]
    public sealed class ViewExportAttribute : ExportAttribute, IViewRegionRegistration
    {
        public ViewExportAttribute() : base(typeof(object))
        {
        }

        public ViewExportAttribute(string viewName) : base(viewName, typeof(object))
        {
        }

        public ViewExportAttribute(string viewName, string regionName) : base(viewName, typeof(object))
        {
            RegionName = regionName;
        }

        public string RegionName { get; set; }
        public string ViewName { get { return ContractName; } }
    }
}
