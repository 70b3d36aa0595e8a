namespace MelmeNix.Application.ApplicationViews.View
{
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;

    using DevExpress.Xpf.Grid;

    using MelmeNix.Application.ApplicationViews.ViewModel;
    using MelmeNix.Application.Infrastructure.RegionSupport;
    using MelmeNix.Application.Infrastructure.Utility;

    [ViewExport(RegionName="NetworkRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class NetworkView
    {
         #region Constructors
        /// <summary>
        /// The view model comes from the DataContext set in XAML; without a NetworkViewModel the
        /// tree list adapter is never initialized.
        /// </summary>
        public NetworkView()
        {
            this.InitializeComponent();
            
            NetworkViewModel networkViewModel = this.DataContext as NetworkViewModel;
            if (networkViewModel == null)
            {
                return;
            }
            // Needs the tree list from InitializeComponent, so it has to run after it.
            networkViewModel.TreeListAdapter.Initialize(this.NetworkTreeList);

            // A mouse press allows one grid menu; the menu's handler enables the header menu's
            // remove item and opens the device menu on a row.
            this.NetworkTreeList.PreviewMouseDown += (sender, e) => ViewCommands.Run(networkViewModel.PreviewMouseDownCommand, sender, e);
            this.TreeListView.ShowGridMenu += (sender, e) => ViewCommands.Run(networkViewModel.ShowGridMenuCommand, sender, e);

            // A double-click on a row opens the device; a right-click makes the row the active
            // node before its menu is built. The right-click marks the press handled, so it is
            // taken on the view inside the tree list, after the tree list's PreviewMouseDown.
            this.NetworkTreeList.MouseDoubleClick += (sender, e) => ViewCommands.Run(networkViewModel.MouseDoubleClickCommand, sender, e);
            this.TreeListView.PreviewMouseRightButtonDown += (sender, e) => ViewCommands.Run(networkViewModel.MouseRightButtonClickCommand, sender, e);
        }
        #endregion
    }
}
