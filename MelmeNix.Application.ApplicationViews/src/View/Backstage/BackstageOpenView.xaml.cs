namespace MelmeNix.Application.ApplicationViews.View.Backstage
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.ApplicationViews.ViewModel.Backstage;
    using MelmeNix.Application.Infrastructure.RegionSupport;
    using MelmeNix.Application.Infrastructure.Utility;

    /// <summary>
    /// The backstage Open page: recent projects, recent folders and a file browser.
    /// </summary>
    [ViewExport(RegionName = "BackstageOpenRegion")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public partial class BackstageOpenView
    {
        public BackstageOpenView()
        {
            this.InitializeComponent();

            var viewModel = this.DataContext as BackstageOpenViewModel;
            if (viewModel != null)
            {
                this.Loaded += (sender, e) => viewModel.OpenPageLoadedCommand.Execute(null);
            }
        }

        private void OnRecentProjectMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            RunRecentProjectCommand(((FrameworkElement)sender).DataContext as IRecentProjectInfo, sender, e);
        }

        private void OnRecentProjectsKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                RunRecentProjectCommand(((ListBox)sender).SelectedItem as IRecentProjectInfo, sender, e);
            }
        }

        /// <summary>
        /// Hands the mouse or key event to the recent project's command the way the recent service
        /// takes it, with the project's file path as the parameter.
        /// </summary>
        private static void RunRecentProjectCommand(IRecentProjectInfo recentProject, object sender, EventArgs e)
        {
            if (recentProject != null)
            {
                ViewCommands.Run(recentProject.Command, sender, e, recentProject.ProjectFullPath);
            }
        }
    }
}
