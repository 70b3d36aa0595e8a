/*
 * Code-behind of the start view, exported through MEF as a single shared IStartView instance. Its
 * handlers forward view events to commands: loaded, key-down and template-loaded events go to
 * commands of the StartViewModel taken from DataContext, and a double-click goes to the clicked
 * project's own command. Each passes the sender and event arguments on through ViewCommands.Run.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.WindowsManagement.ViewModel;

namespace MelmeNix.Application.WindowsManagement.Views
{
    /// <summary>
    /// The start view: new project, open, import, the recently opened projects and the project
    /// templates.
    /// </summary>
    [Export(typeof(IStartView))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class StartView : IStartView
    {
        public StartView()
        {
            InitializeComponent();
        }

        private StartViewModel StartViewModel
        {
            // The as cast yields null while DataContext is unset or of another type; the handlers
            // then skip their command rather than fail.
            get { return DataContext as StartViewModel; }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (StartViewModel != null)
            {
                ViewCommands.Run(StartViewModel.LoadedCommand, sender, e);
            }
        }

        private void OnRecentProjectsKeyDown(object sender, KeyEventArgs e)
        {
            if (StartViewModel != null)
            {
                ViewCommands.Run(StartViewModel.KeyDownCommand, sender, e);
            }
        }

        /// <summary>
        /// Opens the recent project that was double-clicked, with its path as the parameter.
        /// </summary>
        private void OnRecentProjectsMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // The handler is expected on a ListBox only; any other sender throws
            // InvalidCastException here.
            var listBox = (ListBox)sender;
            var recentProject = listBox.SelectedItem as IRecentProjectInfo;
            if (recentProject != null)
            {
                // This uses the item's own command, not one of the view model, so it runs even
                // when DataContext holds no StartViewModel; a double-click with nothing selected,
                // or with an item that is not an IRecentProjectInfo, runs nothing.
                ViewCommands.Run(recentProject.Command, sender, e, recentProject.ProjectFullPath);
            }
        }

        private void OnProjectTemplatesLoaded(object sender, RoutedEventArgs e)
        {
            if (StartViewModel != null)
            {
                ViewCommands.Run(StartViewModel.ProjectTemplatesViewChangedCommand, sender, e);
            }
        }
    }
}
