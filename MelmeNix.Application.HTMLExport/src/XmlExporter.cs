/*
 * Builds the XML pages behind a device documentation export, either for a whole project or for a
 * single device, and writes them to the job's save location. A project job writes an overview
 * page, then walks the topology depth-first and writes one page per device; a device job writes a
 * single page. Each device page gets its report functions from a DTM proxy opened for that node,
 * and their HTML output is saved to disk and linked from the page. Progress runs through a moving
 * window of two percentage fields that each step narrows. A shared cancel flag is checked between
 * steps, and a per-export answer to "go online?" is kept so the user is asked at most once per
 * export.
 */
using Fdt;
using ApplicationId = Fdt.ApplicationId;
using Fdt.Dtm;
using Fdt.Dtm.Reporting;
using MelmeNix.Application;
using MelmeNix.Application.Exceptions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.PersistencyControl;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Path = System.IO.Path;

namespace MelmeNix.Application.HTMLExport
{
    /// <summary>
    /// Exported through MEF under its concrete type, so consumers import XmlExporter itself rather
    /// than an interface.
    /// </summary>
    [System.ComponentModel.Composition.Export(typeof(XmlExporter))]
    internal class XmlExporter
    {
        public ExporterEvents Events => _events;

        /// <summary>
        /// Top of the progress range used by page generation; project and device jobs both finish
        /// their work at or below this value.
        /// </summary>
        protected const float AllowedProgressPercentage = 80f;
        private readonly ExporterEvents _events;
        private readonly HtmlPrintManager _manager;
        private readonly ICustomBusAddressService _customBusAddressService;
        /// <summary>
        /// Running counter that numbers device page files in the order they are generated; reset at
        /// the start of each Export and after a project job.
        /// </summary>
        private int _recursiveDeviceCount;
        /// <summary>
        /// Lower and upper progress bounds of the step now running; page builders split this window
        /// into sub-steps.
        /// </summary>
        private float _lowerProgressPercentage;
        private float _upperProgressPercentage;
        /// <summary>
        /// Cancel flag: 1 after CancelHandler has been called, reset to 0 when CheckCancelStatus
        /// consumes it.
        /// </summary>
        private int _cancelRequest = 0;
        private ILocalizeService _localizeService;
        private readonly IPdfReportSettings _pdfReportSettings;
        private readonly IDtmProxyService _dtmProxyService;
        private readonly IMessageBoxService _messageBoxService;
        /// <summary>
        /// Null until the user has been asked during the current export; then holds the answer,
        /// reused for every later device.
        /// </summary>
        private bool? _goOnlineDtmToGetOnlineReportData;

        private readonly string _goOnlineConfirmText;

        [System.ComponentModel.Composition.ImportingConstructor]
        public XmlExporter(HtmlPrintManager printManager, ILocalizeService localizeService, ICustomBusAddressService customBusAddressService, IPdfReportSettings pdfReportSettings, IDtmProxyService dtmProxyService, IMessageBoxService messageBoxService)
        {
            _customBusAddressService = customBusAddressService;
            _manager = printManager;
            _localizeService = localizeService;
            _pdfReportSettings = pdfReportSettings;
            _dtmProxyService = dtmProxyService;
            _messageBoxService = messageBoxService;

            _events = new ExporterEvents();

            // The confirmation text is looked up once here and reused for each prompt during an
            // export.
            _goOnlineConfirmText = _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "PdfReport_Text_CanGoonline");
        }

        /// <summary>
        /// Sorts with an insertion sort: each node goes in front of the first already placed node
        /// that CompareNodesBusAddresses says it precedes, otherwise at the end. The result is
        /// ordered by comm channel, then padded bus address, then tag. A null input gives null, and
        /// an empty array gives an empty array.
        /// </summary>
        public IProjectNode[] SortTopologyNodes(IProjectNode[] nodes)
        {
            if (nodes != null)
            {
                var arrayList = new ArrayList(nodes.Length);

                foreach (var node in nodes)
                {
                    var index = 0;
                    var found = false;

                    // Scans until the new node sorts before an existing one; if none is found,
                    // index ends at Count and the node is appended.
                    while (!found && index < arrayList.Count)
                    {
                        var aNode = arrayList[index] as IProjectNode;
                        if (CompareNodesBusAddresses(node, aNode))
                        {
                            found = true;
                        }
                        else
                        {
                            index++;
                        }
                    }

                    arrayList.Insert(index, node);
                }

                var sortedNodes = new IProjectNode[nodes.Length];
                arrayList.CopyTo(sortedNodes, 0);

                return sortedNodes;
            }

            return null;
        }

        /// <summary>
        /// Entry point for a full export. The go-online answer and the page counter are reset so
        /// that each export starts fresh. A CancelException thrown by any step propagates to the
        /// caller.
        /// </summary>
        public void Export(ExportJob exportJob)
        {
            _goOnlineDtmToGetOnlineReportData = null;
            _recursiveDeviceCount = 0;

            if (exportJob != null)
            {
                CheckCancelStatus();

                if (exportJob.IsProject)
                {
                    ProcessProjectExportJob(exportJob);
                }
                else
                {
                    ProcessDeviceExportJob(exportJob);
                }

                CheckCancelStatus();
            }
        }

