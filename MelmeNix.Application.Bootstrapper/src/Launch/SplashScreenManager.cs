using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MelmeNix.Application.Bootstrapper.View;
using MelmeNix.Application.Infrastructure.OEM;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.OEMInterfaces.SplashScreen;

namespace MelmeNix.Application.WindowsManagement.Service.Launch
{
    /// <summary>
    /// Shows the splash screen while the application composes and starts. The splash screen runs on
    /// a thread of its own, so it keeps drawing while the start blocks the UI thread, and it is no
    /// window of the application (closing it never ends the application). It closes when the first
    /// other window (login, start page, shell, dialog) is loaded, or when CloseSplashScreen is
    /// called. The content is the OEM resources assembly's custom splash screen, holding the OEM's
    /// splash screen XAML, when it has a provider, else that XAML alone; the version below it is
    /// the SplashScreenViewModel's.
    /// </summary>
    public static class SplashScreenManager
    {
        private static MelmeNix.Application.Bootstrapper.View.SplashScreen _splashScreen;

        static SplashScreenManager()
        {
            EventManager.RegisterClassHandler(typeof(Window), FrameworkElement.LoadedEvent, new RoutedEventHandler(OnWindowLoaded));
        }

        public static void ShowSplashScreen(string oemResourcesAssemblyName)
        {
            if (_splashScreen != null)
            {
                return;
            }

            // Read on the UI thread: the OEM resources live in the application's resources.
            var oemResourcesAssembly = OEMResourcesManager.Current.OemResourcesAssembly;
            var viewModel = new SplashScreenViewModel();
            using (var shown = new ManualResetEvent(false))
            {
                var splashThread = new Thread(() =>
                {
                    var splashScreen = CreateSplashScreen(oemResourcesAssembly, viewModel);
                    splashScreen.Closed += (sender, args) => splashScreen.Dispatcher.InvokeShutdown();
                    _splashScreen = splashScreen;
                    splashScreen.Show();
                    shown.Set();
                    Dispatcher.Run();
                });
                splashThread.SetApartmentState(ApartmentState.STA);
                splashThread.IsBackground = true;
                splashThread.Start();
                shown.WaitOne();
            }
        }

        public static void CloseSplashScreen()
        {
            var splashScreen = Interlocked.Exchange(ref _splashScreen, null);
            if (splashScreen != null)
            {
                splashScreen.Dispatcher.BeginInvoke(new Action(splashScreen.Close));
            }
        }

        private static void OnWindowLoaded(object sender, RoutedEventArgs e)
        {
            var splashScreen = _splashScreen;
            if (splashScreen != null && !ReferenceEquals(sender, splashScreen))
            {
                CloseSplashScreen();
            }
        }

        private static MelmeNix.Application.Bootstrapper.View.SplashScreen CreateSplashScreen(Assembly oemResourcesAssembly, SplashScreenViewModel defaultViewModel)
        {
            var splashScreen = new MelmeNix.Application.Bootstrapper.View.SplashScreen();
            var provider = CreateCustomSplashScreenProvider(oemResourcesAssembly);
            splashScreen.DataContext = defaultViewModel;
            if (provider != null && provider.View is UIElement)
            {
                provider.View.SetDataContext(provider.ViewModel);
                splashScreen.SplashScreenContent.Content = provider.View;
                var splashScreenXamlPresenter = (ContentPresenter)((FrameworkElement)provider.View).FindName("SplashScreenXamlContentPresenter");
                splashScreenXamlPresenter.Content = OEMResourcesManager.Current.GetXamlElement(SplashScreens.SplashScreenXaml);
            }
            else
            {
                splashScreen.SplashScreenContent.Content = OEMResourcesManager.Current.GetXamlElement(SplashScreens.SplashScreenXaml);
            }

            return splashScreen;
        }

        /// <summary>
        /// The first public class of the OEM resources assembly that provides a custom splash
        /// screen, or null.
        /// </summary>
        private static ICustomSplashScreenProvider CreateCustomSplashScreenProvider(Assembly oemResourcesAssembly)
        {
            if (oemResourcesAssembly == null)
            {
                return null;
            }

            var providerType = oemResourcesAssembly.GetExportedTypes()
                .FirstOrDefault(type => !type.IsAbstract && typeof(ICustomSplashScreenProvider).IsAssignableFrom(type));
            return providerType == null ? null : (ICustomSplashScreenProvider)Activator.CreateInstance(providerType);
        }
    }
}
