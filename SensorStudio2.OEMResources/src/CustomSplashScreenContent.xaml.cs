/*
 * Splash-screen user control that takes its view model as data context and, once loaded, scales
 * four frame positions to its own width and starts the "OnSplashScreenLoaded" storyboard.
 */
using System.Windows;
using System.Windows.Controls;
using MelmeNix.Application.OEMInterfaces.SplashScreen;

namespace SensorStudio2.OEMResources.SplashScreen
{
    /// <summary>
    /// Interaction logic for CustomSplashScreenContent.xaml
    /// </summary>
    public partial class CustomSplashScreenContent : UserControl, ICustomSplashScreenView
    {
        public CustomSplashScreenContent()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Assigns the given view model as the binding source, with no check on the argument.
        /// </summary>
        public void SetDataContext(ICustomSplashScreenViewModel viewModel)
        {
            DataContext = viewModel;
        }

        private void SplashScreenContentLoaded(object sender, RoutedEventArgs e)
        {
            // Positions are set from ActualWidth before the storyboard starts, so they follow the
            // laid-out width; at a width of 500, Frame1 is 210 and Frame4 is 600.
            CustomSplashScreenFrames.Frame1 = 0.42 * ActualWidth;
            CustomSplashScreenFrames.Frame2 = 0.51 * ActualWidth;
            CustomSplashScreenFrames.Frame3 = 0.63 * ActualWidth;
            CustomSplashScreenFrames.Frame4 = 1.2 * ActualWidth;

            var beginStoryboardAction = new System.Windows.Media.Animation.BeginStoryboard();
            // The resource must resolve to a Storyboard for Begin to run.
            var storyboard = FindResource("OnSplashScreenLoaded") as System.Windows.Media.Animation.Storyboard;
            beginStoryboardAction.Storyboard = storyboard;
            storyboard.Begin();
        }
    }
}
