/*
 * Decides at startup how the user gets logged in. The decision uses a verification of the stored
 * user account data and the role and password passed on the command line. DoLogin either restores
 * corrupt data, logs in directly through LoginAsUser, or opens the login dialog through
 * ShowLoginDialog. It returns true on success, or the dialog's result when the dialog is shown.
 * The class is a shared MEF export, and every dependency arrives through the importing
 * constructor. It keeps no state between calls beyond those dependencies.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Threading;
using MelmeNix.Application.ApplicationDialogs.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Resources;
using MelmeNix.Runtime;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationDialogs.Service
{
    /// <summary>
    /// Handles the login at the beginning of the application. After login the user
    /// role and the application mode are set.
    /// </summary>
    [Export(typeof(ILoginService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LoginService : ILoginService
    {
        private readonly IUserAccountService _userAccountService;
        private readonly ICommandLineArgsManager _commandLineArgsManager;
        private readonly IUserAccountServiceAdministration _userAccountServiceAdministration;
        private readonly IDialogService _dialogService;
        private readonly ILocalizeService _localizeService;
        /// <summary>
        /// This dependency is used here only for ApplicationName, which goes into the wrong-role
        /// message and the dialog title.
        /// </summary>
        private readonly IOEMSettings _oemResourceManager;
        private readonly IMessageBoxService _messageBoxService;
        /// <summary>
        /// Consulted only when account data fails verification, to choose between automatic restore
        /// and returning false.
        /// </summary>
        private readonly IOsUserRoleService _osUserRoleService;

        /// <summary>
        /// Initializes an new instance of the LoginService.
        /// </summary>
        [ImportingConstructor]
        public LoginService(ICommandLineArgsManager commandLineArgsManager, IUserAccountService userAccountService,
            IUserAccountServiceAdministration userAccountServiceAdministration,
            IDialogService dialogService, ILocalizeService localizeService, IOEMSettings oemResourceManager,
            IMessageBoxService messageBoxService, IOsUserRoleService osUserRoleService)
        {
            // Every dependency is stored unchanged; the constructor does no other work and calls
            // no service.
            this._commandLineArgsManager = commandLineArgsManager;
            this._userAccountService = userAccountService;
            this._userAccountServiceAdministration = userAccountServiceAdministration;
            this._dialogService = dialogService;
            this._localizeService = localizeService;
            this._oemResourceManager = oemResourceManager;
            this._messageBoxService = messageBoxService;
            this._osUserRoleService = osUserRoleService;
        }

        /// <summary>
        /// Does the login.
        /// </summary>
        public bool DoLogin()
        {
            // Verify if User Role Data is corrupt
            if (!_userAccountService.VerifyUserAccountData())
            {
                // For Admins we can restore the data automatically. The security relevant rights are available in the logon file.
                if (_osUserRoleService.IsAdminRole())
                {
                    // Show warning
                    var captionText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Gui,
                        ResourceKeys.SecurityAlert);
                    var messageText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Gui,
                        ResourceKeys.RestoreUserRoleData);
                    // The warning is shown before RestoreUserAccountData is called.
                    _messageBoxService.Show(messageText, captionText, MessageBoxButtons.Ok,
                        MessageBoxIcon.Exclamation, DefaultButton.Button1);
                    // Restore User Role
                    _userAccountService.RestoreUserAccountData();
                    // On this path the method itself neither calls LoginAsUser nor shows the login
                    // dialog before it returns true.
                    return true;
                }

                // not Admin found --> Show Error and switch to Viewer mode.
                {
                    // For a user who is not an administrator, only the error is shown and no
                    // restore is attempted.
                    var captionText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Gui,
                        ResourceKeys.SecurityAlert);
                    var messageText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Gui,
                        ResourceKeys.UserRoleDataCorrupt);
                    _messageBoxService.Show(messageText, captionText, MessageBoxButtons.Ok,
                        MessageBoxIcon.Error, DefaultButton.Button1);
                }
                return false; // --> switch to Viewer mode
            }

            // userRoleInCommandLine is the converted form of the role. It serves only as the
            // format argument of the two role-not-active messages.
            var role = _commandLineArgsManager.CommandLineArgs.UserRole;
            var userRoleInCommandLine = _userAccountService.Convert(role);

            // On the Administrator path, an invalid role text gives an error and then the dialog.
            // If Operator, PlanningEngineer, Viewer or Service is enabled, the Administrator
            // dialog opens. Otherwise Maintenance logs in directly when it needs no password.
            if (role == UserRoleEnum.Administrator)
            {
                if (!_commandLineArgsManager.CommandLineArgs.IsUserRoleValid)
                {
                    string applicationName = _oemResourceManager.ApplicationName;
                    string messageText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Gui,
                        ResourceKeys.ApplicationDialog_Text_WrongUserRole);
                    // The message is formatted with the current thread culture. The application
                    // name is the first argument and the unconverted command-line role text is the
                    // second.
                    messageText = String.Format(Thread.CurrentThread.CurrentCulture, messageText,
                        applicationName, _commandLineArgsManager.CommandLineArgs.UserRoleText);

                    _messageBoxService.Show(messageText, MessageBoxButtons.Ok, MessageBoxIcon.Error, DefaultButton.Button1);
                    // The role is Administrator here, so ShowLoginDialog skips Initialize for the
                    // view model.
                    return ShowLoginDialog(role);
                }

                // check if any other role is enabled
                if (_userAccountServiceAdministration.IsRoleEnabled(UserRoleEnum.Operator) ||
                    _userAccountServiceAdministration.IsRoleEnabled(UserRoleEnum.PlanningEngineer) ||
                    _userAccountServiceAdministration.IsRoleEnabled(UserRoleEnum.Viewer) ||
                    _userAccountServiceAdministration.IsRoleEnabled(UserRoleEnum.Service))
                {
                    // perform admin login and show dialog
                    return ShowLoginDialog(UserRoleEnum.Administrator);
                }

                // check if the maintenance user does not require a password
                if (_userAccountService.RequirePassword(UserRoleEnum.Maintenance) == false)
                {
                    // Reached only when none of the four other roles is enabled and Maintenance
                    // requires no password. No dialog is shown.
                    LoginAsUser(UserRoleEnum.Maintenance);
                    return true;
                }

                // perform admin login and show dialog
                return ShowLoginDialog(UserRoleEnum.Administrator);
            }

            // check if password is valid for given role and use it to login as other user
            if (_userAccountServiceAdministration.IsRoleEnabled(role))
            {
                // For any role other than Administrator that is enabled, a command-line password
                // that passes validation logs in directly. A password that fails validation falls
                // back to the dialog preset to that role.
                if (_userAccountServiceAdministration.ValidatePassword(role,
                    _commandLineArgsManager.CommandLineArgs.Password))
                {
                    LoginAsUser(role);
                    return true;
                }

                return ShowLoginDialog(role);
            }

            // For a role that is not enabled, every role except PlanningEngineer ends with a
            // warning and false. PlanningEngineer gets a warning followed by the Administrator
            // dialog.
            if (role != UserRoleEnum.PlanningEngineer)
            {
                // show a message that the role is not active
                string message = _localizeService.GetLocalizedStringByKey(
                    ResourceCategory.Gui, ResourceKeys.ApplicationDialog_Text_NormalRoleNotActive);
                message = String.Format(Thread.CurrentThread.CurrentCulture, message, userRoleInCommandLine);
                _messageBoxService.Show(message, MessageBoxButtons.Ok, MessageBoxIcon.Warning, DefaultButton.Button1);
                return false;
            }

            // show a message that the planning role is not active
            string messageText2 = _localizeService.GetLocalizedStringByKey(
                ResourceCategory.Gui, ResourceKeys.ApplicationDialog_Text_PlanningNotActive);
            messageText2 = String.Format(Thread.CurrentThread.CurrentCulture, messageText2, userRoleInCommandLine);
            _messageBoxService.Show(messageText2, MessageBoxButtons.Ok, MessageBoxIcon.Warning, DefaultButton.Button1);
            return ShowLoginDialog(UserRoleEnum.Administrator);
        }

        /// <summary>
        /// Logins as user.
        /// </summary>
        private void LoginAsUser(UserRoleEnum role)
        {
            // UserName is the enum member's name; Maintenance, for example, gives "Maintenance".
            // OperationPhase is always Normal for a direct login.
            var user = new UserInformation
            {
                UserName = role.ToString(),
                UserRole = role,
                OperationPhase = OperationPhaseEnum.Normal
            };

            _userAccountServiceAdministration.LogIn(user);
        }

        /// <summary>
        /// Shows the login dialog.
        /// </summary>
        private bool ShowLoginDialog(UserRoleEnum userRole)
        {
            // The dialog view model is resolved by the name "LoginDialog" from the service locator
            // on each call, rather than being injected.
            var loginDialogViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDialogViewModel>("LoginDialog");
            // For roles other than Administrator, the view model is initialized with the converted
            // role and true. For Administrator, Initialize is not called.
            if (userRole != UserRoleEnum.Administrator)
                loginDialogViewModel.Initialize(_userAccountService.Convert(userRole), true);

            var applicationName = _oemResourceManager.ApplicationName;
            // The title uses the invariant culture, while the messages in DoLogin use the current
            // thread culture.
            loginDialogViewModel.Title = string.Format(CultureInfo.InvariantCulture,
                _localizeService.GetLocalizedStringByKey(ResourceCategory.Gui, ResourceKeys.LogInTitle),
                applicationName);

            _dialogService.ShowDialog(loginDialogViewModel);
            // A null DialogResult counts as false, so a dialog that sets no result fails the
            // login.
            return loginDialogViewModel.DialogResult.GetValueOrDefault();
        }
    }
}
