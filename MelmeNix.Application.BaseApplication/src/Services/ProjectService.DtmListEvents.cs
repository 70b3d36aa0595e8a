/*
 * Passes the DTM list events of the current project on to the service's own handlers. Registering
 * first removes all handlers through both unhook methods and only then adds them, so calling it
 * repeatedly leaves each handler attached once. Both methods read m_project at call time and do
 * nothing when it or its DTM list is null.
 */
namespace MelmeNix.Application.Services
{
    public partial class ProjectService
    {
        /// <summary>
        /// Hooks the handlers of the project's DTM list events, which the service hands on through
        /// its own events. Handlers still attached are hooked once only.
        /// </summary>
        private void RegisterDtmListEvents()
        {
            if (m_project == null || m_project.DTMs == null)
            {
                return;
            }

            // Removing a delegate that is not attached changes nothing for an ordinary event, so
            // this works on a first registration as well as a repeated one.
            UnregisterDtmListEventsExceptDtmParameterChanged();
            // Runs before the parameter-change handler is added again further down, which keeps
            // that handler from being attached twice.
            UnregisterDtmListDtmParameterChangedEvent();
            var dtmListEvents = m_project.DTMs.Events;
            dtmListEvents.DTMChanged += OnDTMChanged;
            dtmListEvents.DTMDeviceTypeChanged += OnDTMDeviceTypeChanged;
            dtmListEvents.DTMDownloadFinished += OnDTMDownloadFinished;
            dtmListEvents.DTMUploadFinished += OnDTMUploadFinished;
            dtmListEvents.DTMError += OnDTMError;
            dtmListEvents.DTMNavigation += OnDTMNavigation;
            dtmListEvents.DTMFunctionChanged += OnDTMFunctionChanged;
            dtmListEvents.DTMParameterChanged += OnDTMParameterChanged;
            dtmListEvents.DTMPrint += OnDTMPrint;
            dtmListEvents.DTMProgress += OnDTMProgress;
            dtmListEvents.DTMStateChanged += OnDTMStateChanged;
            dtmListEvents.DtmProgressablePeriodEnter += OnDtmProgressablePeriodEnter;
            dtmListEvents.DtmProgressablePeriodLeave += OnDtmProgressablePeriodLeave;
            dtmListEvents.DtmProgressOperationStarted += OnDtmProgressOperationStarted;
            dtmListEvents.DtmProgressOperationStopped += OnDtmProgressOperationStopped;
            dtmListEvents.DtmUiFunctionInitialized += OnDtmUiFunctionInitialized;
        }

        /// <summary>
        /// Unhooks every DTM list handler except the one for parameter changes.
        /// </summary>
        private void UnregisterDtmListEventsExceptDtmParameterChanged()
        {
            if (m_project == null || m_project.DTMs == null)
            {
                return;
            }

            var dtmListEvents = m_project.DTMs.Events;
            dtmListEvents.DTMChanged -= OnDTMChanged;
            dtmListEvents.DTMDeviceTypeChanged -= OnDTMDeviceTypeChanged;
            dtmListEvents.DTMDownloadFinished -= OnDTMDownloadFinished;
            dtmListEvents.DTMUploadFinished -= OnDTMUploadFinished;
            dtmListEvents.DTMError -= OnDTMError;
            dtmListEvents.DTMNavigation -= OnDTMNavigation;
            dtmListEvents.DTMFunctionChanged -= OnDTMFunctionChanged;
            // The parameter-change handler is deliberately not removed here, so a caller that uses
            // only this method keeps receiving parameter changes.
            dtmListEvents.DTMPrint -= OnDTMPrint;
            dtmListEvents.DTMProgress -= OnDTMProgress;
            dtmListEvents.DTMStateChanged -= OnDTMStateChanged;
            dtmListEvents.DtmProgressablePeriodEnter -= OnDtmProgressablePeriodEnter;
            dtmListEvents.DtmProgressablePeriodLeave -= OnDtmProgressablePeriodLeave;
            dtmListEvents.DtmProgressOperationStarted -= OnDtmProgressOperationStarted;
            dtmListEvents.DtmProgressOperationStopped -= OnDtmProgressOperationStopped;
            dtmListEvents.DtmUiFunctionInitialized -= OnDtmUiFunctionInitialized;
        }
    }
}
