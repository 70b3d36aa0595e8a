/*
 * Contract for a settable enabled flag with a change-notification event.
 */
using System;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;

public interface IButtonEnableStateAdapter
{
    bool IsEnabled { get; set; }

    event EventHandler IsEnabledChanged;
}
