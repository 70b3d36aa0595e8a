/*
 * Root of the ribbon tree: tabs hold groups, groups hold items, and each level takes a style key.
 */
namespace MelmeNix.Application.RibbonView
{
    using System.Collections.Generic;

    public interface IRibbon
    {
        IEnumerable<IRibbonTab> Tabs { get; }

        void SetCustomStyle(string styleKey);

        void RestoreDefaultStyle();
    }
}
