/*
 * Holds the name string of the default stack panel.
 */
namespace MelmeNix.Application.ApplicationControls.Ribbon.ActiproViews;

public static class StackPanelNames
{
    public const string Default = "Default";
}
