namespace MelmeNix.Application.ApplicationViews.View.Backstage
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Cinch;
    using MelmeNix.Application.Infrastructure;
    using MelmeNix.Application.ApplicationViews.ViewModel.Backstage;
    using MelmeNix.Application.Infrastructure.RegionSupport;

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
        /// takes it: as an EventToCommandArgs whose parameter is the project's file path.
        /// </summary>
        private static void RunRecentProjectCommand(IRecentProjectInfo recentProject, object sender, EventArgs e)
        {
            if (recentProject == null || recentProject.Command == null)
            {
                return;
            }

            var eventToCommandArgs = new EventToCommandArgs(sender, recentProject.Command, recentProject.ProjectFullPath, e);
            if (recentProject.Command.CanExecute(eventToCommandArgs))
            {
                recentProject.Command.Execute(eventToCommandArgs);
            }
        }
    }
}
