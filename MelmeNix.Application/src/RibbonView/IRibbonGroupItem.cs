/*
 * One ribbon group item with a fixed Name, a settable Caption and visibility, and a custom style.
 */
namespace MelmeNix.Application.RibbonView
{
    public interface IRibbonGroupItem
    {
        string Name { get; }

        string Caption { get; set; }

        bool Visible { get; set; }

        void SetCustomStyle(string styleKey);
    }
}
