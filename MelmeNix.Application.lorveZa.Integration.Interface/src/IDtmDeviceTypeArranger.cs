/*
 * Declares two operations: grouping IDtmInfo device types into collections keyed by a string, and
 * deriving a string identifier from one IDtmInfoEntry.
 */
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;
using System.Collections.Generic;

namespace MelmeNix.Application.lorveZa.Integration.Interface
{
    public interface IDtmDeviceTypeArranger
    {
        #region Public Methods

        Dictionary<string, ICollection<IDtmInfo>> GetDtmToDeviceTypeMapping(ICollection<IDtmInfo> deviceTypes);

        string GetDtmIdentifier(IDtmInfoEntry dtmInfoEntry);

        #endregion Public Methods
    }
}