        /// <summary>
        /// Exports only the parameter reports of the job's starting node. The page counter is not
        /// reset here, because this path does not use it.
        /// </summary>
        public void ExportDtmParameters(ExportJob exportJob)
        {
            _goOnlineDtmToGetOnlineReportData = null;

            if (exportJob != null)
            {
                CheckCancelStatus();

                ProcessDeviceParametersExportJob(exportJob);

                CheckCancelStatus();
            }
        }

        /// <summary>
        /// Can be called from another thread; it only raises the flag, and the running export
        /// throws at its next CheckCancelStatus.
        /// </summary>
        public void CancelHandler()
        {
            Interlocked.Exchange(ref _cancelRequest, 1);
        }

        /// <summary>
        /// An empty FunctionID means all reports: those without an ApplicationId come first,
        /// followed by those with one. Otherwise only the report linked to that function id is
        /// fetched, giving zero or one entry.
        /// </summary>
        internal PrintableFunction[] GetPrintableFunctions(IDTMProxy dtmProxy, ExportJob exportJob)
        {
            if (string.IsNullOrEmpty(exportJob.FunctionID))
            {
                var onlineFunctions = GetDocumentedPrintableFunctions(dtmProxy, true, exportJob);
                var offlineFunctions = GetDocumentedPrintableFunctions(dtmProxy, false, exportJob);
                var printableFunctions = new PrintableFunction[offlineFunctions.Length + onlineFunctions.Length];
                offlineFunctions.CopyTo(printableFunctions, 0);
                onlineFunctions.CopyTo(printableFunctions, offlineFunctions.Length);
                return printableFunctions;
            }

            var printableFunction = GetPrintableFunction(dtmProxy, exportJob);
            if (printableFunction == null)
                return new PrintableFunction[0];

            return new PrintableFunction[] { printableFunction };
        }

        internal PrintableFunction[] GetDocumentedPrintableFunctions(IDTMProxy dtmProxy, bool standardFunctions, ExportJob exportJob)
        {
            var printables = new List<PrintableFunction>();
            var funcs = GetPrintableFunctions(dtmProxy.AvailableReports.AvailableReports, standardFunctions);

            foreach (var p in funcs)
            {
                // A fresh GUID folder per report keeps image and css files of different reports
                // from overwriting each other.
                var destinationFolder = Guid.NewGuid().ToString();
                var savePath = Path.Combine(exportJob.SaveLocation, destinationFolder);
                if (!Directory.Exists(savePath))
                {
                    Directory.CreateDirectory(savePath);
                }

                // The report id was stored as a string in PrintableFunction, so it is parsed back
                // to an int for the proxy call.
                var outputFileName = dtmProxy.GetReport(int.Parse(p.Id), new Uri(savePath));

                // Method AddExtraPathToSrc() which is called later additionally requires the path,
                // where the file currently exists. We can only provide the proxies export path.

                var builder = new StringBuilder();
                string line;
                // OpenOrCreate means a missing output file gives an empty read rather than an
                // exception.
                var stream = new FileStream(Path.Combine(savePath, outputFileName), FileMode.OpenOrCreate, FileAccess.ReadWrite);
                var readStream = new StreamReader(stream);
                // ReadLine drops line breaks, so each line is appended with a line break again.
                while((line = readStream.ReadLine())!=null)
                {
                    builder.AppendLine(line);
                }
                readStream.Close();
                
                string absolutePath;
                // Project pages sit in SaveLocation, so the GUID folder alone is the prefix; a
                // device page uses the job's RelativeSaveLocation in front of it. Both prefixes
                // end in a backslash so the original relative path can follow directly.
                if (exportJob.IsProject)
                {
                    absolutePath = destinationFolder + "\\";
                }
                else
                {
                    absolutePath = Path.Combine(exportJob.RelativeSaveLocation, destinationFolder) + "\\";
                }

                var xmlChanged = AddExtraPathToSrc(absolutePath, builder.ToString());

                // Path has been inserted in the attributes that are later used to (readonly)import images and css files.
                var stream2 = new FileStream(Path.Combine(savePath, outputFileName), FileMode.Create, FileAccess.ReadWrite);
                var writeStream = new StreamWriter(stream2, Encoding.Unicode);
                writeStream.Write(xmlChanged);
                writeStream.Close();

                p.Xml = Path.Combine(destinationFolder, outputFileName);

                // Xml is always non-empty after Path.Combine with a GUID folder, so every
                // processed report is added.
                if (p.Xml != string.Empty)
                    printables.Add(p);
            }

            return printables.ToArray();
        }

