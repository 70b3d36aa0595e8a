using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Diagnostics.CodeAnalysis;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// CompositionContainerProvider class provide composition container.
    /// </summary>
    [Export(typeof(ICompositionContainerProvider))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class CompositionContainerProvider : ICompositionContainerProvider
    {
        /// <summary>
        /// Gets or sets the MainCompositionContainer.
        /// </summary>
        public CompositionContainer MainCompositionContainer { get; set; }

        /// <summary>
        /// Gets or sets the ComposablePartCatalog.
        /// </summary>
        public ComposablePartCatalog ComposablePartCatalog { get; set; }

        /// <summary>
        /// Gets the nonshared part catalog.
        /// </summary>
        /// <value>
        /// Returns the <see cref="ComposablePartCatalog"/>.
        /// </value>
        public ComposablePartCatalog GetNonsharedPartCatalog
        {
            // A new filter is built on every read over the current ComposablePartCatalog, and a
            // null catalog throws ArgumentNullException from FilteredCollection. Only parts whose
            // metadata explicitly sets CreationPolicy.NonShared are kept. Parts with no policy
            // entry are excluded.
            get
            {
                // Only get the nonshared part.
                return
                    new FilteredCollection(
                        ComposablePartCatalog,
                        def => def.Metadata.ContainsKey("System.ComponentModel.Composition.CreationPolicy") &&
                               (CreationPolicy)def.Metadata["System.ComponentModel.Composition.CreationPolicy"] ==
                               CreationPolicy.NonShared);
            }
        }
    }
}
