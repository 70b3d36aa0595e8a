/*
 * Gives access to the ribbon and shows or hides its contextual tab groups.
 */
namespace MelmeNix.Application.RibbonView
{
    public interface IRibbonAccessor
    {
        IRibbon Ribbon { get; }

        void ShowContextualRibbonTabGroups();

        void HideContextualRibbonTabGroups();
    }
}