        /// <summary>
        /// when a html DTM report is generated using the Proxy, the report using javascript embeded images and css from a relative path
        /// taken from a GUID folder within the generation folder. The HTML parts which use relative paths are changed into a absolute format using this method.
        /// </summary>
        /// <param name="pathToAdd">The absolute path that is used to replace the relative path from the proxy.</param>
        /// <param name="source">The xml source use to search and replace the relative path for the absolute path.</param>
        /// <returns></returns>
        internal static string AddExtraPathToSrc(string pathToAdd, string source)
        {
            // Matches src = "..." only when the value is a relative Windows path: segments ending
            // in a backslash followed by a file name, none of them containing /, :, *, ?, quotes,
            // <, >, | or line breaks. Values with a forward slash or colon, such as URLs or drive
            // paths, do not match and are left unchanged.
            var pattern = "src\\s*=\\s*\"([^\\\\/:*?\"<>|\\r\\n]+\\\\)*[^\\\\/:*?\"<>|\\r\\n]*\"";

            // Inserts the prefix right after the first quote of the match. For example, with
            // pathToAdd "abc\" the match src="img\logo.png" becomes src="abc\img\logo.png".
            Func<Match, string> replace = match =>
            {
                var result = string.Empty;
                result = match.Value.Insert(match.Value.IndexOf("\"", StringComparison.InvariantCulture) + 1, pathToAdd);
                return result;
            };

            var returnValue = Regex.Replace(source, pattern, new MatchEvaluator(replace.Invoke));

            return returnValue;
        }

        /// <summary>
        /// Walks the report tree recursively and flattens it. With standardFunctions true, it keeps
        /// executable reports that have an ApplicationId and names them by the localized function
        /// text, with the report label as label. With false, it keeps reports without one, using
        /// the report label as name and an empty label. Items of any other type are skipped, and a
        /// null list gives an empty array.
        /// </summary>
        internal PrintableFunction[] GetPrintableFunctions(FdtList<ReportItem> reportItems, bool standardFunctions)
        {
            if (reportItems == null)
                return new PrintableFunction[0];

            var printables = new List<PrintableFunction>();

            foreach (var reportItem in reportItems)
            {
                if (reportItem is ReportGroup)
                {
                    var group = reportItem as ReportGroup;
                    // Groups are recursed with the same flag, so nesting depth does not affect
                    // which reports are selected.
                    var printableFunction = GetPrintableFunctions(group.ReportItems, standardFunctions);
                    printables.AddRange(printableFunction);
                    continue;
                }

                var report = reportItem as ExecutableReport;
                if (report != null)
                {
                    if (standardFunctions)
                    {
                        if (report.ApplicationId.HasValue)
                        {
                            var function = GetFunctionNameForApplicationId(report.ApplicationId);
                            printables.Add(new PrintableFunction(report.ReportId.ToString(), function, reportItem.Label, reportItem));
                            continue;
                        }
                    }
                    if (!standardFunctions)
                    {
                        if (!report.ApplicationId.HasValue)
                        {
                            printables.Add(new PrintableFunction(report.ReportId.ToString(), reportItem.Label, string.Empty, reportItem));
                            continue;
                        }
                    }
                }
            }

            return printables.ToArray();
        }

        /// <summary>
        /// Compares the names of the 2 device nodes that are passed.
        /// </summary>
        /// <param name="node1">Project node to compare against node2</param>
        /// <param name="node2">Project node to compare against node1</param>
        /// <returns>True if node1's name is a lower alphabetical value than node2's name, otherwise false</returns>
        protected static bool CompareNodesAlphabetically(IProjectNode node1, IProjectNode node2)
        {
            if (node1 == null || node2 == null)
                return false;

            var iDTMListItem = node1.ListItem;
            var iDTMListItem2 = node2.ListItem;

            var tag = iDTMListItem.TAG;
            var tag2 = iDTMListItem2.TAG;

            var returnValue = string.Compare(tag, tag2);

            return returnValue <= 0;
        }

