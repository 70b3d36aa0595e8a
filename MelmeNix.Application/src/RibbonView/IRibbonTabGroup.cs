/*
 * A ribbon tab group with a fixed Name, a settable Label and Visible flag, and the items it
 * contains.
 */
namespace MelmeNix.Application.RibbonView
{
    using System.Collections.Generic;

    public interface IRibbonTabGroup
    {
        string Name { get; }

        string Label { get; set; }

        bool Visible { get; set; }


        IEnumerable<IRibbonGroupItem> GroupItems { get; }

        void SetCustomStyle(string styleKey);
    }
}
