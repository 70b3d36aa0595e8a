/*
 * Starts the application inside the App constructor by passing the OEM resources assembly file
 * name and a new PluginsValidator to LauncherFactory.LaunchApp.
 */
using MelmeNix.Application.BootstrapperInterfaces;
using MelmeNix.Application.OEMInterfaces;

namespace SensorStudio2.Application
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        private const string OemResourcesAssemblyName = @"Sensor Studio 2.OEMResources.dll";

        public App()
        {
            LauncherFactory.LaunchApp(OemResourcesAssemblyName, new PluginsValidator());
        }
    }
}
