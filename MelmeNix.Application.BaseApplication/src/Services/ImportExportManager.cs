/*
 * Drives topology export and import and DTM clipboard copy and paste for the current project,
 * acting as the progress callback object the frame topology calls back into. Export and Import
 * create a fresh wait event, hand this instance to the topology, and block until ExportEnd,
 * ImportEnd or a cancel path signals that event. Each callback reports progress through Events and
 * returns false once cancellation is requested, so the topology can stop early. Because MEF shares
 * one instance, the counters, cancel flags and wait event are shared by every export and import.
 */
using Fdt.Frame.ImportExport;
using Microsoft.Practices.Prism.Events;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Infrastructure;
using System.ComponentModel.Composition;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;
using System;
using System.Linq;
using ProgressEventArgs = MelmeNix.Runtime.ProgressEventArgs;
using EventAggregator = Microsoft.Practices.Prism.Events.EventAggregator;



namespace MelmeNix.Application.Services
{
    [Export(typeof(IExportManager))]
    [Export(typeof(IImportManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    partial class ImportExportManager : ITopologyExportProgress, ITopologyImportProgress2, IExportManager, IImportManager
    {
        /// <summary>
        /// Built by MEF with the logging, project and marshalling services; the localize service is
        /// resolved from the service locator instead, which therefore must be configured before
        /// this part is created.
        /// </summary>
        [ImportingConstructor]
        internal ImportExportManager(ILoggingService loggingService, IProjectService projectService, Infrastructure.IMarshal marshal)
        {
            _events = new ImportExportManagerEvents();
            _loggingService = loggingService;
            _projectService = projectService;
            _marshal = marshal;
            _localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
            Importing = false;
        }

        #region ITopologyExportProgress Members

        /// <summary>
        /// Called before the first node; stores the total used as the percentage denominator and
        /// reports whether the export may start.
        /// </summary>
        public bool ExportStart(int numberOfNodesToExport)
        {
            _numberOfNodesToExport = numberOfNodesToExport;
            _exportNodeCount = 0;
            return !_exportCanceled;
        }

        public bool ExportedNode(ITopologyNode topologyNode, IDTMListItem dtmListItem, DtmNode dtmExportData)
        {
            _exportNodeCount++;

            string progressMessage = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "ExportProgress_Text_Message");
            // The percentage uses integer arithmetic: after 3 of 12 nodes it is 3 * 100 / 12 = 25,
            // and it reaches 100 when the count equals the total.
            ProgressEventArgs progressEvent = new ProgressEventArgs(
                ProgressEventArgs.ProgressType.Export,
                _exportNodeCount * 100 / _numberOfNodesToExport,
                string.Format(progressMessage, _exportNodeCount, _numberOfNodesToExport),
                true);
            Events.OnProgress(this, progressEvent);

            //If cancel was requested then take an action
            if (_exportCanceled)
            {
                //Notify other parts that export is finished
                ProgressEventArgs endEvent = new ProgressEventArgs(
                    ProgressEventArgs.ProgressType.Export, 100, "Export canceled", false);
                Events.OnProgress(this, endEvent);
                
                // Releases the thread blocked in Export, since returning false below asks the
                // topology to stop.
                _manualWaitEvent.Set();
            }

            return !_exportCanceled;
        }

        /// <summary>
        /// Resolves the failing node's DTM for its type info and tag. A node missing from the DTM
        /// list still raises the error, with null type info and an empty tag, but with no project
        /// or DTM list no error event is raised at all.
        /// </summary>
        public bool ExportNodeError(ITopologyNode topologyNode, IDTMListItem dtmListItem, RuntimeFrameException occurredException)
        {
            ITypeInfoProvider dtmTypeInfo = null;
            if (_projectService.FrameProject != null && _projectService.FrameProject.DTMs != null)
            {
                IDTMListItem item = _projectService.FrameProject.DTMs[topologyNode.NodeID];
                string dtmTag = string.Empty;
                if (item != null)
                {
                    dtmTypeInfo = item.DTMTypeInfo;
                    dtmTag = item.TAG;
                }
                this.Events.OnError(this, dtmTypeInfo, dtmTag, occurredException);
            }

            return !_exportCanceled;
        }

        /// <summary>
        /// Normal end of export: keeps the result for Export to return and releases its wait.
        /// </summary>
        public void ExportEnd(TopologyImportExport exportData)
        {
            _exportedData = exportData;
            _manualWaitEvent.Set(); //Allow to leave waiting loop
        }

        #endregion

        #region ITopologyImportProgress Members

        public bool ImportStart(int numberOfNodesToImport)
        {
            _numberOfNodesToImport = numberOfNodesToImport;
            _importNodeCount = 0;
            return !_importCanceled;
        }

        /// <summary>
        /// The bookkeeping runs on the UI thread through the marshal. For the first imported node
        /// that has a parent, the project service gives it a new child address under that parent.
        /// The percentage shown is the last value from ImportProgress; the node count appears only
        /// in the message text.
        /// </summary>
        public bool ImportedNode(DtmNode importData, ITopologyNode importedNode, IDTMListItem dtmListItem)
        {
            _marshal.ToUiThread(
                () =>
                {
                    if (_importNodeCount == 0 && importedNode.ParentNodes.Any())
                    {
                        IProjectNode parent = _projectService.GetProjectNode(importedNode.ParentNodes[0].NodeID);
                        IProjectNode child = _projectService.GetProjectNode(importedNode.NodeID);
                        _projectService.SetNewChildAddressOnFdt2Parent(parent, child);
                    }
                    
                    _importNodeCount++;

                    string progressMessage = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "ImportProgress_Text_Message");
                    ProgressEventArgs progressEvent = new ProgressEventArgs(
                        ProgressEventArgs.ProgressType.Import,
                        _importProgress,
                        String.Format(progressMessage, importData.DtmSystemGuiLabel, _importNodeCount, _numberOfNodesToImport),
                        true);
                    Events.OnProgress(this, progressEvent);
                });

            //If cancel was requested then take an action
            if (_importCanceled)
            {
                //Notify other parts that import is finished
                ProgressEventArgs endEvent = new ProgressEventArgs(
                    ProgressEventArgs.ProgressType.Import, 100, "Import canceled", false);
                Events.OnProgress(this, endEvent);

                _manualWaitEvent.Set();
            }

            return !_importCanceled;
        }

        /// <summary>
        /// Only records the percentage; the next ImportedNode call publishes it.
        /// </summary>
        public bool ImportProgress(int percentage, DtmNode importData, IDTMListItem importedListItem)
        {
            _importProgress = percentage;

            //If cancel was requested then take an action
            if (_importCanceled)
            {
                //Notify other parts that import is finished
                ProgressEventArgs endEvent = new ProgressEventArgs(
                    ProgressEventArgs.ProgressType.Import, 100, "Import canceled", false);
                Events.OnProgress(this, endEvent);

                _manualWaitEvent.Set();
            }

            return !_importCanceled;
        }

        /// <summary>
        /// Unlike export errors, the tag and type info arrive from the topology, so no project
        /// lookup is needed.
        /// </summary>
        public bool ImportNodeError(DtmNode importData, string dtmTag, ITypeInfoProvider dtmInfo, RuntimeFrameException occurredException)
        {
            this.Events.OnError(this, dtmInfo, dtmTag, occurredException);

            return !_importCanceled;
        }

        /// <summary>
        /// Logs an event entry captioned with the import-failed list title, skipped when no logging
        /// service was injected, then releases Import's wait.
        /// </summary>
        public void ImportEnd()
        {
            if (_loggingService != null)
            {
                string failedListCaption = this._localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "ImportFailedListWindow_Text_Title");
                _loggingService.FdtLogEvent(LogEventTypeEnum.Event, String.Empty, failedListCaption);                
            }
            _manualWaitEvent.Set(); //Allow to leave waiting loop
        }

        #endregion

        #region IExportManager Members

        /// <summary>
        /// Only sets the flag; the export stops at its next progress callback, which then signals
        /// the waiting Export.
        /// </summary>
        public void CancelExport()
        {
            _exportCanceled = true;
        }

        /// <summary>
        /// Blocks the calling thread until the topology ends or cancels the export; a null node
        /// passes a null node id to the topology.
        /// </summary>
        public TopologyImportExport Export(IProjectNode node, bool onlyTopology)
        {
            string nodeId = node == null ? null: node.TopologyNode.NodeID;

            _manualWaitEvent = new DynamicWaitEvent();

            //Reset cancel flag
            _exportCanceled = false;
            _exportedData = null;

            // trigger export
            if (this._projectService.FrameProject != null)
            {
                this._projectService.FrameProject.Topology.Export(this, nodeId, onlyTopology);
                _manualWaitEvent.Wait(); //Wait for exporting finish
            }

            // With no project, or when ExportEnd was not reached, this returns null.
            return _exportedData;
        }

        /// <summary>
        /// Clearing Importing raises the state-changed event if it was set; the next ImportedNode
        /// or ImportProgress callback then reports cancellation and releases Import.
        /// </summary>
        public void CancelImport()
        {
            Importing = false;
            _importCanceled = true;
        }

        /// <summary>
        /// Blocks like Export, then makes the target node active once released, whether the import
        /// completed or was canceled. Without a project nothing happens.
        /// </summary>
        public void Import(IProjectNode node, string channelId, bool topologyOnly, TopologyImportExport importData)
        {
            string nodeId = node == null ? null: node.TopologyNode.NodeID;

            _manualWaitEvent = new DynamicWaitEvent();
            _importCanceled = false;
            if (_projectService.FrameProject != null)
            {
                _projectService.FrameProject.Topology.Import(this, importData, nodeId, channelId, topologyOnly);
                _manualWaitEvent.Wait(); //Wait for importing finish

                _projectService.ActiveNode = node;

            }
        }

        public DtmNode CopyToClipboard(IProjectNode node)
        {
            try
            {
                if (node == null)
                    return null;

                if (_projectService.FrameProject != null && _projectService.FrameProject.DTMs != null)
                {
                    var dtmlist = _projectService.FrameProject.DTMs;
                    return dtmlist.ExportDTM(node.ListItem.DTMID);
                }
                return null;
            }
            catch (InvalidDTMStateException)
            {
                // Cancels any export in progress before the exception propagates; the flag stays
                // set until the next Export resets it.
                CancelExport();
                throw;
            }
        }

        //This method adds DTM to the project
        public IProjectNode PasteFromClipboard(DtmNode data, IProjectNode node, string channelID, bool validate)
        {
            if (data == null)
                return null;

            if ((_projectService.FrameProject != null) && (_projectService.FrameProject.DTMs != null))
            {
                IDTMListItem listItem = _projectService.FrameProject.DTMs.ImportDTM(data);
                // The as-cast needs the project service to be the concrete ProjectService; any
                // other implementation yields null here and the call throws
                // NullReferenceException.
                return (_projectService as ProjectService).InsertDtm(listItem, node, channelID, validate);
            }

            return null;
        }

        public bool Importing
        {
            get
            {
                return _importing;
            }
            set
            {
                // Raises the state-changed event only on an actual change, so assigning the same
                // value again is silent.
                if (_importing != value)
                {
                    _importing = value;
                    this.Events.OnImportStateChanged();
                }
            }
        }

        /// <summary>
        /// Returns events related with application view.
        /// </summary>
        public ImportExportManagerEvents Events
        {
            get { return _events; }
        }

        #endregion
    }
}
