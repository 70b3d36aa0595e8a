/*
 * Stores each role's password hash, salt and enabled flag in its own subkey under
 * HKEY_LOCAL_MACHINE, at a path built once from a setting read through OEMResourcesManager and
 * then cached. The hash is the key's default (unnamed) value, the salt is a string named "salt",
 * and the flag is a DWORD named "enabled" set to 1 or 0. InitializeUserRoleData creates or resets
 * the six role keys, and CheckUserRoleData tests that all six exist. The read and write methods
 * open an existing key and reject UserRoleEnum.None with an ArgumentException. Each method opens
 * and disposes its own key handle.
 */
using Microsoft.Win32;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using System;
using System.ComponentModel.Composition;

namespace MelmeNix.Application.AccountManagement.Services
{
    [Export(typeof(IUserAccountPersistService))]
    public class UserAccountPersistService : IUserAccountPersistService
    {
        [ImportingConstructor]
        public UserAccountPersistService()
        {
        }

        /// <summary>
        /// True only when a registry key exists for every one of the six roles; values inside the
        /// keys are not checked.
        /// </summary>
        public bool CheckUserRoleData()
        {
            if (!CheckUserRoleInfo(UserRoleEnum.Administrator))
            {
                return false;
            }

            if (!CheckUserRoleInfo(UserRoleEnum.Engineer))
            {
                return false;
            }

            if (!CheckUserRoleInfo(UserRoleEnum.Operator))
            {
                return false;
            }

            if (!CheckUserRoleInfo(UserRoleEnum.Maintenance))
            {
                return false;
            }

            if (!CheckUserRoleInfo(UserRoleEnum.OemStaff))
            {
                return false;
            }

            if (!CheckUserRoleInfo(UserRoleEnum.Observer))
            {
                return false;
            }

            return true;
        }

        public void SaveUserRolePassword(UserRoleEnum userRole, string hashedPassword, string salt)
        {
            if(userRole == UserRoleEnum.None)
            {
                throw new ArgumentException(string.Format("The argument {0} can't be {1}.", "userRole", UserRoleEnum.None));
            }

            // Empty strings are accepted and mean no password; only null is rejected.
            if (hashedPassword == null)
            {
                throw new ArgumentNullException(string.Format("The argument {0} can't be null.", "hashedPassword"));
            }

            if(salt == null)
            {
                throw new ArgumentNullException(string.Format("The argument {0} can't be null.", "salt"));
            }

            RegistryKey key = null;
            try
            {
                // GetUserRoleKey only opens an existing key, so the role key must already exist,
                // as InitializeUserRoleData ensures.
                key = GetUserRoleKey(userRole, true);
                // String.Empty as the value name targets the key's default value, which holds the
                // hash.
                key.SetValue(String.Empty, hashedPassword, RegistryValueKind.String);
                key.SetValue(SaltKeyValueName, salt, RegistryValueKind.String);
            }
            finally
            {
                if (key != null)
                {
                    key.Dispose();
                }
            }
        }

        public void ReadUserRoleInfo(UserRoleEnum userRole, out string hashedPassword, out string salt, out bool enabled)
        {
            if (userRole == UserRoleEnum.None)
            {
                throw new ArgumentException(string.Format("The argument {0} can't be {1}.", "userRole", UserRoleEnum.None));
            }

            RegistryKey key = null;
            try
            {
                key = GetUserRoleKey(userRole, false);
                // The casts expect the kinds this class writes: strings for the hash and salt, and
                // a DWORD for the flag.
                hashedPassword = (string)key.GetValue(String.Empty);
                salt = (string)key.GetValue(SaltKeyValueName);
                // A missing enabled value falls back to 0 and gives false; any non-zero DWORD
                // gives true.
                enabled = (int)key.GetValue(EnabledKeyValueName, 0) != 0;
            }
            finally
            {
                if(key != null)
                {
                    key.Dispose();
                }
            }
        }

        public void ActivateUserRole(UserRoleEnum userRole, bool enabled)
        {
            if (userRole == UserRoleEnum.None)
            {
                throw new ArgumentException(string.Format("The argument {0} can't be {1}.", "userRole", UserRoleEnum.None));
            }

            RegistryKey key = null;
            try
            {
                key = GetUserRoleKey(userRole, true);
                // Stores true as 1 and false as 0.
                key.SetValue(EnabledKeyValueName, enabled ? 1 : 0, RegistryValueKind.DWord);
            }
            finally
            {
                if (key != null)
                {
                    key.Dispose();
                }
            }

        }

