using System;
using System.Collections.Generic;

namespace MelmeNix.Application.Infrastructure.Utility
{
    /// <summary>
    /// DeviceCatalogueEventArgs class used to handle devicecatalogue event
    /// when selection changed event raised
    /// </summary>
    public class DeviceCatalogueEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCatalogueEventArgs"/> class
        /// </summary>
        /// <param name="dtmInfo">The selected dtmInfo list.</param>
        public DeviceCatalogueEventArgs(IList<IDtmInfo> dtmInfo)
        {
            // A null list is replaced by an empty one, so handlers can enumerate DtmInfo without a
            // null check.
            if (dtmInfo == null)
            {
                DtmInfo = new List<IDtmInfo>();
                return;
            }

            DtmInfo = dtmInfo;
        }

        /// <summary>
        /// Gets the Selected dtmInfo list.
        /// </summary>
        public IList<IDtmInfo> DtmInfo { get; private set; }
    }
}
