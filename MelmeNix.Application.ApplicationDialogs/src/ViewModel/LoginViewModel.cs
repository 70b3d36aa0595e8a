/*
 * Drives the login dialog. The constructor builds the list of enabled roles and preselects the
 * last role saved in user settings. Initialize can then replace that role and lock the dialog. The
 * authentication command turns the chosen display string back into a role and validates the
 * password. On success it saves the role, logs a user in and closes the dialog; on failure it
 * shows a localized message and raises PasswordInvalid. Cancel only closes the dialog.
 */
namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Composition;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Input;
    using Cinch;
    using Microsoft.Practices.Prism.Commands;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.Infrastructure.Dialog;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Application.Services;
    using MelmeNix.Runtime;

    /// <summary>
    /// Non-shared creation gives each import its own instance, so a role or password typed in one
    /// login is not seen by the next.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [DialogViewModel(DialogType = typeof(View.LoginWindow))]
    [Export("LoginDialog", typeof(IDialogViewModel))]
    public class LoginViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Built once per type and reused by each setter for every notification.
        /// </summary>
        private static readonly PropertyChangedEventArgs _userRoleArgs = ObservableHelper.CreateArgs<LoginViewModel>(args => args.UserRole);
        private static readonly PropertyChangedEventArgs _passwordArgs = ObservableHelper.CreateArgs<LoginViewModel>(args => args.Password);
        private static readonly PropertyChangedEventArgs _isEnabledArgs = ObservableHelper.CreateArgs<LoginViewModel>(args => args.IsEnabled);
        private readonly IUserAccountServiceAdministration _userAccountServiceAdministration;
        private readonly IUserAccountService _userAccountService;
        private readonly ILocalizeService _localizeService;
        private readonly IUserSettings _userSettings;
        private readonly IOnlineHelpManager _onlineHelpManager;
        private readonly IMessageBoxService _messageBoxService;
        private readonly IOEMSettings _oemResourceManager;
        private string _userRole;
        private string _password;
        private bool _isEnabled;

        [ImportingConstructor]
        public LoginViewModel(
            IUserAccountServiceAdministration userAccountServiceAdministration,
            IUserAccountService userAccountService,
            IDialogService dialogService,
            ILocalizeService localizeService,
            IUserSettings userSettings,
            IOnlineHelpManager onlineHelpManager,
            IMessageBoxService messageBoxService,
            IOEMSettings oemResourceManager) : base(dialogService)
        {
            AuthenticationCommand = new DelegateCommand(VerificationExecute);
            CancelCommand = new DelegateCommand(CloseExecute);
            _userAccountServiceAdministration = userAccountServiceAdministration;
            _userAccountService = userAccountService;
            _localizeService = localizeService;
            _userSettings = userSettings;
            _onlineHelpManager = onlineHelpManager;
            _messageBoxService = messageBoxService;
            _oemResourceManager = oemResourceManager;
            DialogPosition = DialogPosition.CenterOwner;
            IsEnabled = true;
            // This resolves to the private parameterless overload, not the params override,
            // because C# prefers a method that fits without expanding params.
            Initialize();
        }

        /// <summary>
        /// Starts as an empty delegate so it can be raised without a null check; it is raised with
        /// null event data.
        /// </summary>
        public event EventHandler PasswordInvalid = delegate { };

        public ICommand AuthenticationCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Holds the display string produced by Convert, not the enum; the setter notifies even
        /// when the value is unchanged.
        /// </summary>
        public string UserRole
        {
            get
            {
                return _userRole;
            }

            set
            {
                _userRole = value;
                NotifyPropertyChanged(_userRoleArgs);
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }

            set
            {
                _password = value;
                NotifyPropertyChanged(_passwordArgs);
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            set
            {
                _isEnabled = value;
                NotifyPropertyChanged(_isEnabledArgs);
            }
        }

        /// <summary>
        /// Set once from the help manager during construction and raises no change notification.
        /// </summary>
        public bool IsHelpVisible { get; set; }

        public List<string> Roles { get; private set; }

        /// <summary>
        /// Needs at least two entries: a non-string first entry gives a null role, and a missing or
        /// non-bool second entry throws. Passing true disables the dialog; false leaves it as the
        /// constructor set it, which is enabled.
        /// </summary>
        public override void Initialize(params object[] parameters)
        {
            UserRole = parameters[0] as string;
            var isEnabled = (bool)parameters[1];
            if (isEnabled)
            {
                IsEnabled = false;
            }
        }

        /// <summary>
        /// DialogResult takes the outcome of ValidatePassword, so the caller sees a successful
        /// check only after this path runs.
        /// </summary>
        private void VerificationExecute()
        {
            var userRole = _userAccountService.Convert(UserRole);
            DialogResult = _userAccountServiceAdministration.ValidatePassword(userRole, Password);

            if (DialogResult.Value)
            {
                // The role is saved and the login recorded before the dialog closes, so both are
                // done by the time the caller resumes.
                SaveUserRoleWithSettingsData();
                SetSystemUserLogIn(userRole);
                CloseExecute();
            }
            else
            {
                var applicationName = _oemResourceManager.ApplicationName;
                var label = _localizeService.GetLocalizedStringByKey(ResourceCategory.TechnicalDialogString, "ApplicationDialog_Text_WrongPassword");
                // The localized text is expected to carry a {0} slot for the application name.
                label = string.Format(CultureInfo.CurrentCulture, label, applicationName);
                _messageBoxService.Show(label, MessageBoxButtons.OK, MessageBoxIcon.None, DefaultButton.Button1);
                PasswordInvalid(this, null);
            }
        }

        private void CloseExecute()
        {
            CloseDialog();
        }

        private void SetSystemUserLogIn(UserRoleEnum userRole)
        {
            var currentUser = new UserInformation { UserName = userRole.ToString(), UserRole = userRole, OperationPhase = OperationPhaseEnum.OnlineOperation };
            _userAccountServiceAdministration.LogIn(currentUser);
        }

        /// <summary>
        /// Roles must be filled before the settings lookup, which searches it. The lookup writes
        /// _userRole directly, so no change notification is raised.
        /// </summary>
        private void Initialize()
        {
            Roles = GetDefaultUserRoles();
            InitializeUserRoleWithSettingsData();
            IsHelpVisible = _onlineHelpManager.IsHelpAvailable;
        }

        private void SaveUserRoleWithSettingsData()
        {
            // Stores the role as its integer value; InitializeUserRoleWithSettingsData casts it
            // back to the enum.
            var role = (int)_userAccountService.Convert(_userRole);
            _userSettings.LastUserRole = role;
        }

        /// <summary>
        /// The saved integer is cast to the enum and turned into its display string. If that string
        /// is in Roles, it is used, with None mapped to the first role. Otherwise the first role is
        /// used, and First throws if no role is enabled.
        /// </summary>
        private void InitializeUserRoleWithSettingsData()
        {
            var currentRole = (UserRoleEnum)_userSettings.LastUserRole;
            var userRoleString = _userAccountService.Convert(currentRole);
            var contains = Roles.Any(item => item.Equals(userRoleString));
            if (contains)
            {
                _userRole = currentRole == UserRoleEnum.None ? Roles.FirstOrDefault() : _userAccountService.Convert(currentRole);
            }
            else
            {
                _userRole = Roles.First();
            }
        }

        private List<string> GetDefaultUserRoles()
        {
            var userRoles = new List<string>();
            // Enum.GetValues returns members in order of their underlying values, and that order
            // decides the order of the list; a role with several names is listed once.
            foreach (UserRoleEnum value in Enum.GetValues(typeof(UserRoleEnum)).Cast<UserRoleEnum>().Distinct())
            {
                // None and every role the administration service reports as disabled are skipped.
                if (value != UserRoleEnum.None && _userAccountServiceAdministration.IsRoleEnabled(value))
                {
                    var displayValue = _userAccountService.Convert(value);
                    userRoles.Add(displayValue);
                }
            }

            return userRoles;
        }
    }
}