        /// <summary>
        /// This method must be called using elevated rights.
        /// When user calls this method, user account control for elevated rights should be consent.
        /// </summary>
        public void InitializeUserRoleData()
        {
            // Existing values are overwritten, so every role ends with an empty password and only
            // Administrator is enabled.
            CreateDefaultUserRoleInfo(UserRoleEnum.Administrator);
            CreateDefaultUserRoleInfo(UserRoleEnum.Engineer);
            CreateDefaultUserRoleInfo(UserRoleEnum.Operator);
            CreateDefaultUserRoleInfo(UserRoleEnum.Maintenance);
            CreateDefaultUserRoleInfo(UserRoleEnum.OemStaff);
            CreateDefaultUserRoleInfo(UserRoleEnum.Observer);
        }
        /// <summary>
        /// Returns null when the key does not exist; write access is needed for SetValue.
        /// </summary>
        private RegistryKey GetUserRoleKey(UserRoleEnum userRole, bool withWriteAccess)
        {
            var fdtUserRoleKeyPath = GetFdtUserRoleKeyPath();
            // For example, a setting of "X" and the Engineer role give
            // SOFTWARE\X\FdtUserRole\Engineer, using the enum member's name.
            var userAccountKeyPath = fdtUserRoleKeyPath + @"\" + userRole.ToString();
            return Registry.LocalMachine.OpenSubKey(userAccountKeyPath, withWriteAccess);
        }

        private void CreateDefaultUserRoleInfo(UserRoleEnum userRole)
        {
            if (userRole == UserRoleEnum.None)
            {
                return;
            }

            // Only Administrator starts out enabled.
            bool enable = userRole == UserRoleEnum.Administrator;
            RegistryKey baseKey = null;
            try
            {
                var fdtUserRoleKeyPath = GetFdtUserRoleKeyPath();
                var userAccountKeyPath = fdtUserRoleKeyPath + @"\" + userRole.ToString();
                // Opens the key if it exists; otherwise CreateSubKey creates it along with any
                // missing parent keys.
                baseKey = Registry.LocalMachine.OpenSubKey(userAccountKeyPath, true);
                if (baseKey == null)
                {
                    baseKey = Registry.LocalMachine.CreateSubKey(userAccountKeyPath);
                }
                if (baseKey != null)
                {
                    // The handle from the open or create step is closed, and the key is reopened
                    // through GetUserRoleKey before writing.
                    baseKey.Dispose();
                }
                baseKey = GetUserRoleKey(userRole, true);
                baseKey.SetValue(String.Empty, string.Empty, RegistryValueKind.String);
                baseKey.SetValue(SaltKeyValueName, string.Empty, RegistryValueKind.String);
                baseKey.SetValue(EnabledKeyValueName, enable ? 1 : 0, RegistryValueKind.DWord);
            }
            finally
            {
                if(baseKey != null)
                {
                    baseKey.Dispose();
                }
            }

        }

        private bool CheckUserRoleInfo(UserRoleEnum userRole)
        {
            // None has no key, so it counts as present.
            if (userRole == UserRoleEnum.None)
            {
                return true;
            }

            RegistryKey key = null;
            try
            {
                var fdtUserRoleKeyPath = GetFdtUserRoleKeyPath();
                var userAccountKeyPath = fdtUserRoleKeyPath + @"\" + userRole.ToString();
                // The key is opened read-only because only its existence matters; the handle is
                // disposed in finally.
                key = Registry.LocalMachine.OpenSubKey(userAccountKeyPath);
                return key != null;
            }
            finally
            {
                if (key != null)
                {
                    key.Dispose();
                }
            }
        }

        private string GetFdtUserRoleKeyPath()
        {
            // The path is built on the first call and then cached, so later changes to the setting
            // are not picked up.
            if (String.IsNullOrEmpty(_fdtUserRoleKeyPath))
            {
                var userAccountRegisterKey = OEMResourcesManager.Setting.UserAccountRegisterKeyPath;
                _fdtUserRoleKeyPath = string.Format(FdtUserRoleKeyPathPattern, userAccountRegisterKey);
            }
            return _fdtUserRoleKeyPath;
        }

        /// <summary>
        /// The setting value fills {0}, and each role's key path then appends a backslash and the
        /// role name.
        /// </summary>
        const string FdtUserRoleKeyPathPattern = "SOFTWARE\\{0}\\FdtUserRole";
        const string SaltKeyValueName = "salt";
        const string EnabledKeyValueName = "enabled";
        private string _fdtUserRoleKeyPath = string.Empty;


    }
}
