/*
 * Two choices, horizontal or vertical, for laying out a group's children.
 */
namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

public enum GroupChildrenOrientation
{
    Horizontal,
    Vertical
}
