/*
 * Contract exposing a replaceable collection of menu builder items and an event that signals
 * changes to it.
 */
using Cinch;
using System;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.ApplicationControls.Ribbon.ViewModels.Adapters;

public interface IRibbonMenuAdapter
{
    AddRangeObservableCollection<MenuBuilderItem> MenuItems { get; set; }

    event EventHandler MenuItemsChanged;
}
