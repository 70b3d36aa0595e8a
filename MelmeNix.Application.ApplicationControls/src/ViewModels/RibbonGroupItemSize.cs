/*
 * Two size choices, large or small, for a ribbon group item.
 */
namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels;

public enum RibbonGroupItemSize
{
    Large,
    Small
}
