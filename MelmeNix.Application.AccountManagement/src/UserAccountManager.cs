/*
 * Buffers per-role changes to the enabled state and the password in memory, and writes them
 * through IUserAccountPersistService only when Commit runs; RollBack discards them. ChangePassword
 * and EnableRole each create a pending entry the first time a role is touched. They fill the field
 * they do not change from the persisted record, so Commit writes a complete set. IsRoleEnabled
 * sees pending entries, but RequirePassword and ValidatePassword read only persisted data, so an
 * uncommitted password change does not affect them. Administrator cannot be changed by EnableRole,
 * and IsRoleEnabled always reports it as enabled.
 */
using System.Collections.Generic;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application.AccountManagement.Services
{
    public partial class UserAccountManager : IUserAccountServiceAdministration
    {
        /// <summary>
        /// Both services are supplied by MEF composition, and the pending table starts empty.
        /// </summary>
        [System.ComponentModel.Composition.ImportingConstructor]
        public UserAccountManager(ISecurePasswordService securePasswordService, IUserAccountPersistService userAccountPersistService)
        {
            _securePasswordService = securePasswordService;
            _userAccountPersistService = userAccountPersistService;
            _userRoleInfoTable = new Dictionary<UserRoleEnum, UserRoleInfo>();
        }
        public void ChangePassword(UserRoleEnum userRole, string password)
        {
            if (userRole == UserRoleEnum.None)
            {
                return;
            }

            // A null or empty password clears the role's password: hash and salt are both stored
            // as empty strings. RequirePassword and ValidatePassword read that as no password set.
            if (password == null )
            {
                password = string.Empty;
            }
            string hashedPassword;
            string salt;
            if (password == string.Empty)
            {
                hashedPassword = string.Empty;
                salt = string.Empty;
            }
            else
            {
                hashedPassword = _securePasswordService.HashPassword(password, out salt);
            }

            // An existing pending entry is updated in place, which keeps any enabled change
            // already pending for this role.
            if (_userRoleInfoTable.ContainsKey(userRole))
            {
                var userRoleInfo = _userRoleInfoTable[userRole];
                userRoleInfo.HashedPassword = hashedPassword;
                userRoleInfo.Salt = salt;
                return;
            }

            // On the first change for this role, the persisted enabled flag is read so that Commit
            // does not overwrite it with a default. The old hash and salt are discarded.
            string oldHashedPassword;
            string oldSalt;
            bool enabled;
            _userAccountPersistService.ReadUserRoleInfo(userRole, out oldHashedPassword, out oldSalt, out enabled);
            var newUserRoleInfo = new UserRoleInfo();
            newUserRoleInfo.Enabled = enabled;
            newUserRoleInfo.HashedPassword = hashedPassword;
            newUserRoleInfo.Salt = salt;
            _userRoleInfoTable.Add(userRole, newUserRoleInfo);
        }

        public void EnableRole(UserRoleEnum userRole, bool enable)
        {
            if (userRole == UserRoleEnum.None)
            {
                return;
            }

            // Administrator is neither enabled nor disabled here, and no pending entry is created
            // for it.
            if (userRole == UserRoleEnum.Administrator)
            {
                return;
            }

            // Updating in place keeps any pending password change for this role.
            if (_userRoleInfoTable.ContainsKey(userRole))
            {
                var userRoleInfo = _userRoleInfoTable[userRole];
                userRoleInfo.Enabled = enable;
                return;
            }

            // The persisted hash and salt are carried into the new entry, so Commit writes them
            // back unchanged.
            string hashedPassword;
            string salt;
            bool oldEnabled;
            _userAccountPersistService.ReadUserRoleInfo(userRole, out hashedPassword, out salt, out oldEnabled);
            var newUserRoleInfo = new UserRoleInfo();
            newUserRoleInfo.Enabled  = enable;
            newUserRoleInfo.HashedPassword = hashedPassword;
            newUserRoleInfo.Salt = salt;
            _userRoleInfoTable.Add(userRole, newUserRoleInfo);
        }

        public bool IsRoleEnabled(UserRoleEnum userRole)
        {
            if (userRole == UserRoleEnum.None)
            {
                return false;
            }

            if (userRole == UserRoleEnum.Administrator)
            {
                return true;
            }

            // A pending value takes precedence over the stored one, so the answer reflects
            // uncommitted EnableRole calls.
            if (_userRoleInfoTable.ContainsKey(userRole))
            {
                var userRoleInfo = _userRoleInfoTable[userRole];
                return userRoleInfo.Enabled;
            }

            string hashedPassword;
            string salt;
            bool enabled;
            _userAccountPersistService.ReadUserRoleInfo(userRole, out hashedPassword, out salt, out enabled);
            return enabled;

        }

        /// <summary>
        /// Returns true when the persisted hash is not empty. Pending ChangePassword calls are not
        /// seen, and None reports true.
        /// </summary>
        public bool RequirePassword(UserRoleEnum userRole)
        {
            if (userRole == UserRoleEnum.None)
            {
                return true;
            }
            string hashedPassword;
            string salt;
            bool enabled;
            _userAccountPersistService.ReadUserRoleInfo(userRole, out hashedPassword, out salt, out enabled);
            return hashedPassword != string.Empty;

        }

        public bool ValidatePassword(UserRoleEnum userRole, string password)
        {
            if (userRole == UserRoleEnum.None)
            {
                return false;
            }

            if (password == null)
            {
                password = string.Empty;
            }

            string hashedPassword;
            string salt;
            bool enabled;
            _userAccountPersistService.ReadUserRoleInfo(userRole, out hashedPassword, out salt, out enabled);
            // An empty stored hash means no password is set: only a null or empty input matches,
            // and the hashing service is not called.
            if (hashedPassword == string.Empty)
            {
                return password == string.Empty;
            }
            
            return _securePasswordService.ValidPassword(password, hashedPassword, salt);
        }
        /// <summary>
        /// For every pending role, writes the enabled flag first and then the hash and salt, and
        /// finally clears the table. If a write throws, Clear is skipped and every entry stays
        /// pending, including entries already written.
        /// </summary>
        public void Commit()
        {
            foreach (var kv in _userRoleInfoTable)
            {
                var userRole = kv.Key;
                var userRoleInfo = kv.Value;
                _userAccountPersistService.ActivateUserRole(userRole, userRoleInfo.Enabled);
                _userAccountPersistService.SaveUserRolePassword(userRole, userRoleInfo.HashedPassword, userRoleInfo.Salt);
            }

            _userRoleInfoTable.Clear();
        }

        /// <summary>
        /// Only records the user; no password check happens here.
        /// </summary>
        public void LogIn(UserInformation user)
        {
            _currentUser = user;
        }

        public void RollBack()
        {
            _userRoleInfoTable.Clear();
        }

        readonly ISecurePasswordService _securePasswordService;
        readonly IUserAccountPersistService _userAccountPersistService;
        /// <summary>
        /// Holds pending changes keyed by role. ChangePassword and EnableRole fill it, and Commit
        /// and RollBack empty it.
        /// </summary>
        readonly Dictionary<UserRoleEnum, UserRoleInfo> _userRoleInfoTable; 

        private class UserRoleInfo
        {
            public bool Enabled
            {
                get;
                set;
            }

            public string HashedPassword
            {
                get;
                set;
            }

            public string Salt
            {
                get;
                set;
            }
        }
    }
}
