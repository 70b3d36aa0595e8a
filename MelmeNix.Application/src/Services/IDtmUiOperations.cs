using System.Collections.Generic;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// Both methods are to be called on the UI thread, as the comments on them state.
    /// </summary>
    public interface IDtmUiOperations
    {
        // under UI thread
        void OpenDtmUi(DtmUiInfo dtmUiInfo);

        // under UI thread
        void OpenDtmUis(IEnumerable<DtmUiInfo> dtmUiInfos);
    }
}
