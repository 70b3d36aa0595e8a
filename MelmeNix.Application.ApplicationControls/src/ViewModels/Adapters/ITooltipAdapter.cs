/*
 * Contract for a settable tooltip text with a change-notification event.
 */
using System;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;

public interface ITooltipAdapter
{
    string Tooltip { get; set; }

    event EventHandler TooltipChanged;
}
