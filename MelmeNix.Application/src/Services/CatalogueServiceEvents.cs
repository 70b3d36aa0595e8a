/*
 * Callback signatures for catalogue notifications, and CatalogueServiceEvents, which raises them.
 * OnUpdated, OnChanged and OnDtmError check InvokeRequired from BaseEvents: when it is true, they
 * hand the same call to BeginInvoke and return, so subscribers run only in that re-entered call.
 * OnBeforeUpdated, OnFoundDtm and OnFoundDtmLoaded raise their events directly on the calling
 * thread, so their subscribers finish before the method returns.
 */
namespace MelmeNix.Application.Services
{
    using MelmeNix.Runtime;

    public delegate void CatalogueUpdatedEventHandler(object sender, string resultMessage);

    public delegate void CloseEventHandler(object sender);

    public delegate void CreateEventHandler(object sender);

    public delegate void CatalogueBeforeUpdatedEventHandler(object sender, FoundDtmDeviceTypesEventArgs args);

    public delegate void CatalogueChangedEventHandler(object sender);

    public delegate void CatalogueFoundDtmEventHandler(object sender, FoundDtmEventArgs args);
    
    public delegate void CatalogueFoundDtmLoadedEventHandler(object sender, FoundDtmLoadedEventArgs args);
}

namespace MelmeNix.Application.Services
{
    using MelmeNix.Runtime;

    /// <summary>
    /// Raised for an error of one driver while the catalogue is updated.
    /// </summary>
    public delegate void CatalogueDtmErrorEventHandler(object sender, string dtmId, string message);

    /// <summary>
    /// The catalogue service's events; it passes the runtime catalogue's events on to them.
    /// </summary>
    public class CatalogueServiceEvents : BaseEvents
    {
        public event CatalogueUpdatedEventHandler Updated;

        public event CatalogueBeforeUpdatedEventHandler BeforeUpdated;

        public event CatalogueChangedEventHandler Changed;

        public event CatalogueFoundDtmEventHandler FoundDtm;

        public event CatalogueFoundDtmLoadedEventHandler FoundDtmLoaded;

        public event CatalogueDtmErrorEventHandler DtmError;

        public void OnUpdated(object sender, string resultMessage)
        {
            if (InvokeRequired)
            {
                // The array must hold the arguments in the delegate's order, sender then
                // resultMessage, since the queued call re-enters this method.
                BeginInvoke(new CatalogueUpdatedEventHandler(OnUpdated), new object[] { sender, resultMessage });
                // Without this return, the event would fire here and again in the queued call.
                return;
            }

            // ?.Invoke does nothing when there are no subscribers; otherwise each subscriber runs
            // in subscription order, and one that throws stops the rest.
            Updated?.Invoke(sender, resultMessage);
        }

        /// <summary>
        /// Called synchronously: subscribers may filter the found device types before they are added.
        /// </summary>
        public void OnBeforeUpdated(object sender, FoundDtmDeviceTypesEventArgs args)
        {
            BeforeUpdated?.Invoke(sender, args);
        }

        public void OnChanged(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new CatalogueChangedEventHandler(OnChanged), new object[] { sender });
                return;
            }

            Changed?.Invoke(sender);
        }

        /// <summary>
        /// Called synchronously: the caller reads the arguments back after the subscribers ran.
        /// </summary>
        public void OnFoundDtm(object sender, FoundDtmEventArgs args)
        {
            FoundDtm?.Invoke(sender, args);
        }

        public void OnFoundDtmLoaded(object sender, FoundDtmLoadedEventArgs args)
        {
            // FoundDtmLoaded likewise has no thread check.
            FoundDtmLoaded?.Invoke(sender, args);
        }

        public void OnDtmError(object sender, string dtmId, string message)
        {
            if (InvokeRequired)
            {
                // dtmId and message are both strings, so swapping them would pass unnoticed and
                // reach subscribers mixed up.
                BeginInvoke(new CatalogueDtmErrorEventHandler(OnDtmError), new object[] { sender, dtmId, message });
                return;
            }

            DtmError?.Invoke(sender, dtmId, message);
        }
    }
}
