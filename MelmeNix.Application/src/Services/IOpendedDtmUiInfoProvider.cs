/*
 * Lists DtmUiInfo entries for the DTM UIs that are currently opened.
 */
using System.Collections.Generic;

namespace MelmeNix.Application.Services
{
    public interface IOpendedDtmUiInfoProvider
    {
        IEnumerable<DtmUiInfo> GetOpenedDtmUiInfos();
    }
}
