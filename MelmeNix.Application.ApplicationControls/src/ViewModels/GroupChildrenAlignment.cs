/*
 * Enumerates the two alignment values, Horizontal and Vertical, for a group's children.
 */
namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels
{
    public enum GroupChildrenAlignment
    {
        Horizontal, Vertical
    }
}
