/*
 * Reports whether the Windows account running the process belongs to the built-in Administrators
 * group, and is exported through MEF as IOsUserRoleService.
 */
using System.Security.Principal;
using MelmeNix.Application.Services;
using System.ComponentModel.Composition;

namespace MelmeNix.Application.AccountManagement.Services
{
    [Export(typeof(IOsUserRoleService))]
    public class OsUserRoleService : IOsUserRoleService
    {
        public bool IsAdminRole()
        {
            // The token of the current process is checked, and the using block disposes the
            // identity once the role test returns.
            using (var windowsIdentity = WindowsIdentity.GetCurrent())
            {
                var principal = new WindowsPrincipal(windowsIdentity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
