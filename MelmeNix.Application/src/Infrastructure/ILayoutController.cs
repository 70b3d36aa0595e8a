/*
 * Registers named layout accessors, enumerates them, and stores, resets, reads or writes their
 * layouts as a read-only name-to-layout-string map.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace MelmeNix.Application.Infrastructure
{
    public interface ILayoutController : IEnumerable<ILayoutAccessor>
    {
        void RegisterLayoutAccessor(ILayoutAccessor layoutAccessor);

        ILayoutAccessor GetLayoutAccessor(string accessorName);

        void ResetLayout();

        void StoreLayout();

        /// <summary>
        /// Switch the layout for portrait or landscape orientation.
        /// </summary>
        void SetSurfaceRunInPortrait();

        void SetSurfaceRunInLandscape();

        ReadOnlyDictionary<string, string> GetLayout();

        void SetLayout(ReadOnlyDictionary<string, string> newLayout);
    }
}