        /// <summary>
        /// Compares the NodeAddress values of the 2 device nodes that are passed.
        /// </summary>
        /// <param name="node1">Project node to compare against node2</param>
        /// <param name="node2">Project node to compare against node1</param>
        /// <returns>True if node1's NodeAddress value is lower than node2's NodeAddress value, otherwise false</returns>
        protected bool CompareNodesBusAddresses(IProjectNode node1, IProjectNode node2)
        {
            if (node1 == null || node2 == null)
                return false;

            var item1 = node1.ListItem;
            var item2 = node2.ListItem;

            string commChannel1 = string.Empty;
            string commChannel2 = string.Empty;
            // Channel IDs are looked up only when node1 has a parent, and the parent of each node
            // is used. If either lookup throws, both keep whatever was set so far.
            if (node1.Parents.Length > 0)
            {
                try
                {
                    commChannel1 = (node1.TopologyNode as IDTMTopologyNode).GetCommChannelID(node1.Parents[0].TopologyNode.NodeID);
                    commChannel2 = (node2.TopologyNode as IDTMTopologyNode).GetCommChannelID(node2.Parents[0].TopologyNode.NodeID);
                }
                catch { }
            }

            if (commChannel1 == commChannel2)
            {
                string busAddress1 = string.Empty;
                string busAddress2 = string.Empty;

                try
                {
                    Guid protocolId1;
                    // A gateway has no parent protocol to match, so an empty Guid is passed to the
                    // bus address service. Any other node without parents throws here, which is
                    // swallowed and leaves its address empty.
                    if (item1.DTMTypeInfo.DTMType != DtmCategory.Gateway)
                    {
                        var parent = node1.Parents[0];
                        protocolId1 = GetProtocolId(parent.ListItem, item1);
                    }
                    else
                    {
                        protocolId1 = new Guid();
                    }

                    busAddress1 = _customBusAddressService.GetDisplayBusAddress(item1, protocolId1);
                    // Numeric addresses are zero-padded to five digits so string order matches
                    // numeric order. For example, "7" and "12" become "00007" and "00012", and
                    // "00007" sorts first, whereas "7" would sort after "12".
                    if (int.TryParse(busAddress1, out _))
                    {
                        busAddress1 = int.Parse(busAddress1).ToString("D5");
                    }
                }
                catch { }

                try
                {
                    Guid protocolId2;
                    if (item2.DTMTypeInfo.DTMType != DtmCategory.Gateway)
                    {
                        var parent = node2.Parents[0];
                        protocolId2 = GetProtocolId(parent.ListItem, item2);
                    }
                    else
                    {
                        protocolId2 = new Guid();
                    }

                    busAddress2 = _customBusAddressService.GetDisplayBusAddress(item2, protocolId2);
                    if (int.TryParse(busAddress2, out _))
                    {
                        busAddress2 = int.Parse(busAddress2).ToString("D5");
                    }
                }
                catch { }


                if (busAddress1 == busAddress2)
                    return CompareNodesAlphabetically(node1, node2);

                // Returns true when node1's address is the smaller one under culture-sensitive
                // comparison.
                return busAddress2.CompareTo(busAddress1) > 0;
            }

            // Different channels decide the order by channel ID alone, and bus addresses are not
            // consulted.
            return commChannel1.CompareTo(commChannel2) < 0;
        }

        /// <summary>
        /// Consumes the cancel flag before throwing, so one CancelHandler call cancels exactly one
        /// export and the next export starts uncancelled.
        /// </summary>
        protected void CheckCancelStatus()
        {
            if (_cancelRequest == 1)
            {
                Interlocked.Exchange(ref _cancelRequest, 0);
                throw new CancelException();
            }
        }

        /// <summary>
        /// Builds one device page in six progress steps across the current window. The steps are:
        /// start, bus address, proxy opened, functions collected, then the parameter sub-steps.
        /// Returns null only when exportJob is null. A DTM failure is reported through OnDTMError
        /// and still yields a page, just without report functions.
        /// </summary>
        protected DocumentationPage CreateDevicePage(IProjectNode node, string fileName, string parentFilename, ExportJob exportJob, string imagePath)
        {
            CheckCancelStatus();

            // Example: a window of 10 to 20 gives steps of 1.67, so progress goes 10, 11.67,
            // 13.33, 15.
            var nextProgressPercentage = (_upperProgressPercentage - _lowerProgressPercentage) / 6;
            var progressPercentage = _lowerProgressPercentage;

            DocumentationPage page = null;
            if (exportJob != null)
            {
                var xmlGenerationMessage = PrintResourceBundle.Resources.GetString("Print_Text_XmlGeneration");

                var userDefinedName = PageXmlHelper.GetUserDefinedName(node, _manager.Events);
                xmlGenerationMessage += userDefinedName;
                FireProgress(xmlGenerationMessage, progressPercentage, true);

                var busAddress = PageXmlHelper.GetBusAddress(node);
                progressPercentage += nextProgressPercentage;
                FireProgress(xmlGenerationMessage, progressPercentage, true);

                var xmlFunctions = new PrintableFunction[0];

                try
                {
                    // The proxy is disposed before the page XML is assembled; by then the reports
                    // are already written to disk.
                    using (var dtmProxy = _dtmProxyService.OpenDtm(node))
                    {
                        progressPercentage += nextProgressPercentage;
                        FireProgress(xmlGenerationMessage, progressPercentage, true);

                        var hasOnlineReports = HasOnlieReportData(dtmProxy.AvailableReports.AvailableReports);
                        // The prompt appears only when some report needs online data and the
                        // device is offline, and only for the first such device in this export.
                        // The answer then applies to all later devices.
                        if (hasOnlineReports && !dtmProxy.IsOnline)
                        {
                            if (!_goOnlineDtmToGetOnlineReportData.HasValue)
                            {
                                var confirmResult = _messageBoxService.Show(_goOnlineConfirmText,MessageBoxButtons.YesNo,MessageBoxIcon.Information);
                                _goOnlineDtmToGetOnlineReportData = confirmResult == MessageBoxResult.Yes;
                            }

                            if(_goOnlineDtmToGetOnlineReportData.Value)
                            {
                                dtmProxy.GoOnline(ConnectMode.Parameterize);                               
                            }
                        }

                        xmlFunctions = GetPrintableFunctions(dtmProxy, exportJob);
                    }
                }
                catch (CancelException)
                    { throw; }
                catch (Exception ex)
                {
                    _manager.Events.OnDTMError(this, node.ListItem, ex.Message);
                }
                
                progressPercentage += nextProgressPercentage;
                FireProgress(xmlGenerationMessage, progressPercentage, true);

                var parentUserDefinedName = PageXmlHelper.GetParentUserDefinedName(node, _manager.Events);

                var xmlHelper = new DevicePageXmlHelper();
                xmlHelper.SetApplicationName(exportJob.ApplicationName);
                xmlHelper.SetApplicationVersion(exportJob.ApplicationVersion);
                xmlHelper.SetFile(exportJob.ProjectFile);
                xmlHelper.SetFooter(exportJob.StartTime.ToShortDateString(), exportJob.StartTime.ToShortTimeString(), exportJob.UserRole);
                xmlHelper.SetImage(imagePath);

                if (_pdfReportSettings.PrintDeviceDescription)
                {
                    if (HasContent(node))
                    {
                        xmlHelper.SetDeviceDescription(node);
                    }
                }

                if (_pdfReportSettings.PrintDtmInfo)
                {
                    if (HasContent(node))
                    {
                        xmlHelper.SetDtmInfo(node);
                    }
                }

                if (_pdfReportSettings.PrintNotes)
                {
                    if (HasContent(node))
                    {
                        // Notes are told whether both description and DTM info are printed, so the
                        // helper can adapt how it renders them.
                        var isPrintDescriptionOrInfo = IsPrintDescriptionOrInfo();
                        xmlHelper.SetDtmNotes(node, isPrintDescriptionOrInfo);
                    }
                }

                // PDF reports leave out the title, name, bus address and parent header fields; the
                // parent file link below is still set when one is present.
                if (!exportJob.IsPdfReport)
                {                   
                    xmlHelper.SetTitle(PrintResourceBundle.Resources.GetString("Print_Text_DeviceSettings"));
                    xmlHelper.SetUserDefinedName(userDefinedName);
                    xmlHelper.SetBusAddress(busAddress);
                    xmlHelper.SetParent(parentUserDefinedName);
                }
                // Root devices and single-device jobs pass an empty parentFilename, so no parent
                // link is written for them.
                if (parentFilename.Length > 0)
                {
                    xmlHelper.SetParentFile(parentFilename);
                }

                if (_pdfReportSettings.PrintDeviceSettings)
                {               
                    if (HasContent(node))
                    {
                        AttachParametersToPageXmlHelper(progressPercentage, nextProgressPercentage, xmlGenerationMessage, xmlFunctions, xmlHelper, exportJob);
                    }
                }

                page = new DocumentationPage
                {
                    XmlContents = xmlHelper.Xml,
                    Filename = fileName
                };
                
            }

            return page;
        }

