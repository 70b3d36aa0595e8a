/*
 * Region behavior that fills a Prism region with the MEF-exported views whose registration
 * metadata names that region. It runs when attached to a region and again whenever MEF satisfies
 * or recomposes its imports, so views exported later are still added. The contains check keeps
 * repeated runs from adding the same view twice.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Practices.Prism.Regions;

namespace MelmeNix.Application.Infrastructure.RegionSupport
{
    [Export(typeof(AutoPopulateExportedViewsBehavior))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class AutoPopulateExportedViewsBehavior : RegionBehavior, IPartImportsSatisfiedNotification
    {
        protected override void OnAttach()
        {
            AddRegisteredViews();
        }

        public void OnImportsSatisfied()
        {
            AddRegisteredViews();
        }

        private void AddRegisteredViews()
        {
            // Imports can be satisfied before the behavior is attached, while Region is still
            // null; the later OnAttach call then does the work.
            if (Region == null)
            {
                return;
            }

            foreach (var item in RegisteredViews)
            {
                if (item.Metadata.RegionName != Region.Name)
                {
                    continue;
                }

                // Reading Value creates the lazy view, and that happens only for registrations
                // aimed at this region.
                var view = item.Value;
                if (Region.Views.Contains(view))
                {
                    continue;
                }

                Region.Add(view);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "MEF injected values")]
        [ImportMany(AllowRecomposition = true)]
        public Lazy<object, IViewRegionRegistration>[] RegisteredViews { get; set;}
    }
}
