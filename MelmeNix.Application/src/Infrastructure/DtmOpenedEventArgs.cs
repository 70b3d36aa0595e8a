/*
 * Describes the outcome of opening a DTM: the proxy, the delayed-open result and an optional
 * identifier, all read-only after construction. The proxy is stored without a null check.
 */
using MelmeNix.Runtime;

namespace MelmeNix.Application.Infrastructure
{
    using System;

    /// <summary>
    /// Contains information about the opened DTM.
    /// </summary>
    public class DtmOpenedEventArgs : EventArgs
    {
        public DtmOpenedEventArgs(IDTMProxy openedDtm, DtmDelayOpenResult delayOpenResult, string dtmId = "")
        {
            DtmId = dtmId;
            OpenedDtm = openedDtm;
            DelayOpenResult = delayOpenResult;
        }

        public IDTMProxy OpenedDtm { get; private set; }

        public string DtmId { get; private set; }

        public DtmDelayOpenResult DelayOpenResult { get; private set; }
    }
}
