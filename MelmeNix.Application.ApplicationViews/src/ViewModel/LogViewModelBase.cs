/*
 * Holds a bounded, observable list of log entries for a DevExpress grid, with focus tracking,
 * clipboard hooks and custom grid context menus. Derived classes supply `MaxLogItemsCount` and
 * `IsAutoScrollAllowed` and push batches through `AddNewLogs`, which trims old entries, appends
 * the new ones, then refocuses. `PreviewMouseDownCommand` records whether the last click hit a
 * text box, and the cut and paste checks read that flag. Menu items and copy checks dereference
 * `Commands` without a null check, so it must be assigned before the view uses them. Closing the
 * project clears the filter and search text held by `Commands`.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MelmeNix.Application.ApplicationViews.Command;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Model;
using MelmeNix.Application.PersistencyControl;

using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Grid;
using Microsoft.Practices.Prism.Commands;
using Cinch;
using MelmeNix.Application.FoundationObjects;

namespace MelmeNix.Application.ApplicationViews.ViewModel
{
    [Export]
    public abstract class LogViewModelBase : EditableViewModel, ILogView
    {
        /// <summary>
        /// Built once per type so each property notification reuses the same event args object.
        /// </summary>
        private static readonly PropertyChangedEventArgs _canRemoveColumnArgs =
            ObservableHelper.CreateArgs<LogViewModelBase>(x => x.CanRemoveColumn);
        private static readonly PropertyChangedEventArgs _isAutoFilterVisibleArgs =
            ObservableHelper.CreateArgs<LogViewModelBase>(x => x.IsAutoFilterVisible);
        private readonly ILocalizeService _localizeService;
        private readonly ObservableCollection<LogEventItem> _logEventItems;
        private bool _canRemoveColumn;
        private bool _isAutoFilterVisible;
        private bool _isUsingSystemCommand;
        /// <summary>
        /// Backs `FocusedLogEventItem`.
        /// </summary>
        private LogEventItem _logEventItem;
        /// <summary>
        /// The item picked by the last `UpdateFocusedItem`, which `Loaded` restores when the view
        /// is loaded again.
        /// </summary>
        private LogEventItem _previousLogEventItem;

        [ImportingConstructor]
        protected LogViewModelBase(IApplicationSettings loggingSettings, IMarshal marshal,
            IFdtProject fdtProject, ILocalizeService localizeService)
        {
            Marshal = marshal;
            LoggingSettings = loggingSettings;
            _localizeService = localizeService;
            _logEventItems = new ObservableCollection<LogEventItem>();

            // These commands are bound from the view through event-to-command wiring and receive
            // the raw event args.
            PreviewMouseDownCommand = new SimpleCommand<object, EventToCommandArgs>(OnPreviewMouseDownCommand);
            ShowGridMenuCommand = new SimpleCommand<object, EventToCommandArgs>(OnShowGridMenu);
            RemoveColumnCommand = new DevExpress.Xpf.Mvvm.DelegateCommand<object>(RemoveColumnCommandExecute, true);
            LoadedCommand = new DelegateCommand(Loaded);
            // Clears filter and search state whenever the project closes.
            fdtProject.ProjectClosed += HandleFdtProjectClosed;
        }

        public virtual bool AutoScroll { get; set; }

        /// <summary>
        /// Unlike `IsAutoFilterVisible`, this setter raises a change notification on every set,
        /// even when the value is unchanged.
        /// </summary>
        public bool CanRemoveColumn
        {
            get { return _canRemoveColumn; }
            set
            {
                _canRemoveColumn = value;
                NotifyPropertyChanged(_canRemoveColumnArgs);
            }
        }

        public ICommand ClearMessageCommand
        {
            get { return Commands.CleanAllEntriesCommand; }
        }

        public LogViewCommands Commands { get; set; }

        protected IApplicationSettings LoggingSettings { get; set; }

        public ICommand CopyAllMessageCommand
        {
            get { return Commands.CopyAll; }
        }

        public ICommand CopySelectedMessageCommand
        {
            get { return Commands.CopySelected; }
        }

        public ICommand EndGroupingCommand { get; set; }

        public LogEventItem FocusedLogEventItem
        {
            get { return _logEventItem; }
            set
            {
                _logEventItem = value;
                NotifyPropertyChanged("FocusedLogEventItem");
            }
        }

        public bool IsAutoFilterVisible
        {
            get { return _isAutoFilterVisible; }
            set
            {
                if (value != _isAutoFilterVisible)
                {
                    _isAutoFilterVisible = value;
                    NotifyPropertyChanged(_isAutoFilterVisibleArgs);
                }
            }
        }

        /// <summary>
        /// Reflects only the most recent preview mouse-down, as set by `OnPreviewMouseDownCommand`.
        /// </summary>
        public override bool IsUsingSystemCommand
        {
            get { return _isUsingSystemCommand; }
        }

        public ICommand LoadedCommand { get; set; }

        public ObservableCollection<LogEventItem> LogEventItems
        {
            get { return _logEventItems; }
        }

        public ICommand PreviewMouseDownCommand { get; set; }

        public ICommand RemoveColumnCommand { get; set; }

        public ICommand ShowGridMenuCommand { get; set; }

        protected IMarshal Marshal { get; set; }

        public override bool CanCopy()
        {
            return Commands.CopySelected.CanExecute(null);
        }

        /// <summary>
        /// When a text box was clicked, asks WPF's built-in Cut command about the main window's
        /// focused element. Otherwise cut is never offered. `CanPaste` follows the same rule.
        /// </summary>
        public override bool CanCut()
        {
            if (_isUsingSystemCommand)
            {
                var o = FocusManager.GetFocusedElement(System.Windows.Application.Current.MainWindow);
                return ApplicationCommands.Cut.CanExecute(this, o);
            }

            return false;
        }

        public override bool CanPaste()
        {
            if (_isUsingSystemCommand)
            {
                var o = FocusManager.GetFocusedElement(System.Windows.Application.Current.MainWindow);
                return ApplicationCommands.Paste.CanExecute(this, o);
            }

            return false;
        }

        public override void Copy()
        {
            Commands.CopySelected.Execute(null);
        }

        /// <summary>
        /// Old entries are removed before new ones are added, so the collection does not grow far
        /// past the limit. The focus update runs last so it sees the final last item. The
        /// processing started and completed calls bracket the whole update.
        /// </summary>
        protected void AddNewLogs(IList<LogEventItem> logItems)
        {
            OnAsyncProcessingStarted();

            RemoveOutOfRangLogs(logItems.Count);
            AddNewLogItems(logItems);

            UpdateFocusedItem();

            OnAsyncProcessingCompleted();
        }

        private void AddNewLogItems(IList<LogEventItem> logItems)
        {
            var count = logItems.Count;
            // Only the newest entries in a batch that exceeds the limit are kept. For example,
            // with a limit of 1000 and a batch of 1500, startIndex is 500 and items 500 to 1499
            // are added.
            var startIndex = count - MaxLogItemsCount;
            if (startIndex < 0) startIndex = 0;
            for (int i = startIndex; i < count; i++)
                _logEventItems.Add(logItems[i]);
        }

        private void AddRemoveItem(GridMenuEventArgs gridMenuEventArgs)
        {
            // The remove-column item is added only to menus raised by a `TableView`. It is
            // appended after the grid's own column menu items.
            if (gridMenuEventArgs.Source is TableView == false) return;

            // Recomputes `CanRemoveColumn` before the item copies it into `IsEnabled`.
            SetRemoveColumnState(gridMenuEventArgs);
            var icommand = RemoveColumnCommand;
            var content = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text,
                "NetworkView_ColumnHeaderContextMenu_RemoveColumn");
            var imageSource = new BitmapImage(new Uri("pack://application:,,,/MelmeNix.Application.Resources;component/Images/Delete32.png"));
            var cancelBarButtonItem = new BarButtonItem
            {
                BarItemDisplayMode = BarItemDisplayMode.ContentAndGlyph,
                Command = icommand,
                CommandParameter = gridMenuEventArgs.MenuInfo,
                Content = content,
                IsEnabled = CanRemoveColumn,
                Glyph = imageSource
            };
            gridMenuEventArgs.Customizations.Add(cancelBarButtonItem);
        }

        private BarCheckItem BuildAutoScrollMenu()
        {
            var content = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text,
                "RibbonCheckBox_Text_AutoScroll");
            // One click both flips the local `AutoScroll` flag and runs
            // `Commands.AutoScrollCommand`. The check state is read once, when the menu is built.
            var autoScrollCommand = new CompositeCommand();
            autoScrollCommand.RegisterCommand(new DelegateCommand(() => { AutoScroll = !AutoScroll; }));
            autoScrollCommand.RegisterCommand(Commands.AutoScrollCommand);
            var autoScrollBarItem = new BarCheckItem
            {
                Command = autoScrollCommand,
                Content = content,
                IsChecked = AutoScroll
            };
            return autoScrollBarItem;
        }

        private BarButtonItem BuildCleanAllMenu()
        {
            var content = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text,
                "Monitor_ContextMenu_Clean");
            var command = Commands.CleanAllEntriesCommand;

            var cleanAllBarItem = new BarButtonItem
            {
                Content = content,
                Command = command
            };
            return cleanAllBarItem;
        }

        private void BuildContextMenu(GridMenuEventArgs eventArgs)
        {
            var arrayBars = new BarButtonItem[]
            {
                BuildAutoScrollMenu(),
                BuildCleanAllMenu(),
                BuildCopyAllMenu(),
                BuildCopySelectedMenu(),
                BuildHideMenu()
            };

            // The grid's default row-cell items are dropped, so exactly these five items appear,
            // in this order.
            eventArgs.Customizations.Clear();
            foreach (var barButtonItem in arrayBars)
            {
                eventArgs.Customizations.Add(barButtonItem);
            }
        }

        private BarButtonItem BuildCopyAllMenu()
        {
            var content = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text,
                "Monitor_ContextMenu_CopyAll");
            var command = Commands.CopyAll;
            var copyAllBarItem = new BarButtonItem
            {
                Command = command,
                Content = content
            };
            return copyAllBarItem;
        }

        private BarButtonItem BuildCopySelectedMenu()
        {
            var content = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text,
                "Monitor_ContextMenu_CopySelected");
            var command = Commands.CopySelected;

            var copySelectedBarItem = new BarButtonItem
            {
                Content = content,
                Command = command
            };
            return copySelectedBarItem;
        }

        private BarButtonItem BuildHideMenu()
        {
            var content = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text,
                "Monitor_ContextMenu_Hide");
            var command = Commands.HideCommand;

            var hideBarItem = new BarButtonItem
            {
                Content = content,
                Command = command
            };
            return hideBarItem;
        }

        private bool IsAutoFilterRow(GridMenuEventArgs eventArgs)
        {
            // Hit-tests the element under the pointer. The result is true only when that element
            // lies in the auto-filter row.
            if (!(eventArgs.OriginalSource is TableView tableView))
                return false;
            if (!(tableView.CalcHitInfo(eventArgs.TargetElement as DependencyObject) is TableViewHitInfo hitInfo))
                return false;
            if (((GridViewHitInfoBase)hitInfo).RowHandle == GridControl.AutoFilterRowHandle)
                return true;
            return false;
        }

        private void Loaded()
        {
            FocusedLogEventItem = _previousLogEventItem;
        }

        private void OnPreviewMouseDownCommand(EventToCommandArgs obj)
        {
            var routedEventArgs = obj.EventArgs as RoutedEventArgs;
            // Matched by type-name substring, so any source type whose name contains "TextBox"
            // counts. Non-routed args, or any other source, reset the flag to false.
            if (routedEventArgs != null && routedEventArgs.OriginalSource.GetType().Name.Contains("TextBox"))
            {
                _isUsingSystemCommand = true;
            }
            else
            {
                _isUsingSystemCommand = false;
            }
        }

        private void OnShowGridMenu(EventToCommandArgs obj)
        {
            var gridMenuEventArgs = obj.EventArgs as GridMenuEventArgs;
            if (gridMenuEventArgs == null) return;
            // Column-header menus get the remove item and then stop at the next check. Only
            // row-cell menus go on to the custom context menu.
            if (gridMenuEventArgs.MenuType == GridMenuType.Column) AddRemoveItem(gridMenuEventArgs);
            if (gridMenuEventArgs.MenuType != GridMenuType.RowCell) return;

            // On the auto-filter row the event is marked handled, and the custom menu is still
            // built afterwards.
            if (IsAutoFilterRow(gridMenuEventArgs)) gridMenuEventArgs.Handled = true;
            BuildContextMenu(gridMenuEventArgs);
        }

        private void RemoveColumnCommandExecute(object obj)
        {
            // The parameter is the `MenuInfo` stored in `CommandParameter` by `AddRemoveItem`.
            var menuInfo = (GridColumnMenuInfo)obj;
            var column = menuInfo.Column;
            var grid = (GridControl)column.Parent;
            // A grouped column is ungrouped first and then hidden by field name. The column stays
            // in the grid's `Columns` collection, only made invisible.
            if (column.IsGrouped)
            {
                grid.UngroupBy(column);
            }
            grid.Columns[column.FieldName].Visible = false;
        }

        private void RemoveOutOfRangLogs(int newLogsCount)
        {
            var count = _logEventItems.Count;
            // Removal happens only once the overflow reaches a tenth of the limit, so the list may
            // briefly exceed the limit by less than that. For example, with a limit of 1000 and
            // 950 held, 120 new items give an overflow of 70, which is below the batch of 100, so
            // nothing is removed and the list grows to 1070. With 200 new items the overflow is
            // 150, so the 150 oldest entries are removed.
            var removeCountCount = count + newLogsCount - MaxLogItemsCount;
            var batchCount = MaxLogItemsCount / 10; // remove batch
            if (removeCountCount < batchCount)
                return;

            // The count is capped at the current size. For example, with 50 held and 1200
            // incoming, 250 is capped to 50, and `AddNewLogItems` then keeps only the last 1000.
            removeCountCount = System.Math.Min(removeCountCount, count);
            // Removes from the highest index down to 0, so the indices still to be removed stay
            // valid. Each `RemoveAt` raises its own collection-changed event.
            for (int i = removeCountCount - 1; i >= 0; i--)
                _logEventItems.RemoveAt(i);
        }

        private void SetRemoveColumnState(GridMenuEventArgs eventArgs)
        {
            var currentColumn = eventArgs.MenuInfo.Column as GridColumn;
            var currentGrid = ((FrameworkElement)eventArgs.Source).Parent as GridControl;
            if (currentGrid != null && currentColumn != null)
                CanRemoveColumn = currentColumn.IsGrouped ||
                                  currentGrid.Columns.Count(a => a.Visible) > 1; //Prevent remove all columns
        }

        private void UpdateFocusedItem()
        {
            // With auto-scroll allowed, the newest entry is focused. Otherwise, or when the list
            // is empty, focus is cleared to null.
            _previousLogEventItem = IsAutoScrollAllowed && _logEventItems.Count != 0
                ? _logEventItems[_logEventItems.Count - 1]
                : null;
            FocusedLogEventItem = _previousLogEventItem;
        }

        private void HandleFdtProjectClosed(object sender, EventArgs e)
        {
            Commands.ClearFilter();
            Commands.ClearSearchString();
        }

        protected abstract int MaxLogItemsCount { get; }

        protected abstract bool IsAutoScrollAllowed { get; }

        #region AutoScroll

        public event EventHandler AutoScrollChanged;

        protected void OnAutoScrollChanged()
        {
            // The handler is copied to a local first, so a subscriber removed between the check
            // and the call cannot cause a null invocation.
            var handler = AutoScrollChanged;
            if (!(handler is null)) handler(this, EventArgs.Empty);
        }

        #endregion

        internal void VisibilitySwitcherItemClicked(object sender, ItemClickEventArgs e)
        {
            // Toggles the auto-filter row. The setter notifies only when the value actually
            // changes.
            IsAutoFilterVisible = !IsAutoFilterVisible;
        }
    }
}
