/*
 * Backs the options dialog. It receives seven tab view models through MEF and hands
 * plugin-supplied custom options to three of them. It exposes the tabs as a bindable collection
 * with a selected tab. The constructor wires all of this up, then disables the user-account tab
 * unless IsAdmin passes. Cancel asks every tab to undo its pending changes before closing. Submit
 * sets a positive dialog result, closes, and saves only the tabs that report IsDirty, while
 * Initialize may reset the selection to the general tab.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using Cinch;
using MelmeNix.Application.ApplicationDialogs.Model;
using MelmeNix.Application.ApplicationDialogs.View.OptionDialog;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Model;
using MelmeNix.Application.OEMInterfaces.CustomOptions;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Microsoft.Practices.Prism.Commands;
using System.Windows.Input;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel.OptionDialog
{
    /// <summary>
    /// Exported to MEF under the contract name "OptionDialog" as an IDialogViewModel. NonShared
    /// gives each import its own instance of this view model, and the DialogViewModel attribute
    /// ties it to the OptionDialogWindow view.
    /// </summary>
    [Export("OptionDialog", typeof(IDialogViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [DialogViewModel(DialogType = typeof(OptionDialogWindow))]
    public class OptionDialogWindowViewModel : DialogViewModelBase
    {
        #region fields

        private readonly IUserAccountService _userAccountService;
        private readonly IOsUserRoleService _osUserRoleService;
        private IOptionDialogTab _selectedDialogTab;
        /// <summary>
        /// Kept so that both the constructor and Initialize can make the general tab the selected
        /// one.
        /// </summary>
        private readonly IOptionDialogTab _generalOptionViewModel;
        private readonly ILoggingService _loggingService;
        #endregion fields

        #region Construction

        /// <summary>
        /// Each named Import picks one specific tab export. The custom options plugin uses
        /// AllowDefault, so it arrives as null when no plugin is exported, and GetCustomOptions
        /// then gives every built-in tab null options.
        /// </summary>
        [ImportingConstructor]
        public OptionDialogWindowViewModel(IDialogService dialogService,
                                           [Import("GeneralOptionViewModel")]  IOptionDialogTab generalOptionViewModel,
                                           [Import("UserAccountManagementViewModel")] IOptionDialogTab userAccountManagementViewModel,
                                           [Import("Fdt2OptionViewModel")] IOptionDialogTab fdt2OptionViewModel,
                                           [Import("Fdt3OptionViewModel")] IOptionDialogTab fdt3OptionViewModel,
                                           [Import("PdfReportSettingsViewModel")] IOptionDialogTab pdfReportSettingsViewModel,
                                           [Import("LoggingOptionViewModel")] IOptionDialogTab loggingOptionViewModel,
                                           [Import("AuditTrailOptionViewModel")] IOptionDialogTab auditTrailOptionViewModel,
                                           [Import(AllowDefault = true)]ICustomOptionsPlugin customOptionsPlugin,
                                           IUserAccountService userAccountService,
                                           IOsUserRoleService osUserRoleService,
                                           ILoggingService loggingService)
            : base(dialogService)
        {
            _generalOptionViewModel = generalOptionViewModel;
            // Runs before the tab collection is built. Any exception thrown while applying plugin
            // options is caught inside, so it does not stop the dialog from being created.
            CustomizeOptionsDialog(customOptionsPlugin, generalOptionViewModel, loggingOptionViewModel, auditTrailOptionViewModel);

            // Cancel and Submit walk this collection in this order, so a tab must be listed here
            // to take part in undo and save.
            OptionControls = new ObservableCollection<IOptionDialogTab>
                                 {
                                     generalOptionViewModel,
                                     userAccountManagementViewModel,
                                     fdt2OptionViewModel,
                                     fdt3OptionViewModel,
                                     pdfReportSettingsViewModel,
                                     loggingOptionViewModel,
                                     auditTrailOptionViewModel
                                 };

            SubmitCommand = new DelegateCommand(Submit);
            CancelCommand = new DelegateCommand(Cancel);
            // Goes through the property setter so the view is notified of the initial selection.
            SelectedDialogTab = _generalOptionViewModel;

            _userAccountService = userAccountService;
            _osUserRoleService = osUserRoleService;
            _loggingService = loggingService;
            // IsAdmin reads both services, so this check must stay after they are assigned above.
            if (!IsAdmin())
            {
                //Only admin can add user accounts.
                userAccountManagementViewModel.IsEnabled = false;
            }
        }

        #endregion Construction

        #region Private Methods

        /// <summary>
        /// True only when all three hold: the OS role service reports an admin role, a current
        /// application user exists, and that user's role is Administrators. The null check
        /// short-circuits before UserRole is read.
        /// </summary>
        private bool IsAdmin()
        {
            return _osUserRoleService.IsAdminRole()
                   && _userAccountService.CurrentUser != null
                   && _userAccountService.CurrentUser.UserRole == UserRoleEnum.Administrators;
        }

        #endregion Private Methods

        #region Properties

        public ICommand CancelCommand { get; set; }

        public ObservableCollection<IOptionDialogTab> OptionControls { get; private set; }

        /// <summary>
        /// Bound to the currently shown tab. Setting it always raises a change notification, even
        /// when the same tab is assigned again.
        /// </summary>
        public IOptionDialogTab SelectedDialogTab
        {
            get { return _selectedDialogTab; }
            set
            {
                _selectedDialogTab = value;
                NotifyPropertyChanged(_pageContentArgs);
            }
        }

        public ICommand SubmitCommand { get; set; }

        #endregion

        #region DialogViewModelBase implementation

        /// <summary>
        /// Any parameter at all, whatever its value, resets the selection to the general tab. An
        /// empty parameter list leaves the current selection as it is.
        /// </summary>
        public override void Initialize(params object[] parameters)
        {
            if (!parameters.Any())
            {
                return;
            }

            SelectedDialogTab = _generalOptionViewModel;
        }

        #endregion DialogViewModelBase implementation

        #region Private Methods

        /// <summary>
        /// Static and shared by all instances, since the property name it carries does not vary.
        /// </summary>
        private static readonly PropertyChangedEventArgs _pageContentArgs = ObservableHelper.CreateArgs<OptionDialogWindowViewModel>(
                                                                                                  args => args.SelectedDialogTab);

        /// <summary>
        /// Every tab undoes its pending changes, so a change staged in a shared service (the
        /// account manager's roles and passwords) is not written by a later OK.
        /// </summary>
        private void Cancel()
        {
            foreach (var viewModel in OptionControls)
            {
                viewModel.UndoPendingChanges();
            }

            CloseDialog();
        }

        /// <summary>
        /// The dialog result is set and the window closed first. The save loop then runs only over
        /// tabs whose IsDirty is true, so untouched tabs are not written.
        /// </summary>
        private void Submit()
        {
            DialogResult = true;
            CloseDialog();

            // Apply all dirty tabs
            foreach (var viewModel in OptionControls.Where(viewModel => viewModel.IsDirty))
            {
                viewModel.Save();
            }
        }

        /// <summary>
        /// Wraps the plugin customization so that any exception is logged with its message and
        /// stack trace instead of propagating out of the constructor. Nothing is logged while the
        /// logging service field is null.
        /// </summary>
        private void CustomizeOptionsDialog(ICustomOptionsPlugin customOptionsPlugin, 
                                            IOptionDialogTab generalOptionViewModel, 
                                            IOptionDialogTab loggingOptionViewModel, 
                                            IOptionDialogTab auditTrailOptionViewModel)
        {
            try
            {
                CustomizeBuildInOptionsTab(customOptionsPlugin, generalOptionViewModel, loggingOptionViewModel, auditTrailOptionViewModel);
            }
            catch (Exception ex)
            {
                if (_loggingService != null)
                {
                    string errorLogEvent = string.Format("Failed to customize option dialogs. Error message: {0}.", ex.Message) +
                                           Environment.NewLine + ex.StackTrace;
                    _loggingService.ErrorLogEvent(string.Empty, "OptionDialogWindowViewModel", errorLogEvent);
                }
            }
        }

        /// <summary>
        /// Only the General, Logging and AuditTrail tabs take plugin options. Each of these three
        /// gets SetCustomOptions called even when the lookup returns null.
        /// </summary>
        private static void CustomizeBuildInOptionsTab(ICustomOptionsPlugin customOptionsPlugin,
                                                       IOptionDialogTab generalOptionViewModel,
                                                       IOptionDialogTab loggingOptionViewModel,
                                                       IOptionDialogTab auditTrailOptionViewModel)
        {
            const string BuildInOptionTabNameGeneral = "General";
            const string BuildInOptionTabNameLogging = "Logging";
            const string BuildInOptionTabNameAuditTrail = "AuditTrail";

            ICustomOptions foundCustomOptions = GetCustomOptions(BuildInOptionTabNameGeneral, customOptionsPlugin);
            generalOptionViewModel.SetCustomOptions(foundCustomOptions);

            foundCustomOptions = GetCustomOptions(BuildInOptionTabNameLogging, customOptionsPlugin);
            loggingOptionViewModel.SetCustomOptions(foundCustomOptions);

            foundCustomOptions = GetCustomOptions(BuildInOptionTabNameAuditTrail, customOptionsPlugin);
            auditTrailOptionViewModel.SetCustomOptions(foundCustomOptions);
        }

        /// <summary>
        /// Returns the plugin entry whose key equals the tab name, ignoring case, so a key of
        /// "general" or "GENERAL" matches "General". A null plugin, a null or empty dictionary, or
        /// no matching key all yield null. With two keys differing only in case, the first one
        /// enumerated wins.
        /// </summary>
        private static ICustomOptions GetCustomOptions(string targetBuildInOptionTabName, ICustomOptionsPlugin customOptionsPlugin)
        {
            if (customOptionsPlugin == null)
            {
                return null;
            }

            Dictionary<string, ICustomOptions> entirePlugInCustomOptions = customOptionsPlugin.CustomOptions;
            if (entirePlugInCustomOptions == null || entirePlugInCustomOptions.Count == 0)
            {
                return null;
            }

            foreach (var pair in entirePlugInCustomOptions)
            {
                if (string.Equals(pair.Key, targetBuildInOptionTabName, StringComparison.OrdinalIgnoreCase))
                {
                    return pair.Value;
                }
            }

            return null;
        }

        #endregion Private Methods
    }
}