        /// <summary>
        /// Returns true if any executable report at this level, or inside any nested group at any
        /// depth, has ContainsOnlineData set. A null list counts as no online data.
        /// </summary>
        private bool HasOnlieReportData(IEnumerable<ReportItem> reportItems)
        {
            if(reportItems==null)
            {
                return false;
            }
            var hasOnline = reportItems.OfType<ExecutableReport>().Any(report => report.ContainsOnlineData);
            if(hasOnline)
            {
                return true;
            }
            foreach(var reportItem in reportItems)
            {
                if (reportItem is ReportGroup reportGroup)
                {
                    if (HasOnlieReportData(reportGroup.ReportItems))
                    {
                        return true;
                    }
                }
            }
            return hasOnline;
        }

        /// <summary>
        /// Only checks for null; it gates each optional section of the device page.
        /// </summary>
        private bool HasContent(IProjectNode networkInfo)
        {
            return networkInfo != null;
        }

        private bool IsPrintDescriptionOrInfo()
        {
            return _pdfReportSettings.PrintDeviceDescription && _pdfReportSettings.PrintDtmInfo;
        }

        /// <summary>
        /// Only prints parameters.
        /// </summary>
        protected DocumentationPage CreateDeviceParametersPage(IProjectNode node, string fileName, ExportJob exportJob)
        {
            CheckCancelStatus();

            var nextProgressPercentage = (_upperProgressPercentage - _lowerProgressPercentage) / 6;
 
            DocumentationPage page = null;
            if (exportJob != null)
            {
                var xmlGenerationMessage = PrintResourceBundle.Resources.GetString("Print_Text_XmlGeneration");
 
                var userDefinedName = PageXmlHelper.GetUserDefinedName(node, _manager.Events);
                xmlGenerationMessage += userDefinedName;

                var busAddress = PageXmlHelper.GetBusAddress(node);

                var xmlFunctions = new PrintableFunction[0];

                try
                {
                    using (var dtmProxy = _dtmProxyService.OpenDtm(node))
                    {
                        var hasOnlineReports = HasOnlieReportData(dtmProxy.AvailableReports.AvailableReports);
                        if(hasOnlineReports && !dtmProxy.IsOnline)
                        {
                            if (!_goOnlineDtmToGetOnlineReportData.HasValue)
                            {
                                var confirmResult = _messageBoxService.Show(_goOnlineConfirmText, MessageBoxButtons.YesNo, MessageBoxIcon.Information);
                                _goOnlineDtmToGetOnlineReportData = confirmResult == MessageBoxResult.Yes;
                            }

                            if (_goOnlineDtmToGetOnlineReportData.Value)
                            {
                                dtmProxy.GoOnline(ConnectMode.Parameterize);
                            }
                        }

                        xmlFunctions = GetPrintableFunctions(dtmProxy, exportJob);
                    }
                }
                catch (CancelException)
                    { throw; }
                catch (Exception ex)
                {
                    _manager.Events.OnDTMError(this, node.ListItem, ex.Message);
                }

                var xmlHelper = new DeviceParameterPageXmlHelper();
                AttachParametersToPageXmlHelper(0f, nextProgressPercentage, xmlGenerationMessage, xmlFunctions, xmlHelper, exportJob);

                page = new DocumentationPage
                {
                    XmlContents = xmlHelper.Xml,
                    Filename = fileName
                };

            }

            return page;
        }

