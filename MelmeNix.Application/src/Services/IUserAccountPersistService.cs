using MelmeNix.Runtime;

namespace MelmeNix.Application.Services {
    public interface IUserAccountPersistService {
        /// <summary>
        /// Checks whether user role data is present in the project.
        /// </summary>
        bool CheckUserRoleData();

        // Saves the user role to the project
        void SaveUserRolePassword(UserRoleEnum userRole, string hashedPassword, string salt);

        // Reads the user role from the project
        void ReadUserRoleInfo(UserRoleEnum userRole, out string hashedPassword, out string salt, out bool enabled);

        // Activates the specified user role
        void ActivateUserRole(UserRoleEnum userRole, bool enabled);
        /// <summary>
        /// Writes the initial role data, e.g. when CheckUserRoleData finds none.
        /// </summary>
        void InitializeUserRoleData();
    }
}
