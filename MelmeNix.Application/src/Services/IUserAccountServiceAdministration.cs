/*
 * Administers user roles: changing passwords, enabling a role and checking whether it is enabled,
 * validating a password, logging a user in, and a Commit and RollBack pair.
 */
using MelmeNix.Runtime;

namespace MelmeNix.Application.Services {
    public interface IUserAccountServiceAdministration {
        void ChangePassword(UserRoleEnum userRole, string password);

        void Commit();

        void EnableRole(UserRoleEnum userRole, bool enable);

        bool IsRoleEnabled(UserRoleEnum userRole);

        void LogIn(UserInformation user);

        void RollBack();

        bool ValidatePassword(UserRoleEnum userRole, string password);
        bool RequirePassword(UserRoleEnum userRole);
    }
}
