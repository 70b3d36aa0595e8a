/*
 * Saves opened DTM UI info into project attributes and reads it back as a sequence.
 */
using System.Collections.Generic;

namespace MelmeNix.Application.Services
{
    public interface IOpenedDtmUiInfoPersistentService
    {
        void SaveOpenedDtmUiInfoToProjectAttributes(IEnumerable<DtmUiInfo> uiInfos);

        IEnumerable<DtmUiInfo> ReadOpenedDtmUiInfoFromProjectAttribute();
    }
}
