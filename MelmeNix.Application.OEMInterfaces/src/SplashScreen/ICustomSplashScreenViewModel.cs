namespace MelmeNix.Application.OEMInterfaces.SplashScreen
{
    /// <summary>
    /// The data a vendor's splash screen view is bound to.
    /// </summary>
    public interface ICustomSplashScreenViewModel
    {
    }
}