        /// <summary>
        /// Adds one function link per report, pointing at SaveLocation combined with the report's
        /// relative Xml path, and advances progress evenly up to the upper bound. With no
        /// functions, it jumps straight to the upper bound.
        /// </summary>
        private void AttachParametersToPageXmlHelper(float progressValue, float progressIncrement, string eventMessage, PrintableFunction[] xmlFunctions,
          DevicePageXmlHelper xmlHelper, ExportJob exportJob)
        {
            progressValue += progressIncrement;
            FireProgress(eventMessage, progressValue, true);

            if (xmlFunctions.Length > 0)
            {
                // Example: an upper bound of 20, a start of 15 and 2 functions give 2.5 per
                // function. The cast to int adds 2 each time, so progress reads 17 and then 19.
                var nextFunctionProgress = (_upperProgressPercentage - progressValue) / xmlFunctions.Length;
                var currentProgress = progressValue;

                for (var i = 0; i < xmlFunctions.Length; i++)
                {
                    currentProgress += (int)nextFunctionProgress;
                    FireProgress(eventMessage, currentProgress, true);

                    var printableFunction = xmlFunctions[i];
                    xmlHelper.AddFunction(printableFunction.Name, printableFunction.Label, Path.Combine(exportJob.SaveLocation, printableFunction.Xml));
                }
            }
            else
            {
                FireProgress(eventMessage, _upperProgressPercentage, true);
            }
        }

        /// <summary>
        /// Writes the project overview page, including the topology of the project's root nodes, in
        /// three equal progress steps across the current window, ending at its upper bound. The
        /// page file name is the job's SaveFile.
        /// </summary>
        protected DocumentationPage CreateProjectPage(string description, ExportJob exportJob)
        {
            CheckCancelStatus();

            var nextProgressPercentage = (_upperProgressPercentage - _lowerProgressPercentage) / 3;
            var progressPercentage = _lowerProgressPercentage;

            var documentationPage = new DocumentationPage();

            FireProgress(PrintResourceBundle.Resources.GetString("Print_Text_XmlGeneration"), progressPercentage, true);

            var xmlHelper = new ProjectPageXmlHelper(_manager.Events);
            xmlHelper.SetApplicationName(exportJob.ApplicationName);
            xmlHelper.SetApplicationVersion(exportJob.ApplicationVersion);
            xmlHelper.SetFile(exportJob.ProjectFile);
            xmlHelper.SetDescription(description);
            xmlHelper.SetFooter(exportJob.StartTime.ToShortDateString(), exportJob.StartTime.ToShortTimeString(), exportJob.UserRole);
            xmlHelper.SetImage(exportJob.LogoImagePath);

            xmlHelper.SetTitle(PrintResourceBundle.Resources.GetString("Print_Text_ProjectOverview"));

            progressPercentage += nextProgressPercentage;
            FireProgress(PrintResourceBundle.Resources.GetString("Print_Text_XmlGeneration"), progressPercentage, true);

            xmlHelper.AddProjectTopology(_manager.ProjectService.RootNodes, exportJob);

            var xmlContents = xmlHelper.Xml;

            progressPercentage += nextProgressPercentage;
            FireProgress(PrintResourceBundle.Resources.GetString("Print_Text_XmlGeneration"), progressPercentage, true);

            documentationPage.XmlContents = xmlContents;
            documentationPage.Filename = exportJob.SaveFile;

            progressPercentage += nextProgressPercentage;            

            FireProgress(PrintResourceBundle.Resources.GetString("Print_Text_XmlGeneration"), progressPercentage, true);

            return documentationPage;
        }

        /// <summary>
        /// The project page gets progress 0 to 10, and the device pages share 10 to
        /// AllowedProgressPercentage. MainPage is the overview, and device pages are added to the
        /// job as they are generated.
        /// </summary>
        protected void ProcessProjectExportJob(ExportJob exportJob)
        {
            CheckCancelStatus();

            if (exportJob != null)
            {
                var description = exportJob.Description;

                _lowerProgressPercentage = 0;
                _upperProgressPercentage = 10;
                var page = CreateProjectPage(description, exportJob);

                SavePage(exportJob, page);
                exportJob.MainPage = page;

                // IterateTopology relies on _upperProgressPercentage still being 10 here; each
                // device page then moves the window upward from that point.
                IterateTopology(exportJob, 10, AllowedProgressPercentage);

                _recursiveDeviceCount = 0;
            }
        }

