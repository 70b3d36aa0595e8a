/*
 * A plain data holder for a user name, with no behaviour.
 */
namespace MelmeNix.Application.WindowsManagement.ViewModel.DataInfo
{
    public class UserInfo
    {
        #region Properties

        public string UserName { get; set; }

        #endregion Properties
    }
}
