/*
 * Backs a dialog that changes the password of one user role. Initialize must run first: it takes
 * the role from its first parameter, clears the new and confirm fields, and hides the
 * original-password row when the stored password already validates against an empty string. The OK
 * command checks the original password with the account service and then checks the new password
 * against its confirmation. If both pass, it stores the new password and closes with a true
 * result; otherwise it shows a localized error and leaves the dialog open. Cancel only closes the
 * dialog.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Cinch;
using Microsoft.Practices.Prism.Commands;
using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    using System.ComponentModel;

    /// <summary>
    /// This is viewmodel of change password dialog
    /// </summary>
    [Export("ChangePasswordDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(ChangePasswordWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ChangePasswordViewModel : DialogViewModelBase
    {
        private readonly IOnlineHelpManager _onlineHelpManager;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IUserAccountServiceAdministration _userAccountServiceAdministration;
        private readonly ILocalizeService _localizeService;
        private string _originalPassword;
        private string _newPassword;
        private string _confirmPassword;
        private UserRoleEnum _userRole;
        /// <summary>
        /// Starting height; Initialize lowers it to 165 (30 less) when the original-password row is
        /// collapsed.
        /// </summary>
        private int _dialogHeight = 195;
        private GridLength _originalPasswordControlHeight = GridLength.Auto;
        private Visibility _originalControlsVisible;
        /// <summary>
        /// Change-notification arguments are built once per type from property expressions, so the
        /// setters below reuse them instead of creating a new args object on each assignment.
        /// </summary>
        private static readonly PropertyChangedEventArgs _orignalPasswordArgs = Cinch.ObservableHelper.CreateArgs<ChangePasswordViewModel>(args => args.OriginalPassword);
        private static readonly PropertyChangedEventArgs _newPasswordArgs = Cinch.ObservableHelper.CreateArgs<ChangePasswordViewModel>(args => args.NewPassword);
        private static readonly PropertyChangedEventArgs _confirmPasswordArgs = Cinch.ObservableHelper.CreateArgs<ChangePasswordViewModel>(args => args.ConfirmPassword);

        /// <summary>
        /// Gets or sets command to ok
        /// </summary>
        public ICommand OkCommand { get; set; }

        /// <summary>
        /// Gets or sets command to cancel
        /// </summary>
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Gets or sets dialog height
        /// </summary>
        public int DialogHeight { get { return _dialogHeight; } set { _dialogHeight = value; } }

        /// <summary>
        /// Gets or sets original password control height
        /// </summary>
        public GridLength OriginalPasswordControlHeight { get { return _originalPasswordControlHeight; } set { _originalPasswordControlHeight = value; } }

        /// <summary>
        /// Gets or sets original control visibility
        /// </summary>
        public Visibility OriginalControlsVisible { get { return _originalControlsVisible; } set { _originalControlsVisible = value; } }

        /// <summary>
        /// Gets or sets a value indicating whether help icon should be visible. 
        /// </summary>
        public bool IsHelpVisible { get; set; }

        /// <summary>
        /// Gets or sets original password
        /// </summary>
        public string OriginalPassword
        {
            get { return _originalPassword; }
            set
            {
                _originalPassword = value;
                NotifyPropertyChanged(_orignalPasswordArgs);
            }
        }

        /// <summary>
        /// Gets or sets new password
        /// </summary>
        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                _newPassword = value;
                NotifyPropertyChanged(_newPasswordArgs);
            }
        }

        /// <summary>
        /// Gets or sets confirm password
        /// </summary>
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set
            {
                _confirmPassword = value;
                NotifyPropertyChanged(_confirmPasswordArgs);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangePasswordViewModel"/> class.
        /// </summary>
        /// <param name="dialogService"></param>
        /// <param name="onlineHelpManager">Online help manager.</param>
        /// <param name="messageBoxService"></param>
        /// <param name="localizeService"></param>
        /// <param name="userAccountServiceAdministration"></param>
        [ImportingConstructor]
        public ChangePasswordViewModel(IDialogService dialogService,
                                       IOnlineHelpManager onlineHelpManager,
                                       IMessageBoxService messageBoxService,
                                       ILocalizeService localizeService,
                                       IUserAccountServiceAdministration userAccountServiceAdministration)
            : base(dialogService)
        {
            _onlineHelpManager = onlineHelpManager;
            _messageBoxService = messageBoxService;
            _localizeService = localizeService;
            _userAccountServiceAdministration = userAccountServiceAdministration;
            // Read once at construction. IsHelpVisible raises no change notification, so a later
            // change in help availability does not reach the view.
            IsHelpVisible = _onlineHelpManager.IsHelpAvailable;
            CancelCommand = new DelegateCommand(CloseExecute);
            // OK is always enabled because CanExecute returns true. Validation happens when the
            // command runs, in ComparePasswordChange, which reports failures in a message box
            // instead of disabling the button.
            OkCommand = new SimpleCommand<object, object>(CanExecute, ComparePasswordChange);
        }

        /// <summary>
        /// Gets user role.
        /// </summary>
        /// <param name="parameters">
        /// Current user
        /// </param>
        public override void Initialize(params object[] parameters)
        {
            // Parameter 0 must be a boxed UserRoleEnum. The unboxing cast throws if the array is
            // empty or holds null or another type.
            _userRole = (UserRoleEnum)parameters[0];
            // Both fields start empty, so pressing OK without typing compares two empty strings,
            // which passes the match check.
            NewPassword = string.Empty;
            ConfirmPassword = string.Empty;

            // When no original password, can input the new password directly.
            if (_userAccountServiceAdministration.ValidatePassword(_userRole, string.Empty))
            {
                // These setters raise no change notification, so the smaller height and the hidden
                // row reach the view only if it reads them after Initialize.
                DialogHeight = 165;
                OriginalPasswordControlHeight = new GridLength(0);
                OriginalControlsVisible = Visibility.Hidden;
            }
        }

        private bool CanExecute(object obj)
        {
            return true;
        }

        private void ComparePasswordChange(object obj)
        {
            string message;
            if (PasswordChangable(out message))
            {
                // The result is marked true and the new password is stored for the role before the
                // dialog closes. A failed validation takes the else branch, so the dialog stays
                // open for another try.
                DialogResult = true;
                _userAccountServiceAdministration.ChangePassword(_userRole, NewPassword);
                CloseExecute();
            }
            else
            {
                _messageBoxService.Show(message, MessageBoxButtons.Ok, MessageBoxIcon.None, DefaultButton.Button1);
            }
        }

        /// <summary>
        /// Checks run in order and only the first failure is reported, so a wrong original password
        /// hides a mismatch. Example: original wrong, new "a", confirm "b" gives only the
        /// original-password error. Returns true with an empty message when both checks pass.
        /// </summary>
        private bool PasswordChangable(out string errorMessage)
        {
            errorMessage = string.Empty;
            var result = true;
            if (!_userAccountServiceAdministration.ValidatePassword(_userRole, OriginalPassword))
            {
                errorMessage = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "AccountManagement_Text_OriginalPasswordError");
                result = false;
            }
            else if (NewPassword != ConfirmPassword)
            {
                // String != is an ordinal comparison, and null differs from empty. Initialize sets
                // both fields to empty, so they start equal.
                errorMessage = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "AccountManagement_Text_PasswordsNoMatch");
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Closes change password dialog
        /// </summary>
        private void CloseExecute()
        {
            CloseDialog();
        }
    }
}
