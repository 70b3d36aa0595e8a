using System;
using System.Linq;
using System.Reflection;
using System.Windows;
using MelmeNix.Application.Bootstrapper.View;
using MelmeNix.Application.Infrastructure.OEM;
using MelmeNix.Application.Infrastructure.Service;
using MelmeNix.Application.OEMInterfaces.SplashScreen;

namespace MelmeNix.Application.WindowsManagement.Service.Launch
{
    /// <summary>
    /// Shows the splash screen while the application composes and starts, and closes it when the
    /// shell is up. The content is the OEM resources assembly's custom splash screen when it has a
    /// provider, else the OEM's splash screen XAML.
    /// </summary>
    public static class SplashScreenManager
    {
        private static MelmeNix.Application.Bootstrapper.View.SplashScreen _splashScreen;

        public static void ShowSplashScreen(string oemResourcesAssemblyName)
        {
            if (_splashScreen != null)
            {
                return;
            }

            _splashScreen = new MelmeNix.Application.Bootstrapper.View.SplashScreen();
            var provider = CreateCustomSplashScreenProvider(OEMResourcesManager.Current.OemResourcesAssembly);
            if (provider != null && provider.View is UIElement)
            {
                provider.View.SetDataContext(provider.ViewModel);
                _splashScreen.SplashScreenContent.Content = provider.View;
                _splashScreen.DataContext = provider.ViewModel;
            }
            else
            {
                _splashScreen.SplashScreenContent.Content = OEMResourcesManager.Current.GetXamlElement(SplashScreens.SplashScreenXaml);
                _splashScreen.DataContext = new SplashScreenViewModel();
            }

            _splashScreen.Show();
        }

        public static void CloseSplashScreen()
        {
            if (_splashScreen == null)
            {
                return;
            }

            _splashScreen.Close();
            _splashScreen = null;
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
