/*
 * Supplies the startup window and a view model whose version text is computed once, at
 * construction. The version comes from the OEM custom logic assembly when one exists, otherwise
 * from the entry assembly. It is formatted to the number of fields the OEM setting gives.
 */
using System;
using System.Configuration;
using System.Reflection;
using MelmeNix.Application.Infrastructure.Service;

namespace MelmeNix.Application.Bootstrapper.View
{
    /// <summary>
    /// The window shown while the application starts; it hosts the OEM's splash screen content.
    /// </summary>
    public partial class SplashScreen : System.Windows.Window
    {
        public SplashScreen()
        {
            InitializeComponent();
        }
    }

    public class SplashScreenViewModel
    {
        public SplashScreenViewModel()
        {
            this.ApplicationVersion = this.GetDefaultApplicationVersion();
        }
        public string ApplicationVersion { get; }

        private string GetDefaultApplicationVersion()
        {
            return SplashScreenViewModel.GetAssemblyVersion(Assembly.GetEntryAssembly());
        }

        private static string GetAssemblyVersion(Assembly assembly)
        {
            var maxErrors = ConfigurationManager.AppSettings.Get("MaxErrors");

            Assembly oemLogic = OEMResourcesManager.Current.OemCustomLogicAssembly;
            // An OEM custom logic assembly's version replaces the entry assembly's version.
            Version assemblyVersion = null != oemLogic
                ? oemLogic.GetName().Version
                : assembly.GetName().Version;
            var fieldCount = OEMResourcesManager.Setting.FieldCountOfApplicationVersion;
            return assemblyVersion.ToString(fieldCount); 
        }
    }
}
