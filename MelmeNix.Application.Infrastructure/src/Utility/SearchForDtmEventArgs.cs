/*
 * Event arguments carrying one IDtmInfo, fixed at construction and exposed read-only; a null
 * passed in is returned as null.
 */
using System;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class SearchForDtmEventArgs : EventArgs
    {
        private readonly IDtmInfo _dtmInfo;

        public SearchForDtmEventArgs(IDtmInfo dtmInfo)
        {
            _dtmInfo = dtmInfo;
        }

        public IDtmInfo DtmInfo
        {
            get { return _dtmInfo; }
        }
    }
}
