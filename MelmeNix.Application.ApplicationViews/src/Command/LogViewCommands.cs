/*
 * Bundles the commands of a log tool window around a shared collection of log items and an
 * optional DevExpress grid that shows them. The constructor builds the commands and subscribes to
 * the collection's changes, so the commands whose availability depends on the item count are
 * re-queried whenever items are added, removed or cleared. Clearing, copying and hiding act on the
 * collection, on the grid, or on the window chosen by the tool window type.
 */
using System.Windows.Input;
using DevExpress.Xpf.Grid;
using Microsoft.Practices.Prism.Commands;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Model;
using System.Collections.ObjectModel;
using MelmeNix.Application.PersistencyControl;

namespace MelmeNix.Application.ApplicationViews.Command
{
    public class LogViewCommands : NotifyPropertyChangedBase
    {
		private readonly IWindowsManagerService _windowsManagerService;

        private readonly ToolWindowType _windowType;

        private readonly GridControl _gridControl;
        private readonly ObservableCollection<LogEventItem> _logEventItems;
        /// <summary>
        /// Holds the settings object given to the constructor; AutoScrollCommand always saves this
        /// object, even if UserSettings has been replaced later.
        /// </summary>
        private IUserSettings _userSettings;

        public LogViewCommands(ObservableCollection<LogEventItem> logEventItems, IWindowsManagerService windowsManagerService, ToolWindowType windowType, GridControl gridControl, IUserSettings userSettings)
		{
            _logEventItems = logEventItems;
			_windowsManagerService = windowsManagerService;
            _windowType = windowType;
            _gridControl = gridControl;
            _userSettings = userSettings;
            UserSettings = userSettings;
            HideCommand = new DelegateCommand<object>(OnHideCommand);
            CleanAllEntriesCommand = new DelegateCommand<object>(OnCleanAllEntriesCommand, CanExecuteCleanAllEntriesCommand);
            CopyAll = new DelegateCommand<object>(OnCopyAll, CanExecuteCopyAll);
            CopySelected = new DelegateCommand<object>(OnCopySelected, CanExecuteCopySelected);
            // This command takes no parameter and has no CanExecute predicate, so it is always
            // enabled.
            AutoScrollCommand = new DelegateCommand(SaveAutoScrollOfUserSettings);
            // The casts hold because the three properties are created as DelegateCommand<object>
            // just above and have private setters. Only collection changes trigger the re-query
            // here; a change of grid selection alone does not.
            _logEventItems.CollectionChanged += (sender, e) =>
            {
                ((DelegateCommand<object>)CleanAllEntriesCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)CopyAll).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)CopySelected).RaiseCanExecuteChanged();
            };
		}

        public ICommand CleanAllEntriesCommand { get; private set; }
   
        public ICommand CopyAll { get; private set; }

        public ICommand CopySelected { get; private set; }

        public ICommand HideCommand { get; private set; }   
        
        public ICommand AutoScrollCommand { get; private set; }
        
        public IUserSettings UserSettings { get; set; }

        /// <summary>
        /// Saves the settings as they are at that moment; the command carries no value of its own,
        /// so any change made earlier on the settings object is what gets persisted.
        /// </summary>
        private void SaveAutoScrollOfUserSettings()
        {
            _userSettings.Save();
        }

        private void OnCleanAllEntriesCommand(object parameter)
        {
            _logEventItems.Clear();
        }

        private void OnCopySelected(object parameter)
        {
            if ((_gridControl != null) && (_logEventItems.Count > 0))
            {
                _gridControl.CopyToClipboard();
            }
        }

        /// <summary>
        /// An empty collection returns false at once. Otherwise a grid must exist and must have at
        /// least one selected row.
        /// </summary>
        private bool CanExecuteCopySelected(object parameter)
        {
            if (_logEventItems.Count == 0)
            {
                return false;
            }

            return (_gridControl != null) && (_logEventItems.Count > 0) && (_gridControl.SelectedItems != null) && (_gridControl.SelectedItems.Count > 0);            
        }

        private void OnCopyAll(object parameter)
        {
            if ((_gridControl != null) && (_logEventItems.Count > 0))
            {
                // Group rows have negative row handles in the DevExpress grid, so a grouped grid
                // starts the range at -1 instead of at data row 0.
                var first = _gridControl.IsGrouped ? -1 : 0;
                var last = _gridControl.VisibleRowCount - 1;
                // The last visible index is turned into a row handle for the range end. For
                // example, an ungrouped grid with 10 visible rows copies from handle 0 to the
                // handle of visible index 9.
                var rowHandleLast = _gridControl.GetRowHandleByVisibleIndex(last);
                _gridControl.CopyRangeToClipboard(first, rowHandleLast);
            }
        }

        private bool CanExecuteCleanAllEntriesCommand(object parameter)
        {
            return _logEventItems.Count > 0;
        }

        private bool CanExecuteCopyAll(object parameter)
        {
            return _logEventItems.Count > 0;
        }

        /// <summary>
        /// Only the monitor logger and the application error logger are handled; for any other
        /// window type the command does nothing.
        /// </summary>
        private void OnHideCommand(object parameter)
		{
			if(_windowType == ToolWindowType.MonitorLogger)
			{
				_windowsManagerService.MonitorToolWindow.Close();
			}
			else if(_windowType == ToolWindowType.ApplicationErrorLogger)
			{
				_windowsManagerService.ErrorLogToolWindow.Close();
			}
		}

		/// <summary>
		/// An empty filter string removes any active filter; without a grid this does nothing.
		/// </summary>
		public void ClearFilter()
		{
            if (_gridControl != null)
            {
                _gridControl.FilterString = string.Empty;
            }
		}
        
        public void ClearSearchString()
        {
            if (_gridControl != null)
            {
                _gridControl.View.SearchString = string.Empty;
            }
        }
    }
}
