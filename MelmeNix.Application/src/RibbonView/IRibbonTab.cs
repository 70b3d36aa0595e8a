/*
 * A ribbon tab with a fixed Name, a settable Label and Visible flag, and the groups it holds.
 */
namespace MelmeNix.Application.RibbonView
{
    using System.Collections.Generic;

    public interface IRibbonTab
    {
        string Name { get; }

        string Label { get; set; }

        bool Visible { get; set; }

        IEnumerable<IRibbonTabGroup> Groups { get; }

        void SetCustomStyle(string styleKey);
    }
}
