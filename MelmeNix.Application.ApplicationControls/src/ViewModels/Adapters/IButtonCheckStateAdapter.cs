/*
 * Contract for a settable checked flag with a change-notification event.
 */
using System;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;

public interface IButtonCheckStateAdapter
{
    bool IsChecked { get; set; }

    event EventHandler  IsCheckedChanged;
}
