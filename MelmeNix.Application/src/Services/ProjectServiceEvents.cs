/*
 * Gathers the application's project, DTM and topology notifications into one object whose
 * On-prefixed raisers call the subscribers of the matching event. Every raiser first asks
 * BaseEvents whether InvokeRequired is true. If it is, the raiser hands a delegate to itself and
 * its arguments to Invoke or BeginInvoke and returns, so the re-entered call runs the body where
 * the check is false. The Creating, Opening, Closing and Saving raisers use the blocking Invoke
 * and go through InvokeCancellable, which stops at the first handler that sets Cancel; all other
 * raisers use BeginInvoke and call the multicast delegate directly. Each body catches any
 * exception and passes it to LogException, and the only state kept is the event fields themselves,
 * so nothing here links a before-event to its after-event.
 */
#region Using Directives

using System;
using System.ComponentModel;
using System.ComponentModel.Composition;
using Fdt.Communication;
using MelmeNix.Runtime;

#endregion

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// One shared instance is exported through MEF, so every importer of IProjectServiceEvents
    /// subscribes to and raises the same events.
    /// </summary>
    [Export(typeof(IProjectServiceEvents))][PartCreationPolicy(CreationPolicy.Shared)]
    public class ProjectServiceEvents : BaseEvents, IProjectServiceEvents
    {
        /// <summary>
        /// Subscribers to every event here are called on the thread that BaseEvents reports as not
        /// requiring invoke; raisers on other threads are marshalled there asynchronously, except the
        /// cancelable raisers, which wait for their handlers.
        /// </summary>
        public event ProjectStateChangeHandler ProjectStateChanged;

        /// <summary>
        /// Creating, Opening, Closing and Saving handlers may set Cancel; each is called in
        /// subscription order and the rest are skipped once one cancels.
        /// </summary>
        public event CancelableEventHandler CreatingProject;
        /// <summary>
        /// Raised by OnCreated, whose delegate takes only the sender and no Cancel flag, so
        /// CreateProject subscribers cannot tell from the call whether CreatingProject was
        /// cancelled; skipping OnCreated after a cancel is left to the caller.
        /// </summary>
        public event CreateEventHandler CreateProject;
        public event CancelableEventHandler OpeningProject;
        public event OpenEventHandler OpenProject;
        public event CancelableEventHandler ClosingProject;
        public event CloseEventHandler CloseProject;
        /// <summary>
        /// Declared with the project events but raised by OnDtmUiFunctionInitialized, which
        /// forwards the caller's args object unchanged, so every subscriber receives the same args
        /// instance.
        /// </summary>
        public event DtmUiFunctionInitializedEventHandler DtmUiFunctionInitialized;
        public event CancelableEventHandler SavingProject;
        public event SaveEventHandler SaveProject;
        /// <summary>
        /// BlockOperationStart and BlockOperationEnd are raised by separate calls, and this class
        /// keeps no count between them, so nested or unmatched starts and ends reach subscribers
        /// exactly as they are raised.
        /// </summary>
        public event BlockOperationStartEventHandler BlockOperationStart;
        public event BlockOperationEndEventHandler BlockOperationEnd;
        /// <summary>
        /// The count handed to OnDTMRunningChanged reaches subscribers unchanged; this class
        /// neither stores nor checks it, so zero or negative values pass through as given.
        /// </summary>
        public event DTMRunningChangedHandler DTMRunningChanged;
        public event DTMErrorLogEventHandler DTMError;

        #region IProjectServiceEvents Members

        /// <summary>
        /// Most DTM events below identify the DTM only by a string id that is passed through as
        /// given, including null or empty ids, with no lookup or check on the way.
        /// </summary>
        public event DTMChangedEventHandler DTMChanged;
        public event DTMParameterChangedEventHandler DTMParameterChanged;
        public event Services.DTMDeviceTypeChangedEventHandler DTMDeviceTypeChanged;
        public event DTMUploadFinishedEventHandler DTMUploadFinished;
        public event DTMDownloadFinishedEventHandler DTMDownloadFinished;
        public event DTMStateChangedEventHandler DTMStateChanged;
        public event DTMPrintEventHandler DTMPrint;
        public event DTMNavigationEventHandler DTMNavigation;
        public event DTMProgressOperationStartedEventHandler DTMProgressOperationStarted;
        /// <summary>
        /// This event reuses the started-event delegate type, so stop subscribers share the started
        /// signature.
        /// </summary>
        public event DTMProgressOperationStartedEventHandler DTMProgressOperationStopped;
        public event DTMFunctionChangedEventHandler DTMFunctionChanged;
        public event DTMProgressablePeriodEnterEventHandler DTMProgressablePeriodEnter;
        public event DTMProgressablePeriodLeaveEventHandler DTMProgressablePeriodLeave;
        /// <summary>
        /// The topology node events carry node ids as plain strings, so at each raise only the
        /// order of the arguments tells a node id apart from its parent or channel ids.
        /// </summary>
        public event TopologyNodeAddedEventHandler NodeAdded;
        public event TopologyNodeMovedEventHandler NodeMoved;
        public event TopologyNodeRemovedEventHandler NodeRemoved;
        /// <summary>
        /// BecameDirty and BecameClean are separate events with no stored flag behind them, so
        /// raising either one twice in a row calls its subscribers twice, and raising Clean without
        /// a prior Dirty is passed on as well.
        /// </summary>
        public event NoArgumentEventHandler BecameDirty;
        public event NoArgumentEventHandler BecameClean;
        public event DTMProgressEventHandler DTMProgress;
        public event ProgressEventHandler TopologyProgress;
        /// <summary>
        /// System.EventHandler here is the same type as the plain EventHandler used for
        /// BusyChanged, because the System namespace is imported.
        /// </summary>
        public event System.EventHandler ActiveNodeChanged;
        public event LabelingFinishedEventHandler LabelingFinished;
        public event EventHandler BusyChanged;

        /// <summary>
        /// The same pattern repeats in every raiser below: marshal if needed, call subscribers, and
        /// log rather than rethrow any exception so the raiser never sees a subscriber failure.
        /// </summary>
        public void OnChangeProjectState(object sender)
        {
            // When InvokeRequired is false the body below runs at once on the caller's thread;
            // when it is true, the queued call re-enters this method, finds the check false there,
            // and runs the body.
            if (InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so the caller continues before
                // subscribers have run and cannot observe their effects.
                BeginInvoke(new ProjectStateChangeHandler(OnChangeProjectState), new object[] {sender});
                // Without this return the body would also run here, on the thread that required
                // marshalling, and every subscriber would be called twice for one raise.
                return;
            }

            try
            {
                // The null check and the call read the field twice; an unsubscribe on another
                // thread between them could leave it null, and the resulting exception would only
                // be logged.
                if (ProjectStateChanged != null)
                {
                    ProjectStateChanged(sender);
                }
            }
            catch (Exception exc)
            {
                // A throwing subscriber stops the remaining subscribers of this event, because the
                // multicast call aborts at the first exception.
                LogException(exc);
            }
        }

        /// <summary>
        /// When called off the owning thread, the method waits until handlers have run, so the caller
        /// can rely on args.Cancel afterwards.
        /// </summary>
        public void OnCreating(object sender, CancelEventArgs args)
        {
            if (InvokeRequired)
            {
                // The same CancelEventArgs instance travels in the array, not a copy, so a Cancel
                // set by a handler on the owning thread is the one the caller reads back once
                // Invoke returns.
                Invoke(new CancelableEventHandler(OnCreating), new object[] {sender, args});
                return;
            }

            try
            {
                // Copying to a local keeps the invocation list fixed even if subscribers change
                // while InvokeCancellable runs.
                CancelableEventHandler handler = CreatingProject;
                // With no subscribers the local is null, InvokeCancellable returns at once, and
                // args.Cancel keeps whatever the caller set, which is false for a newly created
                // CancelEventArgs.
                InvokeCancellable(handler, sender, args);
            }
            catch (Exception exc)
            {
                // A throwing handler ends the loop in InvokeCancellable, so later handlers do not
                // run and Cancel stays as the earlier handlers left it; a failure is logged but is
                // not turned into a cancel.
                LogException(exc);
            }
        }

        /// <summary>
        /// Unlike OnCreating this raiser takes no CancelEventArgs, so subscribers have no channel
        /// here for reporting anything back to the caller.
        /// </summary>
        public void OnCreated(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new CreateEventHandler(OnCreated), new object[] {sender});
                return;
            }

            try
            {
                if (CreateProject != null)
                {
                    // The direct multicast call runs every subscriber in subscription order with
                    // no check between them, unlike the cancelable raisers, which look at Cancel
                    // after each handler.
                    CreateProject(sender);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnOpening(object sender, CancelEventArgs args)
        {
            if (InvokeRequired)
            {
                // Because Invoke blocks, an Opening handler that runs for a long time keeps the
                // calling thread waiting for that whole time before OnOpening returns.
                Invoke(new CancelableEventHandler(OnOpening), new object[] {sender, args});
                return;
            }

            try
            {
                CancelableEventHandler handler = OpeningProject;
                InvokeCancellable(handler, sender, args);
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnOpened(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new OpenEventHandler(OnOpened), new object[] {sender});
                return;
            }

            try
            {
                if (OpenProject != null)
                {
                    OpenProject(sender);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnClosing(object sender, CancelEventArgs args)
        {
            if (InvokeRequired)
            {
                Invoke(new CancelableEventHandler(OnClosing), new object[] {sender, args});
                return;
            }

            try
            {
                CancelableEventHandler handler = ClosingProject;
                // Example: with three ClosingProject subscribers where the second sets Cancel, the
                // first and second run, the third is skipped, and the caller sees Cancel true
                // after OnClosing returns.
                InvokeCancellable(handler, sender, args);
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnClosed(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new CloseEventHandler(OnClosed), new object[] {sender});
                return;
            }

            try
            {
                if (CloseProject != null)
                {
                    CloseProject(sender);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnSaving(object sender, CancelEventArgs args)
        {
            if (InvokeRequired)
            {
                Invoke(new CancelableEventHandler(OnSaving), new object[] {sender, args});
                return;
            }

            try
            {
                // If args arrives with Cancel already true, the first handler still runs, because
                // InvokeCancellable checks Cancel only after each call; the loop then stops after
                // that handler unless it set Cancel back to false.
                CancelableEventHandler handler = SavingProject;
                InvokeCancellable(handler, sender, args);
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnSaved(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new SaveEventHandler(OnSaved), new object[] {sender});
                return;
            }

            try
            {
                if (SaveProject != null)
                {
                    SaveProject(sender);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnBlockOperationStarted(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new BlockOperationStartEventHandler(OnBlockOperationStarted), new object[] {sender});
                return;
            }

            try
            {
                if (BlockOperationStart != null)
                {
                    BlockOperationStart(sender);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnBlockOperationEnded(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new BlockOperationEndEventHandler(OnBlockOperationEnded), new object[] {sender});
                return;
            }

            try
            {
                if (BlockOperationEnd != null)
                {
                    BlockOperationEnd(sender);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMRunningChanged(object sender, int dtmCount)
        {
            if (InvokeRequired == true)
            {
                // dtmCount is boxed into the array when the call is queued, so subscribers get the
                // value it had at the raise even if the caller's variable changes before they run.
                BeginInvoke(new DTMRunningChangedHandler(OnDTMRunningChanged), new object[] {sender, dtmCount});
                return;
            }

            try
            {
                if (DTMRunningChanged != null)
                {
                    DTMRunningChanged(sender, dtmCount);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMError(object sender, IDTMListItem dtmInfo, string message)
        {
            if (InvokeRequired == true)
            {
                // Only the reference to dtmInfo is stored in the array, so subscribers that run
                // later see the item's state at that later time; message is a string and keeps its
                // value.
                BeginInvoke(new DTMErrorLogEventHandler(OnDTMError), new object[] {sender, dtmInfo, message});
                return;
            }

            try
            {
                if (DTMError != null)
                {
                    DTMError(sender, dtmInfo, message);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMChanged(object sender, string dtmID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMChangedEventHandler(OnDTMChanged), new object[] {sender, dtmID});
                return;
            }

            try
            {
                if (DTMChanged != null)
                {
                    DTMChanged(sender, dtmID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMParameterChanged(object sender, string dtmID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMParameterChangedEventHandler(OnDTMParameterChanged), new object[] {sender, dtmID});
                return;
            }

            try
            {
                if (DTMParameterChanged != null)
                {
                    DTMParameterChanged(sender, dtmID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMDeviceTypeChanged(object sender, string dtmID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMDeviceTypeChangedEventHandler(OnDTMDeviceTypeChanged), new object[] {sender, dtmID});
                return;
            }

            try
            {
                if (DTMDeviceTypeChanged != null)
                {
                    DTMDeviceTypeChanged(sender, dtmID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        /// <summary>
        /// The success flag is forwarded unchanged, and this raiser has no other path for reporting
        /// the outcome, so upload subscribers learn of a failure only through this flag.
        /// </summary>
        public void OnUploadFinished(object sender, string dtmID, bool success)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMUploadFinishedEventHandler(OnUploadFinished), new object[] {sender, dtmID, success});
                return;
            }

            try
            {
                if (DTMUploadFinished != null)
                {
                    DTMUploadFinished(sender, dtmID, success);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDownloadFinished(object sender, string dtmId, bool success)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMDownloadFinishedEventHandler(OnDownloadFinished), new object[] {sender, dtmId, success});
                return;
            }

            try
            {
                if (DTMDownloadFinished != null)
                {
                    DTMDownloadFinished(sender, dtmId, success);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnStateChanged(object sender, string dtmID, DTMStateEnum dtmState, CommunicationError error)
        {
            if (InvokeRequired)
            {
                // The state and error values are packed in the method's own parameter order,
                // because the array is matched to the delegate's parameters by position.
                BeginInvoke(new DTMStateChangedEventHandler(OnStateChanged), new object[] {sender, dtmID, dtmState, error});
                return;
            }

            try
            {
                if (DTMStateChanged != null)
                {
                    DTMStateChanged(sender, dtmID, dtmState, error);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMPrint(object sender, string dtmID, string functionID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMPrintEventHandler(OnDTMPrint), new object[] {sender, dtmID, functionID});
                return;
            }

            try
            {
                if (DTMPrint != null)
                {
                    DTMPrint(sender, dtmID, functionID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMProgressOperationStarted(object sender, string dtmID)
        {
            if (InvokeRequired)
            {
                // The handler is wrapped in the navigation delegate type because it has the same
                // sender and id signature as this method.
                BeginInvoke(new DTMNavigationEventHandler(OnDTMProgressOperationStarted), new object[] {sender, dtmID});
                return;
            }

            try
            {
                if (DTMProgressOperationStarted != null)
                {
                    DTMProgressOperationStarted(sender, dtmID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMProgressOperationStopped(object sender, string dtmID)
        {
            if (InvokeRequired)
            {
                // Only the delegate's parameter list matters for marshalling, so wrapping in the
                // navigation type does not change which event is raised: the re-entered call still
                // raises DTMProgressOperationStopped.
                BeginInvoke(new DTMNavigationEventHandler(OnDTMProgressOperationStopped), new object[] {sender, dtmID});
                return;
            }

            try
            {
                if (DTMProgressOperationStopped != null)
                {
                    DTMProgressOperationStopped(sender, dtmID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMProgressablePeriodEnter(object sender, string dtmID)
        {
            if (InvokeRequired)
            {
                // Enter and leave are raised by separate calls with no pairing kept here, so a
                // leave without a matching enter, or two enters in a row, reach subscribers as
                // they are raised.
                BeginInvoke(new DTMNavigationEventHandler(OnDTMProgressablePeriodEnter), new object[] {sender, dtmID});
                return;
            }

            try
            {
                if (DTMProgressablePeriodEnter != null)
                {
                    DTMProgressablePeriodEnter(sender, dtmID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMProgressablePeriodLeave(object sender, string dtmID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMNavigationEventHandler(OnDTMProgressablePeriodLeave), new object[] {sender, dtmID});
                return;
            }

            try
            {
                if (DTMProgressablePeriodLeave != null)
                {
                    DTMProgressablePeriodLeave(sender, dtmID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMNavigation(object sender, string dtmID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMNavigationEventHandler(OnDTMNavigation), new object[] {sender, dtmID});
                return;
            }

            try
            {
                if (DTMNavigation != null)
                {
                    DTMNavigation(sender, dtmID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMFunctionChanged(object sender, string dtmID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DTMFunctionChangedEventHandler(OnDTMFunctionChanged), new object[] {sender, dtmID});
                return;
            }

            try
            {
                if (DTMFunctionChanged != null)
                {
                    DTMFunctionChanged(sender, dtmID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnNodeAdded(object sender, string nodeID, string parentNodeID)
        {
            if (InvokeRequired)
            {
                // nodeID comes before parentNodeID in the array; both are strings, so swapping
                // them at a raise would compile and run without any error and only give
                // subscribers the wrong ids.
                BeginInvoke(new TopologyNodeAddedEventHandler(OnNodeAdded), new object[] {sender, nodeID, parentNodeID});
                return;
            }

            try
            {
                if (NodeAdded != null)
                {
                    NodeAdded(sender, nodeID, parentNodeID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnNodeMoved(object sender, string nodeId, string fromTopologyNodeId, string fromChannelId, string toTopologyNodeId, string toChannelId)
        {
            if (InvokeRequired)
            {
                // The six values are matched to TopologyNodeMovedEventHandler by position, so the
                // array must keep the method's parameter order from the node id through the target
                // channel id.
                BeginInvoke(new TopologyNodeMovedEventHandler(OnNodeMoved), new object[] {sender, nodeId, fromTopologyNodeId, fromChannelId, toTopologyNodeId, toChannelId});
                return;
            }

            try
            {
                if (NodeMoved != null)
                {
                    NodeMoved(sender, nodeId, fromTopologyNodeId, fromChannelId, toTopologyNodeId, toChannelId);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnNodeRemoved(object sender, string nodeID, string parentNodeID)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new TopologyNodeRemovedEventHandler(OnNodeRemoved), new object[] {sender, nodeID, parentNodeID});
                return;
            }

            try
            {
                if (NodeRemoved != null)
                {
                    NodeRemoved(sender, nodeID, parentNodeID);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnBecameDirty(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new NoArgumentEventHandler(OnBecameDirty), new object[] { sender });
                return;
            }

            try
            {
                if (BecameDirty != null)
                {
                    BecameDirty(sender);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        #endregion

        /// <summary>
        /// Event that is fired by CurrentProject after changing property.
        /// </summary>
        public event EventHandler ProjectPropertyChanged = (sender, e) => {};  //Save from NullReferenceException

        public void OnProjectPropertyChanged(object sender, EventArgs args)
        {
            if (InvokeRequired)
            {
                // args is passed on as given, so a raise with null args reaches subscribers as
                // null.
                BeginInvoke(new EventHandler(OnProjectPropertyChanged), new object[] { sender, args });
                return;
            }

            try
            {
                // No null check is needed here: the field starts with an empty handler that
                // outside code cannot name and so cannot remove, and that handler runs first in
                // the list and does nothing.
                ProjectPropertyChanged(sender, args);
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDtmUiFunctionInitialized(object sender, DtmUiFunctionInitializedEventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DtmUiFunctionInitializedEventHandler(OnDtmUiFunctionInitialized), new object[] { sender, args });
                return;
            }

            try
            {
                if (DtmUiFunctionInitialized != null)
                {
                    DtmUiFunctionInitialized(sender, args);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnBecameClean(object sender)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new NoArgumentEventHandler(OnBecameClean), new object[] { sender });
                return;
            }

            try
            {
                if (BecameClean != null)
                {
                    BecameClean(sender);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnDTMProgress(object sender, string dtmId, int progress, string message, bool show)
        {
            if (InvokeRequired)
            {
                // The progress value and the show flag are forwarded as given; nothing here clamps
                // progress to a range or suppresses the event when show is false.
                BeginInvoke(new DTMProgressEventHandler(OnDTMProgress), new object[] { sender, dtmId, progress, message, show });
                return;
            }

            try
            {
                if (DTMProgress != null)
                {
                    DTMProgress(sender, dtmId, progress, message, show);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnTopologyProgress(object sender, ProgressEventArgs args)
        {
            if (InvokeRequired)
            {
                // ProgressEventArgs travels as one object reference, so subscribers that run after
                // the queued call read its fields at that time, not at the raise.
                BeginInvoke(new ProgressEventHandler(OnTopologyProgress), new object[] { sender, args });
                return;
            }

            try
            {
                if (TopologyProgress != null)
                {
                    TopologyProgress(sender, args);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnActiveNodeChanged(object sender,EventArgs args)
        {
            if (InvokeRequired)
            {
                // EventHandler serves as the marshalling wrapper because its sender and EventArgs
                // signature matches this method exactly.
                BeginInvoke(new EventHandler(OnActiveNodeChanged), new object[] { sender, args });
                return;
            }

            try
            {
                if (ActiveNodeChanged != null)
                {
                    ActiveNodeChanged(sender, args);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        /// <summary>
        /// Labeling results carry the node object itself rather than a string id, unlike the DTM
        /// events above, so subscribers get the node without a lookup.
        /// </summary>
        public void OnLabelingFinished(object sender, IProjectNode node, bool success)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new LabelingFinishedEventHandler(OnLabelingFinished), new object[] { sender, node, success });
                return;
            }

            try
            {
                if (LabelingFinished != null)
                {
                    LabelingFinished(sender, node, success);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }

        public void OnBusyChanged(object sender, EventArgs args)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new EventHandler(OnBusyChanged), new object[] { sender, args });
                return;
            }

            try
            {
                if (BusyChanged != null)
                {
                    BusyChanged(sender, args);
                }
            }
            catch (Exception exc)
            {
                LogException(exc);
            }
        }
        #region Private Member

        /// <summary>
        /// Informs every registered event handler about a cancelable event
        /// and aborts if one of them cancels it.
        /// </summary>
        private static void InvokeCancellable(CancelableEventHandler eventHandler, object sender, CancelEventArgs args)
        {
            // A null delegate means the event has no subscribers; returning here leaves args
            // untouched, so Cancel keeps the value the caller gave it.
            if (eventHandler == null)
                return;

            // Walking the invocation list one by one is what allows stopping after the first
            // handler that cancels.
            foreach (CancelableEventHandler handler in eventHandler.GetInvocationList())
            {
                // DynamicInvoke wraps a handler exception in TargetInvocationException, and that
                // is what the calling raiser logs.
                handler.DynamicInvoke(new object[] { sender, args });
                // Cancel is checked after each handler, so a later handler never runs once one has
                // cancelled, and nothing can undo the cancel.
                if (args.Cancel)
                    return;
            }
        }

        #endregion
    }
}