        protected void ProcessDeviceExportJob(ExportJob exportJob)
        {
            CheckCancelStatus();

            if (exportJob != null)
            {
                _lowerProgressPercentage = 0;
                _upperProgressPercentage = AllowedProgressPercentage;
                var fileName = exportJob.SaveFile;
                // A single-device export uses the whole 0 to AllowedProgressPercentage range and
                // the job's logo image.
                var page = CreateDevicePage(exportJob.StartingNode, fileName, string.Empty, exportJob, exportJob.LogoImagePath);

                SavePage(exportJob, page);
                exportJob.MainPage = page;
            }
        }

        protected void ProcessDeviceParametersExportJob(ExportJob exportJob)
        {
            CheckCancelStatus();

            if (exportJob != null)
            {
                _lowerProgressPercentage = 0;
                _upperProgressPercentage = AllowedProgressPercentage;
                var fileName = exportJob.SaveFile;
                var page = CreateDeviceParametersPage(exportJob.StartingNode, fileName, exportJob);

                SavePage(exportJob, page);
                // The contents are dropped after saving, so MainPage keeps only the file name; the
                // XML lives on disk.
                page.XmlContents = string.Empty;
                exportJob.MainPage = page;
            }
        }

        protected void SavePage(ExportJob exportJob, DocumentationPage docPage)
        {
            if(exportJob!=null && docPage!=null)
            {
                var folder = exportJob.SaveLocation;
                string filename = docPage.Filename;

                var path = Path.Combine(folder, filename).Replace(@"\", Path.DirectorySeparatorChar.ToString());

                var pageDir = new DirectoryInfo(Path.GetDirectoryName(path));
                pageDir.Create();

                var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
                var writeStream = new StreamWriter(stream);
                writeStream.Write(docPage.XmlContents);
                writeStream.Close();
            }
        }

        /// <summary>
        /// Splits the range evenly over NodesCount and visits sorted root nodes; children are
        /// reached through GenerateDevicePage recursion. Example: 10 to 80 with 7 nodes gives 10
        /// percent per node. With no nodes, nothing is written.
        /// </summary>
        protected void IterateTopology(ExportJob exportJob, float minProgress, float maxProgress)
        {
            CheckCancelStatus();

            if (exportJob != null)
            {
                var count = _manager.ProjectService.NodesCount;

                if (count > 0)
                {
                    var singleProgress = (maxProgress - minProgress) / count;
                    var rootNodes = SortTopologyNodes(_manager.ProjectService.RootNodes);
                    foreach (var node in rootNodes)
                    {
                        GenerateDevicePage(node, exportJob, string.Empty, singleProgress);
                    }
                }
            }
        }

        /// <summary>
        /// Depth-first pre-order: a node's page is written before its children's, and children are
        /// visited in sorted order with this page's file name as their parent link. Each call
        /// shifts the progress window up by one increment, whatever the depth.
        /// </summary>
        protected void GenerateDevicePage(IProjectNode node, ExportJob exportJob, string parentFilename, float progressIncrement)
        {
            // Monitor cancel request
            CheckCancelStatus();

            _lowerProgressPercentage = _upperProgressPercentage;
            _upperProgressPercentage += progressIncrement;

            if (node != null && exportJob != null)
            {
                // Example: the first device page is "<project>_0.html" and the next one visited is
                // "<project>_1.html". The counter is raised before recursing, so names are unique
                // within an export.
                var fileName = new StringBuilder(GetProjectFilename(exportJob)).Append("_").Append(_recursiveDeviceCount).Append(".html").ToString();
                _recursiveDeviceCount += 1;

                var page = CreateDevicePage(node, fileName, parentFilename, exportJob, ".");

                SavePage(exportJob, page);

                exportJob.AddPage(page);

                IProjectNode[] children = node.Children;
                if (children.Length > 0)
                {
                    var childNodes = SortTopologyNodes(children);

                    foreach (var childNode in childNodes)
                    {
                        GenerateDevicePage(childNode, exportJob, fileName, progressIncrement);
                    }
                }
            }
        }

        protected string GetProjectFilename(ExportJob exportJob)
        {
            return ProjectPageXmlHelper.GetProjectFilename(exportJob);
        }

        // OnProgress event handler
        protected virtual void OnProgress(object sender, ProgressEventArgs args)
        {
            _events.OnProgress(sender, args);
        }

        protected virtual void FireProgress(string message, float progress, bool show)
        {
            // Progress is truncated to an int here, so fractional window steps show as whole
            // percentages.
            var args = new ProgressEventArgs(ProgressEventArgs.ProgressType.ReportGeneration, (int)progress, message, show);

            OnProgress(this, args);
        }

        /// <summary>
        /// Maps an application id to its localized menu text; ids not listed, and a null id, give
        /// an empty string.
        /// </summary>
        private string GetFunctionNameForApplicationId(ApplicationId? applicationId)
        {
            if (!applicationId.HasValue)
                return string.Empty;

            if (applicationId.HasValue)
            {
                switch (applicationId)
                {
                    case ApplicationId.AdjustSetValue: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_AdjustSetValue");
                    case ApplicationId.AssetManagement: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_AssetManagement");
                    case ApplicationId.AuditTrail: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_AuditTrail");
                    case ApplicationId.Configuration: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_Configuration");
                    case ApplicationId.Diagnosis: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_Diagnosis");
                    case ApplicationId.Force: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_Force");
                    case ApplicationId.Monitor: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_Observe");
                    case ApplicationId.OfflineCompare: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_OfflineCompare");
                    case ApplicationId.OfflineParameter: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_OfflineParameterize");
                    case ApplicationId.OnlineCompare: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_OnlineCompare");
                    case ApplicationId.OnlineParameter: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_OnlineParameterize");
                    case ApplicationId.RuntimeIdentification: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_Identify");
                    case ApplicationId.RuntimeCalibration: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_Calibration");
                    case ApplicationId.RuntimeOperation: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_MainOperation");
                    case ApplicationId.RuntimeNetworkManagement: return _localizeService.GetLocalizedStringByKey(ResourceCategory.Text, "Menu_Text_NetworkManagement");
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns null when there is no proxy or when FunctionID is not an integer.
        /// </summary>
        private static PrintableFunction GetPrintableFunction(IDTMProxy dtmProxy, ExportJob exportJob)
        {
            if (dtmProxy == null)
            {
                return null;
            }
            var functionIdString = exportJob.FunctionID;
            if (!int.TryParse(functionIdString, out var functionId))
            {
                return default;
            }
            var reportItems = dtmProxy.AvailableReports.AvailableReports;
            return GetPrintableFunction(dtmProxy, exportJob, reportItems, functionId);
        }

        /// <summary>
        /// Depth-first search for the first executable report whose LinkedFunctionId equals
        /// functionId. That report is rendered straight into SaveLocation, without a GUID folder or
        /// src rewriting, and the path returned by the proxy is stored. Returns null when no report
        /// matches.
        /// </summary>
        private static PrintableFunction GetPrintableFunction(IDTMProxy dtmProxy, ExportJob exportJob, IEnumerable<ReportItem> reportItems, int functionId)
        {
            foreach (var reportItem in reportItems)
            {
                if (reportItem is ReportGroup)
                {
                    var group = reportItem as ReportGroup;
                    var pageFunction = GetPrintableFunction(dtmProxy, exportJob, group.ReportItems, functionId);
                    if (pageFunction == null)
                    {
                        continue;
                    }
                    else
                    {
                        return pageFunction;
                    }
                }
                else if (reportItem is ExecutableReport)
                {
                    var report = reportItem as ExecutableReport;
                    if (functionId == report.LinkedFunctionId)
                    {
                        var relativePath = dtmProxy.GetReport(report.ReportId, new Uri(exportJob.SaveLocation));
                        return new PrintableFunction(functionId.ToString(), reportItem.Label, reportItem.Label, relativePath);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True for "1", "true" or "t" in any letter case; a null node reads as empty and gives
        /// false.
        /// </summary>
        private static bool CheckXmlNodeValueTrue(XmlNode node)
        {
            var value = GetXmlNodeValue(node).ToLower();
            return value == "1" || value == "true" || value == "t";
        }

        private static string GetXmlNodeValue(XmlNode node)
        {
            if (node == null)
                return string.Empty;

            return node.Value;
        }

        /// <summary>
        /// Returns the first of the item's required protocols that the parent supports, checking
        /// the parent's protocols in their own order. Returns an empty Guid when they share none.
        /// </summary>
        private static Guid GetProtocolId(IDTMListItem parentItem, IDTMListItem item)
        {
            foreach (var supportedProtocol in parentItem.DTMTypeInfo.SupportedProtocols)
            {
                foreach (var requiredProtocol in item.DTMTypeInfo.RequiredProtocols)
                {
                    var protocolId = requiredProtocol.ProtocolId;
                    if (protocolId.CompareTo(supportedProtocol.ProtocolId) == 0)
                    {
                        protocolId = requiredProtocol.ProtocolId;
                        return protocolId;
                    }
                }
            }
            return new Guid();
        }

        /// <summary>
        /// Saves the content as its own page named
        /// "&lt;project&gt;_&lt;deviceId&gt;_&lt;partialName&gt;.html", clears the content in
        /// memory and registers the page with the job. It returns a FunctionLink element whose file
        /// attribute points to that page. The element is created by a new XmlDocument but not
        /// appended to it.
        /// </summary>
        private XmlNode CreatePageWithPrivateStyleSheet(ExportJob exportJob, string xmlContent, string deviceId, string partialName)
        {
            var page = new DocumentationPage();
            page.XmlContents = xmlContent;
            page.Filename = string.Format(CultureInfo.InvariantCulture, "{0}_{1}_{2}.html", GetProjectFilename(exportJob), deviceId, partialName);

            SavePage(exportJob, page);
            page.XmlContents = string.Empty;
            exportJob.AddPage(page);

            var xml = new XmlDocument();
            var function = xml.CreateElement("FunctionLink");
            function.SetAttribute("name", PrintResourceBundle.Resources.GetString("Print_Text_ClickHere"));
            function.SetAttribute("file", page.Filename);

            return function;
        }
    }
}
