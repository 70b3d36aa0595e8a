/*
 * Shares the main MEF container and its part catalog. GetNonsharedPartCatalog, despite its name,
 * is a read-only property rather than a method.
 */
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;

namespace MelmeNix.Application.Infrastructure
{
    public interface ICompositionContainerProvider
    {
        CompositionContainer MainCompositionContainer { get; set; }

        ComposablePartCatalog ComposablePartCatalog { get; set; }

        ComposablePartCatalog GetNonsharedPartCatalog { get; }
    }
}
