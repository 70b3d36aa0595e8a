using Fdt.Dtm;
using CommonServiceLocator;
using MelmeNix.Application.Resources;
using MelmeNix.Application.Services;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace MelmeNix.Application.Actions
{
    /// <summary>
    /// Base class action for upload and download operations
    /// </summary>
    public abstract class UploadDownloadAction : DeviceProgressAction
    {
        /// <summary>
        /// DTM Proxy
        /// </summary>
        private readonly Dictionary<string, IDTMProxy> _dtmProxies;

        /// <summary>
        /// Label for the progress window
        /// </summary>
        private string m_label;

        /// <summary>
        /// Error after tried to prepare execute with TPL failing
        /// </summary>
        private string m_prepareExecuteLogErrorToken;

        /// <summary>
        /// Label token for the progress window
        /// </summary>
        private string m_prepareExecuteLabelToken;

        /// <summary>
        /// Error after fail in the operation with TPL failing
        /// </summary>
        private string m_operationFinishedLogErrorToken;

        /// <summary>
        /// Flag to indicate if operation was cancelled
        /// </summary>
        protected bool m_canceled;

        /// <summary>
        /// Flag to indicate if operation will take place in whole project or not
        /// </summary>
        private bool m_wholeProject;

        /// <summary>
        /// List of error messages
        /// </summary>
        protected IList m_errorList;

        /// <summary>
        /// Event to indicate that last operation was finished
        /// </summary>
        private DynamicWaitEvent m_waitEvent;

        /// <summary>
        /// Progress type given to every progress event raised from driver progress.
        /// </summary>
        private ProgressEventArgs.ProgressType _progressType;

        protected abstract bool IsOperationSupported(IDTMProxy proxy);

        /// <summary>
        /// Initializes a new instance of the <see cref="UploadDownloadAction"/> class.
        /// </summary>
        public UploadDownloadAction(string titleToken, string prepareExecuteLabelToken, string prepareExecuteLogErrorToken, string operationFinishedLogErrorToken, ProgressEventArgs.ProgressType progressType)
            : base(TokenBundle.ResourceManager.GetString(titleToken), string.Empty)
        {
            // Keyed by driver ID. For one device it holds a single entry. For the whole project it
            // holds the proxies of the tree currently being walked.
            _dtmProxies = new Dictionary<string, IDTMProxy>();
            this.m_prepareExecuteLabelToken = prepareExecuteLabelToken;
            this.m_prepareExecuteLogErrorToken = prepareExecuteLogErrorToken;
            this.m_operationFinishedLogErrorToken = operationFinishedLogErrorToken;
            this.m_wholeProject = false;
            this.m_canceled = false;
            this.m_errorList = new ArrayList();
            this.m_waitEvent = new DynamicWaitEvent();
            _progressType = progressType;

            // With no logging service, LogError does nothing.
            this._loggingService = null;
        }

        /// <summary>
        /// Before executes.
        /// </summary>
        protected override bool PrepareExecute()
        {
            m_canceled = false;
            m_errorList.Clear();

            IProjectNode activeNode = this.ProjectService.ActiveNode;

            // With no active node the whole project is processed, and proxies are opened later,
            // one per node, in Execute.
            m_wholeProject = (activeNode == null);

            if (m_wholeProject)
            {
                return true;
            }

            try
            {
                var execution = PrepareProxy(activeNode);

                if (!execution)
                {
                    _messageBoxService.Show(TokenBundle.ResourceManager.GetString("Operation_Error_NotAvailable"));
                }
                return execution;
            }
            catch (DTMException ex)
            {
                string logError = TokenBundle.ResourceManager.GetString(m_prepareExecuteLogErrorToken);
                this.LogError(ex.DTMID, logError);
            }

            return false;
        }

        /// <summary>
        /// After executes.
        /// </summary>
        protected override void FinalizeExecute(bool prepareSucceed)
        {
            // For a single device the only proxy is the first entry, which PrepareExecute added.
            // If preparing failed and left the dictionary empty, there is no proxy to finalize.
            base.FinalizeExecute(prepareSucceed);

            if (!m_wholeProject)
            {
                this.FinalizeProxy(_dtmProxies.Values.FirstOrDefault(), prepareSucceed);
            }

            m_errorList.Clear();
        }

        /// <summary>
        /// Executes this instance.
        /// </summary>
        public override void Execute(EventArgs eventArgs)
        {
            if (!m_wholeProject)
            {
                this.ExecuteSingleProxyOperation(_dtmProxies.First().Value);
            }
            else
            {
                var node = ProjectService.RootNodes;
                this.ExecuteMultipleProxyOperation(node);
            }
        }

        /// <summary>
        /// Cancels signal for upload execution
        /// </summary>
        public override bool Cancel()
        {
            bool message = true;
            try
            {
                // With no proxy open, the cancel is accepted at once. Otherwise the most recently
                // added proxy decides. Either way, when accepted, the finally block marks the run
                // cancelled and releases the wait.
                message = (!_dtmProxies.Any() || _dtmProxies.Values.Last().CancelOperation());

                return message;
            }
            catch
            {
                // A failure while cancelling still counts as accepted, because the message flag is
                // still true.
                return true;
            }
            finally
            {
                if (message)
                {

                    m_canceled = true;
                    m_waitEvent.Set();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether this operation is executable.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this operation is executable; otherwise, <c>false</c>.
        /// </value>
        protected override bool IsExecutable
        {
            get { return base.IsExecutable && ProjectService.IsValidOperationContext(OperationContextEnum.Device) && IsExecutableFor(ProjectService.ActiveNode); }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is asynchronous.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is asynchronous; otherwise, <c>false</c>.
        /// </value>
        public override bool IsAsynchronous { get { return true; } }

        public override bool Enabled { get { return IsExecutable; } }

        /// <summary>
        /// Tell whether the action is executable for the specified project node
        /// </summary>
        /// <param name="node">Project node.</param>
        public bool IsExecutableFor(IProjectNode node = null)
        {
            // With no node selected, the action applies to the whole project. It is refused when
            // data access is not initialised. It is allowed only when the topology has roots, or
            // when neither the topology nor its roots are there.
            if (node == null)
            {
                var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
                if (projectService != null && projectService.FrameProject != null)
                {
                    if (projectService.FrameProject.DataAccessMode == DataAccessModeEnum.NotInitialized)
                    {
                        return false;
                    }
                    var topology = projectService.FrameProject.Topology;
                    if (topology != null && topology.RootNodes != null)
                    {
                        return topology.RootNodes.Any();
                    }
                }

                return true;
            }

            try
            {
                var fdtProject = ServiceLocator.Current.GetInstance<IFdtProject>();
                // This checks the project's active node, not the node passed in.
                if (fdtProject.ActiveNode.IsDtmNotInstalled)
                {
                    return false;
                }
                // A temporary proxy is opened only for the check and disposed at once. Any
                // exception counts as not executable.
                using (var dtmProxy = OpenDTMProxy(node))
                {
                    if (IsOperationSupported(dtmProxy))
                    {
                        return dtmProxy.DTMState != DTMStateEnum.OpenFailed;
                    }
                }
            }
            catch { }

            return false;
        }

        /// <summary>
        /// Called when an operation is finished.
        /// </summary>
        protected void OnOperationFinished(object sender, string dtmID, bool success)
        {
            // The bar is forced to 100% before the wait is released.
            var progress = new ProgressEventArgs(ProgressEventArgs.ProgressType.Show, 100, string.Empty, true);
            OnProgressEvent(this, progress);

            if (!success)
            {
                string logError = TokenBundle.ResourceManager.GetString(m_operationFinishedLogErrorToken);
                this.LogError(dtmID, logError);

                // The message is the log text, a blank line, then each error the driver reported
                // during the run, one per line.
                StringBuilder builder = new StringBuilder(logError).Append(Environment.NewLine).Append(Environment.NewLine);

                for (int i = 0; i < m_errorList.Count; i++)
                {
                    builder.Append(m_errorList[i]).Append(Environment.NewLine);
                }

                _messageBoxService.ShowDtmMessage(dtmID, builder.ToString(), MessageBoxButtons.OK, MessageBoxIcon.None);
            }

            m_waitEvent.Set();
        }

        /// <summary>
        /// Called when on dTMs the progress.
        /// </summary>
        protected void OnDTMProgress(object sender, string dtmID, int progress, string message, bool show)
        {
            var progressInfo = new ProgressEventArgs(_progressType, progress, m_label, show);
            OnProgressEvent(this, progressInfo);
        }

        protected void OnDTMError(object sender, string dtmID, string message)
        {
            m_errorList.Add(message);
        }

        protected virtual void RegisterDTMEvents(IDTMProxy dtmProxy)
        {
            dtmProxy.Events.DTMProgress += OnDTMProgress;
            dtmProxy.Events.DTMError += OnDTMError;
        }

        protected virtual void UnregisterDTMEvents(IDTMProxy dtmProxy)
        {
            if (dtmProxy != null)
            {
                dtmProxy.Events.DTMProgress -= OnDTMProgress;
                dtmProxy.Events.DTMError -= OnDTMError;
            }
        }

        protected void LogError(string dtmID, string message)
        {
            if (_loggingService != null)
            {
                var node = ProjectService.GetProjectNode(dtmID);
                if (node != null)
                {
                    _loggingService.DtmErrorLogEvent(node.ListItem, message);
                }
            }
        }

        /// <summary>
        /// Prepare and execute operation with DTM proxy
        /// </summary>
        protected virtual void ExecuteOperation(IDTMProxy proxy)
        {
        }

        /// <summary>
        /// Prepare proxy to do an operation
        /// </summary>
        /// <param name="node"></param>
        /// <returns>True if the operation is supported</returns>
        protected bool PrepareProxy(IProjectNode node)
        {
            // The existing proxy is reused if there is one. Drivers of FDT 2 or 3 are put online
            // before the support check.
            if (!_dtmProxies.ContainsKey(node.ListItem.DTMID))
            {
                _dtmProxies[node.ListItem.DTMID] = OpenDTMProxy(node);
            }
            SetFdt2Or3DtmOnline(_dtmProxies[node.ListItem.DTMID]);
            if (!IsOperationSupported(_dtmProxies[node.ListItem.DTMID]))
            {
                return false;
            }

            m_label = TokenBundle.ResourceManager.GetString(m_prepareExecuteLabelToken);

            // The label token must hold a {0} placeholder, which is filled with the device tag.
            m_label = string.Format(m_label, _dtmProxies[node.ListItem.DTMID].TAG);

            RegisterDTMEvents(_dtmProxies[node.ListItem.DTMID]);

            return true;
        }

        private static void SetFdt2Or3DtmOnline(IDTMProxy dtmProxy)
        {
            if (dtmProxy is IFDT2DTMProxy)
            {
                SetFdt2DtmOnline(dtmProxy as IFDT2DTMProxy);
            }
            else if (dtmProxy is IFdt3DtmProxy)
            {
                SetFdt3DtmOnline(dtmProxy as IFdt3DtmProxy);
            }
        }

        private static void SetFdt2DtmOnline(IFDT2DTMProxy fdt2DtmProxy)
        {
            if (fdt2DtmProxy == null)
            {
                return;
            }

            if (!fdt2DtmProxy.IsOnline)
            {
                fdt2DtmProxy.GoOnline(ConnectMode.LogIn);
            }
        }

        private static void SetFdt3DtmOnline(IFdt3DtmProxy fdt3DtmProxy)
        {
            if (fdt3DtmProxy == null)
            {
                return;
            }

            if (!fdt3DtmProxy.IsOnline)
            {
                fdt3DtmProxy.GoOnline(ConnectMode.LogIn);
            }
        }

        /// <summary>
        /// Finalize proxy
        /// </summary>
        protected void FinalizeProxy(IDTMProxy dtmProxy, bool prepareSucceed)
        {
            // Events were attached only after a successful prepare, so they are detached only
            // then. The proxy is always disposed and removed from the dictionary.
            if (prepareSucceed)
            {
                UnregisterDTMEvents(dtmProxy);
            }

            if (dtmProxy != null)
            {
                dtmProxy.Dispose();
                _dtmProxies.Remove(dtmProxy.DTMID);
            }
        }

        /// <summary>
        /// Execute operation with a single proxy
        /// </summary>
        protected void ExecuteSingleProxyOperation(IDTMProxy dtmProxy)
        {
            ExecuteOperation(dtmProxy);
            // Waits with no time limit until the finished event or a cancel sets the wait event.
            m_waitEvent.Wait(-1);
        }

        /// <summary>
        /// Execute operatio with multiple proxy
        /// </summary>
        protected void ExecuteMultipleProxyOperation(IProjectNode[] nodes)
        {
            // A cancel stops the descent into deeper levels. Nodes left in the current loop are
            // skipped as well.
            if (m_canceled)
            {
                return;
            }
            // Using PrepareProxy, because the operation "Upload-/Download" to a multiple DTM-Proxy is processed syncronously. 
            foreach (IProjectNode node in nodes)
            {
                if (m_canceled)
                {
                    break;
                }
                bool prepareSuccess = false;
                // The online state is read before PrepareProxy, which may put the driver online,
                // so only drivers this code put online are taken offline again.
                bool isOnline = false;
                int childrenCount = node.Children.Length;
                try
                {
                    if (!_dtmProxies.ContainsKey(node.ListItem.DTMID) || _dtmProxies[node.ListItem.DTMID] == null)
                    {
                        _dtmProxies[node.ListItem.DTMID] = OpenDTMProxy(node);
                    }
                    isOnline = _dtmProxies[node.ListItem.DTMID].IsOnline;
                    prepareSuccess = PrepareProxy(node);
                    if (prepareSuccess)
                    {
                        ExecuteSingleProxyOperation(_dtmProxies[node.ListItem.DTMID]);
                    }
                }
                catch (DTMException ex)
                {
                    string logError = TokenBundle.ResourceManager.GetString(m_prepareExecuteLogErrorToken);
                    this.LogError(ex.DTMID, logError);
                }
                finally
                {
                    // The children are processed in the finally block, so a failure on a parent
                    // does not skip its subtree. The parent's proxy stays open until its children
                    // are done.
                    if (childrenCount > 0)
                    {
                        this.ExecuteMultipleProxyOperation(node.Children);
                    }

                    IDTMProxy nodeProxy;
                    if (_dtmProxies.TryGetValue(node.ListItem.DTMID, out nodeProxy) && nodeProxy != null)
                    {
                        if (!isOnline)
                        {
                            nodeProxy.GoOffline(true);
                        }

                        FinalizeProxy(nodeProxy, prepareSuccess);
                    }
                }
            }
        }
    }
}
