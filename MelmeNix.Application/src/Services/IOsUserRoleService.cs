/*
 * Tells whether the operating system user has the admin role.
 */
namespace MelmeNix.Application.Services
{
    public interface IOsUserRoleService
    {
        bool IsAdminRole();
    }
}
