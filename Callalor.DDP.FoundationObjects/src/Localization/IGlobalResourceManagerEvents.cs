/*
 * Declares handlers for a UI culture change and for a LocalizationObject change; the interface
 * covers only the culture change.
 */
namespace Callalor.DDP.FoundationObjects.Localization
{
    public delegate void UICultureChangedHandler(object sender, UICultureChangedEventArgs args);
    public delegate void LocalizationObjectChangedHandler(LocalizationObject sender, System.EventArgs args);

    public interface IGlobalResourceManagerEvents
    {
        void UICultureChanged(object sender, UICultureChangedEventArgs args);
    }
}
