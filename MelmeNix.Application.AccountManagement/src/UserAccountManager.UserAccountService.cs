using System;
using System.ComponentModel.Composition;
using System.Linq;
using MelmeNix.Application.Resources.Ui;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.AccountManagement.Services
{
    /// <summary>
    /// The user account service: the user logged in through LogIn, the operations the user's role
    /// may perform, the role names shown to the user and the check of the stored role data. One
    /// shared instance serves both interfaces, so the administration's LogIn sets CurrentUser.
    /// </summary>
    [Export(typeof(IUserAccountService))]
    [Export(typeof(IUserAccountServiceAdministration))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class UserAccountManager : IUserAccountService
    {
        /// <summary>
        /// Nobody is logged in until LogIn: role None may perform no operation.
        /// </summary>
        private UserInformation _currentUser = new UserInformation { UserName = string.Empty, UserRole = UserRoleEnum.None };

        public UserInformation CurrentUser
        {
            get { return _currentUser; }
        }

        /// <summary>
        /// An operation is valid when the current role is at least the lowest role allowed to
        /// perform it; the roles are ordered by rights.
        /// </summary>
        public bool IsOperationValid(UserAccountOperationEnum operation)
        {
            return _currentUser.UserRole != UserRoleEnum.None && _currentUser.UserRole >= GetLowestRole(operation);
        }

        /// <summary>
        /// An unknown operation name is not valid.
        /// </summary>
        public bool IsOperationValid(string operationName)
        {
            UserAccountOperationEnum operation;
            return Enum.TryParse(operationName, out operation) && IsOperationValid(operation);
        }

        /// <summary>
        /// The role's localized name; the OEM staff role, which has none, shows its enum name.
        /// </summary>
        public string Convert(UserRoleEnum userRole)
        {
            switch (userRole)
            {
                case UserRoleEnum.Observer:
                    return ApplicationResource.AccountManagement_Text_UserRoleObserver;
                case UserRoleEnum.Operator:
                    return ApplicationResource.AccountManagement_Text_UserRoleOperator;
                case UserRoleEnum.Maintenance:
                    return ApplicationResource.AccountManagement_Text_UserRoleMaintenance;
                case UserRoleEnum.PlanningEngineer:
                    return ApplicationResource.AccountManagement_Text_UserRolePlanning;
                case UserRoleEnum.Administrator:
                    return ApplicationResource.AccountManagement_Text_UserRoleAdministrator;
                case UserRoleEnum.None:
                    return string.Empty;
                default:
                    return userRole.ToString();
            }
        }

        /// <summary>
        /// The role whose name Convert gives, or None for any other text.
        /// </summary>
        public UserRoleEnum Convert(string userRole)
        {
            return Enum.GetValues(typeof(UserRoleEnum)).Cast<UserRoleEnum>()
                .FirstOrDefault(role => role != UserRoleEnum.None && Convert(role) == userRole);
        }

        public bool VerifyUserAccountData()
        {
            return _userAccountPersistService.CheckUserRoleData();
        }

        public void RestoreUserAccountData()
        {
            _userAccountPersistService.InitializeUserRoleData();
        }

        /// <summary>
        /// Viewing the project, its devices and the help needs any role; reading devices online an
        /// operator; changing device parameters, saving and changing the project's devices and
        /// topology maintenance, the role the login gives a default install (only the
        /// administrator enabled); user management an administrator.
        /// </summary>
        private static UserRoleEnum GetLowestRole(UserAccountOperationEnum operation)
        {
            switch (operation)
            {
                case UserAccountOperationEnum.UserManagement:
                    return UserRoleEnum.Administrator;
                case UserAccountOperationEnum.CreateNewProject:
                case UserAccountOperationEnum.SaveProjectAs:
                case UserAccountOperationEnum.ImportDTMs:
                case UserAccountOperationEnum.Cut:
                case UserAccountOperationEnum.Paste:
                case UserAccountOperationEnum.AddDevice:
                case UserAccountOperationEnum.DeleteDevice:
                case UserAccountOperationEnum.RenameDevice:
                case UserAccountOperationEnum.DeviceImportDTMs:
                case UserAccountOperationEnum.UpdateCatalogue:
                case UserAccountOperationEnum.ReplaceDtm:
                case UserAccountOperationEnum.DtmImport:
                case UserAccountOperationEnum.DtmRename:
                case UserAccountOperationEnum.DtmRemove:
                case UserAccountOperationEnum.DtmReplace:
                case UserAccountOperationEnum.DeviceImport:
                case UserAccountOperationEnum.CutCopy:
                case UserAccountOperationEnum.ExportImportTopology:
                case UserAccountOperationEnum.ScanNetwork:
                case UserAccountOperationEnum.CutNetwork:
                case UserAccountOperationEnum.PasteNetwork:
                case UserAccountOperationEnum.ProjectScanNetwork:
                case UserAccountOperationEnum.Scan:
                case UserAccountOperationEnum.DTMConnect:
                case UserAccountOperationEnum.SaveProject:
                case UserAccountOperationEnum.DownloadParameters:
                case UserAccountOperationEnum.OfflineParameters:
                case UserAccountOperationEnum.OnlineParameters:
                case UserAccountOperationEnum.Configuration:
                case UserAccountOperationEnum.ExecuteStaticFunction:
                case UserAccountOperationEnum.MakeOnlineChanges:
                case UserAccountOperationEnum.EditAndExport:
                case UserAccountOperationEnum.Download:
                case UserAccountOperationEnum.DownloadHardware:
                case UserAccountOperationEnum.DownloadAllDevices:
                    return UserRoleEnum.Maintenance;
                case UserAccountOperationEnum.GoOnline:
                case UserAccountOperationEnum.GoOffline:
                case UserAccountOperationEnum.UploadParameters:
                case UserAccountOperationEnum.AdditionalFunctions:
                case UserAccountOperationEnum.ChannelFunctions:
                case UserAccountOperationEnum.DTMOnlineOffline:
                case UserAccountOperationEnum.Online:
                case UserAccountOperationEnum.Offline:
                case UserAccountOperationEnum.OnlineOperation:
                case UserAccountOperationEnum.UploadAllDevices:
                    return UserRoleEnum.Operator;
                default:
                    return UserRoleEnum.Observer;
            }
        }
    }
}
