/*
 * Password change dialog for a user role, returning a DialogResult and the new password through
 * the out parameter.
 */
using System.Windows.Forms;
using MelmeNix.Runtime;

namespace MelmeNix.Application.Services
{
    public interface IChangePasswordDialog
    {
        DialogResult ShowDialog(IWin32Window owner, string currentPassword, UserRoleEnum userRole, out string password);
    }
}
