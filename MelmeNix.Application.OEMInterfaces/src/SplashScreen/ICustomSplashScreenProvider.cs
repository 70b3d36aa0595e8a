/*
 * Exposes a custom splash screen view together with its matching view model.
 */
namespace MelmeNix.Application.OEMInterfaces.SplashScreen
{
    public interface ICustomSplashScreenProvider
    {
        ICustomSplashScreenView View { get; }

        ICustomSplashScreenViewModel ViewModel { get; }
    }
}
