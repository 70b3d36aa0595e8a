namespace MelmeNix.Application.ApplicationViews.View
{
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Controls;

    using DevExpress.Xpf.Grid;

    using MelmeNix.Application.ApplicationViews.ViewModel;
    using MelmeNix.Application.Infrastructure.RegionSupport;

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
        }
        #endregion
    }
}
