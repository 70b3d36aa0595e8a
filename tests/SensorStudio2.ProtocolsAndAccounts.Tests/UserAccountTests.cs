/*
 * Exercises the account services as one MEF container exports them: password salting, role data
 * restored to defaults, staged role and password changes that only persist on Commit, and log-in
 * checks of which operations a role may run. Each test gets its own registry key under
 * HKLM\SOFTWARE. The constructor points the persist service at that key before any test runs, and
 * Dispose removes the key again. Service and Administration are fetched from the container on
 * every use, so a test relies on the container returning the instance whose path the constructor
 * set.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using MelmeNix.Application.AccountManagement.Services;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Microsoft.Win32;
using Xunit;

namespace SensorStudio2.ProtocolsAndAccounts.Tests
{
    /// <summary>
    /// The account services composed from their assembly as the application's MEF container does,
    /// with the role data in the registry under a key of each test's own, deleted afterwards.
    /// </summary>
    public class UserAccountTests : IDisposable
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test gets a fresh,
        /// empty key.
        /// </summary>
        private readonly string _registerKeyPath = "SensorStudio2Tests-" + Guid.NewGuid().ToString("N");
        private readonly CompositionContainer _container;

        public UserAccountTests()
        {
            // The key path is written into a private field by reflection; if the field is renamed,
            // GetField returns null and the constructor throws before any test runs.
            _container = new CompositionContainer(new AssemblyCatalog(typeof(UserAccountManager).Assembly));
            // The OEM settings that name the key are read through WPF resources: the path they give
            // is set in their place.
            typeof(UserAccountPersistService).GetField("_fdtUserRoleKeyPath", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(_container.GetExportedValue<IUserAccountPersistService>(), @"SOFTWARE\" + _registerKeyPath + @"\FdtUserRole");
        }

        public void Dispose()
        {
            _container.Dispose();
            // Passing false means no exception is raised when a test never wrote the key, as in
            // the password hashing test.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\" + _registerKeyPath, false);
        }

        private IUserAccountService Service => _container.GetExportedValue<IUserAccountService>();

        private IUserAccountServiceAdministration Administration => _container.GetExportedValue<IUserAccountServiceAdministration>();

        [Fact]
        public void PasswordHashIsSaltedAndChecked()
        {
            // HashPassword returns the hash and gives out a new salt on each call. Checking a
            // password needs both the hash and the salt it was made with, and the comparison is
            // case-sensitive.
            var passwords = new SecurePasswordService();
            string firstSalt, secondSalt;
            string first = passwords.HashPassword("secret", out firstSalt);
            string second = passwords.HashPassword("secret", out secondSalt);

            Assert.NotEqual(first, second);
            Assert.True(passwords.ValidPassword("secret", first, firstSalt));
            Assert.False(passwords.ValidPassword("secret", first, secondSalt));
            Assert.False(passwords.ValidPassword("Secret", first, firstSalt));
        }

        [Fact]
        public void RoleChangesReachTheRegistryOnCommitOnly()
        {
            // The fresh key holds no role data yet, so verification fails until the defaults are
            // restored.
            Assert.False(Service.VerifyUserAccountData());
            Service.RestoreUserAccountData();
            Assert.True(Service.VerifyUserAccountData());
            // Every role the dialogs list, in any of its spellings, has stored data.
            foreach (UserRoleEnum role in Enum.GetValues(typeof(UserRoleEnum)))
            {
                // After a restore, the expected flag is true only for Administrator and false for
                // every other enum value.
                Assert.Equal(role == UserRoleEnum.Administrator, Administration.IsRoleEnabled(role));
            }

            // Role and password changes are staged: the role already reads as enabled, but the
            // password is not required until Commit.
            Administration.EnableRole(UserRoleEnum.Operator, true);
            Administration.ChangePassword(UserRoleEnum.Operator, "secret");
            Assert.True(Administration.IsRoleEnabled(UserRoleEnum.Operator));
            Assert.False(Administration.RequirePassword(UserRoleEnum.Operator));
            // RollBack discards the staged changes, so Operator is disabled again.
            Administration.RollBack();
            Assert.False(Administration.IsRoleEnabled(UserRoleEnum.Operator));

            Administration.EnableRole(UserRoleEnum.MaintenanceEngineer, true);
            Administration.ChangePassword(UserRoleEnum.MaintenanceEngineer, "secret");
            Administration.EnableRole(UserRoleEnum.Administrator, false);
            // Commit followed by RollBack keeps what was committed. MaintenanceEngineer and
            // Maintenance are expected to read the same, and Administrator stays enabled even
            // though disabling it was committed.
            Administration.Commit();
            Administration.RollBack();
            Assert.True(Administration.IsRoleEnabled(UserRoleEnum.Maintenance));
            Assert.True(Service.RequirePassword(UserRoleEnum.Maintenance));
            Assert.True(Administration.IsRoleEnabled(UserRoleEnum.Administrator));
        }

        /// <summary>
        /// Restores the defaults, then commits an enabled PlanningEngineer role with the password
        /// "plan". Tests that need a stored password call this first.
        /// </summary>
        private void StorePlanningEngineerPassword()
        {
            Service.RestoreUserAccountData();
            Administration.EnableRole(UserRoleEnum.PlanningEngineer, true);
            Administration.ChangePassword(UserRoleEnum.PlanningEngineer, "plan");
            Administration.Commit();
        }

        [Fact]
        public void LogInWithRoleAndPassword()
        {
            StorePlanningEngineerPassword();
            // No one has logged in yet, so even opening a project is refused.
            Assert.False(Service.IsOperationValid(UserAccountOperationEnum.OpenProject));

            // The login dialog: the role by its shown name, then the password.
            var role = Service.Convert(Service.Convert(UserRoleEnum.PlanningEngineer));
            // Converting the role to its shown name and back yields Engineer; once logged in, the
            // current role compares equal to PlanningEngineer.
            Assert.Equal(UserRoleEnum.Engineer, role);
            Assert.False(Administration.ValidatePassword(role, "Plan"));
            Assert.True(Administration.ValidatePassword(role, "plan"));
            Administration.LogIn(new UserInformation { UserName = role.ToString(), UserRole = role });
            Assert.Equal(UserRoleEnum.PlanningEngineer, Service.CurrentUser.UserRole);
            Assert.True(Service.IsOperationValid(UserAccountOperationEnum.AddDevice));
            // Operations can also be checked by name instead of by enum value.
            Assert.True(Service.IsOperationValid("ScanNetwork"));
            Assert.False(Service.IsOperationValid(UserAccountOperationEnum.UserManagement));
        }

        [Fact]
        public void ChangedPasswordTakesEffectOnCommit()
        {
            StorePlanningEngineerPassword();
            var role = UserRoleEnum.PlanningEngineer;
            // The new password is only staged, so the old one still validates until Commit.
            Administration.ChangePassword(role, "engineer");
            Assert.True(Administration.ValidatePassword(role, "plan"));
            Administration.Commit();
            Assert.False(Administration.ValidatePassword(role, "plan"));
            Assert.True(Administration.ValidatePassword(role, "engineer"));
            // Committing a null password removes the password requirement, after which an empty
            // password validates.
            Administration.ChangePassword(role, null);
            Administration.Commit();
            Assert.False(Service.RequirePassword(role));
            Assert.True(Administration.ValidatePassword(role, string.Empty));
        }

        [Fact]
        public void MaintenanceTheRoleOfADefaultInstallRunsTheProjectJobs()
        {
            // The login signs a default install in as Maintenance: the restored role data enable no role
            // but the administrator's and ask Maintenance for no password.
            Service.RestoreUserAccountData();
            // On restored defaults, Maintenance requires no password, and it may run the project
            // jobs but not user management.
            Assert.False(Service.RequirePassword(UserRoleEnum.Maintenance));
            Administration.LogIn(new UserInformation { UserName = "Maintenance", UserRole = UserRoleEnum.Maintenance });
            Assert.True(Service.IsOperationValid(UserAccountOperationEnum.CreateNewProject));
            Assert.True(Service.IsOperationValid(UserAccountOperationEnum.SaveProjectAs));
            Assert.True(Service.IsOperationValid(UserAccountOperationEnum.DtmImport));
            Assert.True(Service.IsOperationValid(UserAccountOperationEnum.Scan));
            Assert.False(Service.IsOperationValid(UserAccountOperationEnum.UserManagement));
        }

        [Fact]
        public void OperatorReadsDevicesOnlineButChangesNothing()
        {
            // No data is restored here, so this checks log-in and operation rights on an empty
            // key. An unknown operation name is refused rather than throwing.
            Administration.LogIn(new UserInformation { UserName = "Operator", UserRole = UserRoleEnum.Operator });
            Assert.True(Service.IsOperationValid(UserAccountOperationEnum.OpenProject));
            Assert.True(Service.IsOperationValid(UserAccountOperationEnum.UploadParameters));
            Assert.False(Service.IsOperationValid(UserAccountOperationEnum.DownloadParameters));
            Assert.False(Service.IsOperationValid(UserAccountOperationEnum.SaveProject));
            Assert.False(Service.IsOperationValid("NoSuchOperation"));
        }
    }
}
