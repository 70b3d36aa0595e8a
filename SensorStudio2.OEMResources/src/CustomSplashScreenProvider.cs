using MelmeNix.Application.OEMInterfaces.SplashScreen;

namespace SensorStudio2.OEMResources.SplashScreen
{
    /// <summary>
    /// The splash screen the launcher shows while the application starts: the animated content and
    /// its view model.
    /// </summary>
    public class CustomSplashScreenProvider : ICustomSplashScreenProvider
    {
        public CustomSplashScreenProvider()
        {
            View = new CustomSplashScreenContent();
            ViewModel = new CustomSplashScreenViewModel();
        }

        public ICustomSplashScreenView View { get; private set; }

        public ICustomSplashScreenViewModel ViewModel { get; private set; }
    }

    /// <summary>
    /// The splash screen content shows no data of its own.
    /// </summary>
    public class CustomSplashScreenViewModel : ICustomSplashScreenViewModel
    {
    }
}
