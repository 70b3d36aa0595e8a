/*
 * Lets a custom splash screen view receive its view model as data context.
 */
namespace MelmeNix.Application.OEMInterfaces.SplashScreen
{
    public interface ICustomSplashScreenView
    {
        void SetDataContext(ICustomSplashScreenViewModel viewModel);
    }
}
