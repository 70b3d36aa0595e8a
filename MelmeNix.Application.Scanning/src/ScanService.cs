/*
 * Matches scanned devices against the DTM catalogue and places the chosen device types into the
 * project topology under a communication or gateway node. A scan goes from a channel or hardware
 * scan through the callbacks to PerformMatching, which turns each scanned identification into
 * candidate catalogue entries that SubstituteMatching can later rewrite. IsDeviceTypeAlreadyPlaced
 * checks a branch for conflicts, and RemoveDeviceFromProject can clear out a clashing child.
 * AddDeviceToProject then adds the DTM and writes its bus address, through the parent DTM when it
 * can and through the child DTM otherwise. IsScanningEnabled is recomputed, and
 * ScanningEnabledChanged is raised, each time a DTM is opened on the active node.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Fdt.Communication;
using Fdt.Dtm;
using Fdt.Dtm.Network;
using MelmeNix.Application.FoundationObjects;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Scanning.Presentations.TreeNodeInfo;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Exceptions;

namespace MelmeNix.Application.Scanning
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public partial class ScanService
    {
        /// <summary>
        /// Injected services are set only in the constructor; the container import
        /// FdtContainerService is filled in separately.
        /// </summary>
        private readonly IProjectActiveNodeService _projectActiveNodeService;
        private readonly IProjectService _projectService;
        private readonly IUserAccountService _userAccountService;
        private readonly IDtmCatalogueService _dtmCatalogueService;
        private readonly ILoggingService _loggingService;
        private readonly IMessageBoxService _messageBoxService;
        private readonly ICustomBusAddressService _customBusAddressService;
        private readonly StandardResourceManager _standardResourceManager;
        private readonly IDtmProxyService _dtmProxyService;

        /// <summary>
        /// Starts with an empty handler, so raising it with no subscribers does not throw a
        /// NullReferenceException.
        /// </summary>
        public event Action<bool> ScanningEnabledChanged = e => { };

        /// <summary>
        /// This is a MEF property import, so it is set after the constructor runs and cannot be
        /// used inside it; AddDeviceToProject relies on it to build type info providers.
        /// </summary>
        [Import] internal IFDTCONTAINERService FdtContainerService { get; private set; }

        /// <summary>
        /// Since the part is Shared, a container creates one instance, so this DtmOpened
        /// subscription is made once and lasts as long as that instance.
        /// </summary>
        [ImportingConstructor]
        public ScanService(IProjectActiveNodeService projectActiveNodeService, IProjectService projectService,
            IUserAccountService userAccountService, IDtmCatalogueService dtmCatalogueService,
            ILoggingService loggingService, IMessageBoxService messageBoxService,
            ICustomBusAddressService customBusAddressService, IDtmProxyService dtmProxyService)
        {
            _customBusAddressService = customBusAddressService;
            _standardResourceManager = TokenBundle.ResourceManager;
            _dtmCatalogueService = dtmCatalogueService;
            _loggingService = loggingService;
            _messageBoxService = messageBoxService;
            _projectService = projectService;
            _projectActiveNodeService = projectActiveNodeService;
            // Each DtmOpened notification re-runs GetScanningEnabledState, so listeners get the
            // current state instead of a cached one.
            _projectActiveNodeService.DtmOpened += OnActiveNodeChanged;
            _userAccountService = userAccountService;
            _dtmProxyService = dtmProxyService;
        }

        private void OnActiveNodeChanged(object sender, EventArgs e)
        {
            // Recomputed on each event because the result depends on the current active node and
            // on user rights.
            ScanningEnabledChanged(IsScanningEnabled);
        }

        /// <summary>
        /// Hands off to the channel proxy, which reports partial results through progressCallback
        /// and the final result through finishedCallback.
        /// </summary>
        internal void ExecuteComChannelScanning(ScanRequestFdt1 request, ICommChannelProxy comProxy,
            DTMScanResultHandler progressCallback, DTMScanResultHandler finishedCallback)
        {
            comProxy.Scan(request, progressCallback, finishedCallback);
        }

        /// <summary>
        /// Builds one candidate array per scanned identification, in input order, so index i of the
        /// result belongs to scanIdentInfos[i]; an empty input gives an empty list.
        /// </summary>
        internal List<MatchingDeviceResult[]> PerformMatching(IScanIdentificationInfo[] scanIdentInfos,
            bool doesSupportSubTopologyInterface)
        {
            var queryResults = new List<MatchingDeviceResult[]>();

            foreach (var scanIdentInfo in scanIdentInfos)
            {
                var result =
                    _dtmCatalogueService.Catalogue.DeviceTypesMatchingDeviceIdentQuery(scanIdentInfo,
                        doesSupportSubTopologyInterface);
                queryResults.Add(result);
            }
            return queryResults;
        }

        /// <summary>
        /// Casts the catalogue to the FDT3 catalogue interface; if the catalogue does not implement
        /// it, the cast throws InvalidCastException.
        /// </summary>
        internal List<MatchingDeviceResult[]> PerformMatching(DeviceScanInfo[] scanIdentInfos)
        {
            var queryResults = new List<MatchingDeviceResult[]>();

            foreach (var scanIdentInfo in scanIdentInfos)
            {
                var result = ((IDtmCatalogFdt3)_dtmCatalogueService.Catalogue).DeviceTypesMatchingDeviceScanInfoQuery(scanIdentInfo);
                queryResults.Add(result);
            }
            return queryResults;
        }

        /// <summary>
        /// Same as the FDT3 overload but uses the FDT2 catalogue query, with the same one-to-one
        /// ordering of results to inputs.
        /// </summary>
        internal List<MatchingDeviceResult[]> PerformMatchingFdt2(DeviceScanInfo[] scanIdentInfos)
        {
            var queryResults = new List<MatchingDeviceResult[]>();

            foreach (var scanIdentInfo in scanIdentInfos)
            {
                var result = ((IDtmCatalogFdt2)_dtmCatalogueService.Catalogue).DeviceTypesMatchingDeviceScanInfoQuery(scanIdentInfo);
                queryResults.Add(result);
            }
            return queryResults;
        }

        internal IDTMProxy GetDTMProxy()
        {
            // Opens the DTM for the project's active node.
            return _dtmProxyService.OpenDtm(GetProjectNode().ListItem);
        }

        internal IProjectNode GetProjectNode()
        {
            return _projectService.ActiveNode;
        }

        /// <summary>
        /// The DTM is put online first, since the hardware scan runs over the live connection;
        /// results arrive through the callback.
        /// </summary>
        internal void HardwareScan(IDTMProxy proxy, DTMScanResultHandler callback)
        {
            proxy.GoOnline(Fdt.Dtm.ConnectMode.Online);
            proxy.ScanHardware(callback);
        }

        /// <summary>
        /// Passes straight through to CheckMatchingResults, which fills devicesToBeAddedToTopology
        /// and matchingResults from the query results.
        /// </summary>
        internal void HandleMatchingResults(List<MatchingDeviceResult[]> queryResults,
            ArrayList devicesToBeAddedToTopology, ArrayList matchingResults, ICommChannelProxy proxy)
        {
            CheckMatchingResults(queryResults, devicesToBeAddedToTopology, matchingResults, proxy);
        }

        /// <summary>
        /// With zero identifications this returns null, and with one it returns that one without
        /// checking protocols; only with two or more does the node's protocol decide.
        /// </summary>
        internal IDeviceIdentificationEntry FindCorrectDeviceIdentification(TreeNodeInfoBase infoNode)
        {
            var deviceIdentification = infoNode.AssignedDeviceTypeInfo.DeviceTypeInfo.DeviceIdentifications;

            var count = deviceIdentification.Length;

            if (count == 0)
            {
                return null;
            }

            if (count == 1)
            {
                return deviceIdentification[0];
            }

            // new Guid throws FormatException if the node's protocol id is not in a GUID format.
            var protocolId = new Guid(infoNode.GetProtocolId());

            foreach (var devIdent in deviceIdentification)
            {
                foreach (var protoEntry in devIdent.DeviceTypes.RequiredProtocols)
                {
                    // Both sides are turned into GUID strings and compared ignoring case, so
                    // letter case in the catalogue entry makes no difference; the first
                    // identification with a matching required protocol wins.
                    if (String.Equals(protoEntry.ProtocolId.ToString(), protocolId.ToString(),
                        StringComparison.OrdinalIgnoreCase))
                    {
                        return devIdent;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Replaces the first entry of each candidate array whose scanned identity matches
        /// oldResult, so the device takes matchingDeviceResult as its selected type.
        /// </summary>
        internal void SubstituteMatching(MatchingDeviceResult matchingDeviceResult, MatchingDeviceResult oldResult,
            ArrayList results)
        {
            // Candidate arrays are changed in place, so everything holding these arrays sees the
            // substitution.
            foreach (MatchingResults mr in results)
            {
                var deviceResults = mr.QueryResults;
                foreach (var deviceResult in deviceResults)
                {
                    bool found = false;

                    // Only element 0 is checked and matched against oldResult of the same FDT
                    // version; arrays whose element 0 has a different version type are left alone.
                    MatchingDeviceResultFdt1 deviceResult1 = deviceResult[0] as MatchingDeviceResultFdt1;
                    MatchingDeviceResultFdt1 oldResult1 = oldResult as MatchingDeviceResultFdt1;

                    MatchingDeviceResultFdt2 deviceResult2 = deviceResult[0] as MatchingDeviceResultFdt2;
                    MatchingDeviceResultFdt2 oldResult2 = oldResult as MatchingDeviceResultFdt2;

                    MatchingDeviceResultFdt3 deviceResult3 = deviceResult[0] as MatchingDeviceResultFdt3;
                    MatchingDeviceResultFdt3 oldResult3 = oldResult as MatchingDeviceResultFdt3;

                    if (deviceResult1 != null && oldResult1 != null)
                    {
                        // FDT1 results are matched by their identification from scanning, compared
                        // with ==.
                        found = deviceResult1.IdentificationFromScanning ==
                                oldResult1.IdentificationFromScanning;
                        if (found)
                        {
                            // Finds where the new result already sits in the array by comparing
                            // catalog FdtXml, so it is not listed twice after it is moved to slot
                            // 0.
                            int j = 0;
                            MatchingDeviceResultFdt1 result =
                                matchingDeviceResult as MatchingDeviceResultFdt1;
                            for (; j < deviceResult.Length; j++)
                            {
                                MatchingDeviceResultFdt1 res = deviceResult[j] as MatchingDeviceResultFdt1;
                                if (result != null && res != null &&
                                    res.IdentificationFromCatalog.FdtXml == result.IdentificationFromCatalog.FdtXml)
                                {
                                    break;
                                }
                            }

                            // Moves the later entries down one place and nulls the last slot.
                            // Example: [A,B,C] with the new result equal to B gives j=1, then
                            // [A,C,null], and finally [new,C,null] after slot 0 is overwritten.
                            if (j < deviceResult.Length)
                            {
                                for (; j < deviceResult.Length - 1; j++)
                                {
                                    deviceResult[j] = deviceResult[j + 1];
                                }
                                deviceResult[j] = null;
                            }
                        }
                    }
                    else if (deviceResult2 != null && oldResult2 != null)
                    {
                        // FDT2 and FDT3 results are matched on IdentInfo with ==, and their arrays
                        // are not compacted.
                        found = deviceResult2.IdentInfo == oldResult2.IdentInfo;
                    }
                    else if (deviceResult3 != null && oldResult3 != null)
                    {
                        found = deviceResult3.IdentInfo == oldResult3.IdentInfo;
                    }
                    // Set only by one of the version-specific comparisons above; mixed version
                    // types never match.
                    if (found)
                    {
                        deviceResult[0] = matchingDeviceResult;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same one/zero shortcuts as FindCorrectDeviceIdentification, but compares the
        /// entry's ProtocolID value to the node's protocol id with Equals rather than as parsed
        /// GUIDs.
        /// </summary>
        internal IDeviceIdentificationEntry GetCorrectDeviceIdentification(IDeviceTypeInfoEntry devInfo,
            TreeNodeInfoBase treeInfo)
        {
            var devIdenCount = devInfo.DeviceIdentifications.Length;
            if (devIdenCount == 0)
            {
                return null;
            }
            if (devIdenCount == 1)
            {
                return devInfo.DeviceIdentifications[0];
            }
            var protocolId = treeInfo.GetProtocolId();

            foreach (var entry in devInfo.DeviceIdentifications)
            {
                if (entry.ProtocolID.Value.Equals(protocolId))
                {
                    return entry;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds the DTM under the assigned parent node on the proxy's channel and then writes its
        /// bus address; if writing the address throws, the node has already been added.
        /// </summary>
        public IProjectNode AddDeviceToProject(AssignedDeviceInfo assignedDevice)
        {
            var newNode = _projectService.AddDTM(
                FdtContainerService.RuntimeFrame.RuntimeFactory.CreateTypeInfoProvider(assignedDevice.DeviceTypeInfo),
                assignedDevice.Node, assignedDevice.Proxy.ChannelID, true);

            SetDeviceAddress(assignedDevice, newNode);
            return newNode;
        }

        internal void SetActiveProjectNode(IProjectNode node)
        {
            _projectService.ActiveNode = node;
        }

        /// <summary>
        /// True only for FDT 1.2x channel proxies whose underlying channel implements
        /// IFdtChannelSubTopology2; every other proxy kind gives false.
        /// </summary>
        internal bool IsChannelSubTopology2InterfaceSupported(ICommChannelProxy channelProxy)
        {
            Jigfdt.Fdt100.IFdtChannelSubTopology2 subtopologyInterface = null;
            var fdt1ChannelProxy = channelProxy as IFDT12xCommChannelProxy;
            if (fdt1ChannelProxy != null)
                subtopologyInterface = fdt1ChannelProxy.FDTChannel as Jigfdt.Fdt100.IFdtChannelSubTopology2;

            return subtopologyInterface != null;
        }


        /// <summary>
        /// Removes the first child of node that has the same type identity string, display bus
        /// address and channel id as given, and returns its NodeID, or an empty string if none is
        /// removed.
        /// </summary>
        internal string RemoveDeviceFromProject(IProjectNode node, ITypeInfoProvider ITypeInfoProvider,
            string busAddressString, string channelId)
        {
            // The identity string joins DTM type, name, version, vendor, date and ID, with
            // Classifications added when present; children are built the same way below so the two
            // strings can be compared.
            var deviceTypeId = ITypeInfoProvider.Classifications == null
                ? ITypeInfoProvider.DTMType + ITypeInfoProvider.Name +
                  ITypeInfoProvider.Version +
                  ITypeInfoProvider.Vendor + ITypeInfoProvider.Date + ITypeInfoProvider.ID
                : ITypeInfoProvider.DTMType + ITypeInfoProvider.Name +
                  ITypeInfoProvider.Version +
                  ITypeInfoProvider.Vendor + ITypeInfoProvider.Date +
                  ITypeInfoProvider.Classifications.ToArray() +
                  ITypeInfoProvider.ID;

            // Starts with the first required protocol; this throws if RequiredProtocols is empty.
            var protocolId = ITypeInfoProvider.RequiredProtocols.ToArray()[0].ProtocolId;
            // With several required protocols, one also supported by node's DTM is chosen; break
            // leaves only the inner loop, so the last supported parent protocol that matches wins.
            if (ITypeInfoProvider.RequiredProtocols.Count() > 1)
            {
                foreach (var parentEntry in node.ListItem.DTMTypeInfo.SupportedProtocols)
                {
                    foreach (var protoEntry in ITypeInfoProvider.RequiredProtocols)
                    {
                        if (protoEntry.ProtocolId.CompareTo(parentEntry.ProtocolId) == 0)
                        {
                            protocolId = protoEntry.ProtocolId;
                            break;
                        }
                    }
                }
            }

            foreach (var child in node.Children)
            {
                var childTypeInfo = child.ListItem.DTMTypeInfo;
                var childDeviceId = childTypeInfo.Classifications == null
                    ? childTypeInfo.DTMType + childTypeInfo.Name +
                      childTypeInfo.Version +
                      childTypeInfo.Vendor + childTypeInfo.Date + childTypeInfo.ID
                    : childTypeInfo.DTMType + childTypeInfo.Name +
                      childTypeInfo.Version +
                      childTypeInfo.Vendor + childTypeInfo.Date +
                      childTypeInfo.Classifications.ToArray() +
                      childTypeInfo.ID;

                if (!deviceTypeId.Equals(childDeviceId))
                    continue;

                // The display address is computed for the chosen protocol, because a device with
                // several protocols can show a different address for each.
                var childBusAddressString = _customBusAddressService.GetDisplayBusAddress(child.ListItem, protocolId);
                if (!childBusAddressString.Equals(busAddressString))
                    continue;

                // The channel id is read relative to the child's first parent, and must match
                // exactly.
                var childChannelId = child.TopologyNode.GetCommChannelID(child.Parents[0].ListItem.DTMID);
                if (!childChannelId.Equals(channelId))
                    continue;

                // If RemoveDTM returns false, the search goes on with the remaining children.
                if (_projectService.RemoveDTM(child))
                {
                    return child.TopologyNode.NodeID;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// Returns true when the same type already sits at the assigned address, the user's Yes/No
        /// answer when a different type holds that address, and null when no child on the same
        /// channel matches the address.
        /// </summary>
        public bool? IsDeviceTypeAlreadyPlaced(AssignedDeviceInfo assignedDeviceInfo,
            ref ITypeInfoProvider ITypeInfoProvider, ref string busAddressString)
        {
            var deviceTypeAlreadyExists = false;
            var addressAlreadyExists = false;


            var newChannelId = assignedDeviceInfo.Proxy.ChannelID;
            var parentNode = assignedDeviceInfo.Node;

            foreach (var node in parentNode.Children)
            {
                // Only children on the same communication channel of the parent are considered.
                var childChannelId = node.TopologyNode.GetCommChannelID(parentNode.ListItem.DTMID);

                if (!newChannelId.Equals(childChannelId))
                    continue;

                var listItem = node.ListItem;
                var childTypeInfo = listItem.DTMTypeInfo;
                // Protocol choice follows the same rule as in RemoveDeviceFromProject: first
                // required protocol, or one that is also supported by the parent.
                var protocolId = listItem.DTMTypeInfo.RequiredProtocols.ToArray()[0].ProtocolId;
                if (listItem.DTMTypeInfo.RequiredProtocols.Count() > 1)
                {
                    foreach (var parentEntry in parentNode.ListItem.DTMTypeInfo.SupportedProtocols)
                    {
                        foreach (var protoEntry in listItem.DTMTypeInfo.RequiredProtocols)
                        {
                            if (protoEntry.ProtocolId.CompareTo(parentEntry.ProtocolId) == 0)
                            {
                                protocolId = protoEntry.ProtocolId;
                                break;
                            }
                        }
                    }
                }

                var childBusAddressString = _customBusAddressService.GetDisplayBusAddress(node.ListItem, protocolId);
                var doBusAddressesMatch =
                    assignedDeviceInfo.AssignedDeviceAddress.DoesAddressMatch(childBusAddressString);
                // On an address match the ref busAddressString is overwritten with the child's
                // display address, so the caller gets the address in its displayed form.
                if (doBusAddressesMatch)
                {
                    busAddressString = childBusAddressString;
                    addressAlreadyExists = true;
                }

                String deviceTypeId;
                String childDeviceId;
                if (addressAlreadyExists)
                {
                    // The type identity is built from the incoming ITypeInfoProvider before it is
                    // overwritten with the child's type info below.
                    deviceTypeId = ITypeInfoProvider.Classifications == null
                        ? ITypeInfoProvider.DTMType + ITypeInfoProvider.Name +
                          ITypeInfoProvider.Version +
                          ITypeInfoProvider.Vendor + ITypeInfoProvider.Date + ITypeInfoProvider.ID
                        : ITypeInfoProvider.DTMType + ITypeInfoProvider.Name +
                          ITypeInfoProvider.Version +
                          ITypeInfoProvider.Vendor +
                          ITypeInfoProvider.Date + ITypeInfoProvider.Classifications.ToArray() +
                          ITypeInfoProvider.ID;

                    childDeviceId = childTypeInfo.Classifications == null
                        ? childTypeInfo.DTMType + childTypeInfo.Name +
                          childTypeInfo.Version +
                          childTypeInfo.Vendor + childTypeInfo.Date + childTypeInfo.ID
                        : childTypeInfo.DTMType + childTypeInfo.Name +
                          childTypeInfo.Version +
                          childTypeInfo.Vendor + childTypeInfo.Date +
                          childTypeInfo.Classifications.ToArray() +
                          childTypeInfo.ID;
                    deviceTypeAlreadyExists = deviceTypeId.Equals(childDeviceId);
                    // After a match the caller's ITypeInfoProvider describes the placed child, and
                    // the loop stops at this first child with a matching address.
                    ITypeInfoProvider = childTypeInfo;
                    break;
                }
            }

            // Check if a device-type with the same device type id is placed at this branch
            if (deviceTypeAlreadyExists)
            {
                // The same-type case takes priority: it shows an error with only an OK button and
                // returns true without asking.
                var resourceMgr = TokenBundle.ResourceManager;
                var message = string.Format(resourceMgr.GetString(TokenBundle.Application.DeviceTypeWithSameDeviceTypeExists), assignedDeviceInfo.DeviceTypeInfo.Name, busAddressString);
                _messageBoxService.Show(message, resourceMgr.GetString(TokenBundle.Application.AddingScannedDeviceType), MessageBoxButtons.OK, MessageBoxIcon.Error, DefaultButton.Default);
                return true;
            }

            // Check if a device-type on the same bus-address is placed at this branch
            if (addressAlreadyExists)
            {
                var rm = TokenBundle.ResourceManager;
                var message = string.Format(rm.GetString(TokenBundle.Application.DeviceTypeWithSameAdressExists), busAddressString,
                    assignedDeviceInfo.DeviceTypeInfo.Name, ITypeInfoProvider.Name);
                // Only Yes gives true; No or any other result gives false.
                var result = _messageBoxService.Show(message, rm.GetString(TokenBundle.Application.AddingScannedDeviceType),
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error, DefaultButton.Default);
                return result == MessageBoxResult.Yes;
            }

            return null;
        }

        /// <summary>
        /// Requires exactly one parent: none or several throws ArgumentException with a localized
        /// message.
        /// </summary>
        private void SetDeviceAddress(AssignedDeviceInfo assignedDevice, IProjectNode node)
        {
            var parents = node.TopologyNode.ParentNodes;

            if (parents.Count() == 0)
            {
                var message = _standardResourceManager.GetString(TokenBundle.ScanningResources.ArgumentExceptionProjectNodeHasNoParents);
                throw new ArgumentException(message, "node");
            }

            if (parents.Count() > 1)
            {
                var message = _standardResourceManager.GetString(TokenBundle.ScanningResources.ApplicationExceptionImplementationSupportsOnlySingleParent);
                throw new ArgumentException(message);
            }

            var parentNode = node.Parents[0];

            // The parent-based path is tried first; the child DTM is opened only when that path
            // returns false.
            if (SetDeviceAddressViaParent(assignedDevice, node, parentNode))
            {
                return;
            }

            // The proxy is disposed when the block ends; only the first FDT1 form of the assigned
            // address is used.
            using (var dtmProxy = _dtmProxyService.OpenDtm(node))
            {
                var busAddress = assignedDevice.AssignedDeviceAddress.ToFdt1BusAddresses().FirstOrDefault();

                if (dtmProxy is IFDT12xDTMProxy)
                {
                    var proxy = dtmProxy as IFDT12xDTMProxy;
                    // FDT1.2x child DTMs get the address directly through SetBusAddress.
                    proxy.SetBusAddress(false, busAddress);
                }
                else if (dtmProxy is IFDT2DTMProxy)
                {
                    // For an FDT2 child the address is not written, only logged as info, and only
                    // when a logging service is present.
                    var message = _standardResourceManager.GetString(TokenBundle.ScanningResources.ScanServiceSetDeviceAddressFdt2DeviceOnFdt1Parent);
                    var args = string.Format(CultureInfo.InvariantCulture, message, busAddress.BusAddressString);

                    if(_loggingService != null) _loggingService.FdtLogEvent(LogEventTypeEnum.info, dtmProxy.DTMDeviceTypeInfo.Name, args);
                }
                else
                {
                    // Any other proxy version throws ArgumentException.
                    var message = _standardResourceManager.GetString(TokenBundle.ScanningResources.ArgumentExceptionVersionOfDtmProxyNotSupported);
                    throw new ArgumentException(message, "node");
                }
            }
        }

        /// <summary>
        /// Returns false only when an FDT1.2x parent throws DTMFunctionNotSupportedException; FDT3
        /// and FDT2 parents, and proxies of none of these kinds, return true.
        /// </summary>
        private bool SetDeviceAddressViaParent(AssignedDeviceInfo assignedDevice, IProjectNode node, IProjectNode parentNode)
        {
            // The parent proxy is disposed at the end of the using block, after the child
            // addresses have been sent.
            using (var parentDtmProxy = _dtmProxyService.OpenDtm(parentNode))
            {
                var dtm3 = parentDtmProxy as IFdt3DtmProxy;
                if (dtm3 != null)
                {
                    SetDeviceAddressViaParent(assignedDevice, node, dtm3);
                }
                else
                {
                    var dtm2 = parentDtmProxy as IFDT2DTMProxy;
                    if (dtm2 != null)
                    {
                        SetDeviceAddressViaParent(assignedDevice, node, dtm2);
                    }
                    else
                    {
                        var dtm1 = parentDtmProxy as IFDT12xDTMProxy;
                        if (dtm1 != null && !SetDeviceAddressViaParent(assignedDevice, node, dtm1))
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one DeviceAddressInfo per FDT3 bus address, each tagged with the child's DTMID
        /// and the assignment's protocol id; new Guid throws FormatException if the DTMID is not a
        /// GUID string.
        /// </summary>
        private static void SetDeviceAddressViaParent(AssignedDeviceInfo assignedDevice, IProjectNode node, IFdt3DtmProxy parentDtmProxy)
        {
            var deviceAddressInfos = new Fdt.FdtList<DeviceAddressInfo>();
            foreach (var busAddress in assignedDevice.AssignedDeviceAddress.ToFdt3BusAddresses())
            {
                var deviceAddressInfo = new DeviceAddressInfo(new Guid(node.ListItem.DTMID))
                {
                    Address = busAddress,
                    ProtocolId = assignedDevice.ProtocolId
                };
                deviceAddressInfos.Add(deviceAddressInfo);
            }

            parentDtmProxy.SetChildBusAddresses(deviceAddressInfos,
                Fdt.Communication.SetDeviceAddressMethod.bySetBusAddresses);
        }

        /// <summary>
        /// Same as the FDT3 overload but uses the FDT2 forms of the assigned address and an FDT2
        /// parent proxy.
        /// </summary>
        private static void SetDeviceAddressViaParent(AssignedDeviceInfo assignedDevice, IProjectNode node, IFDT2DTMProxy parentDtmProxy)
        {
            var deviceAddressInfos = new Fdt.FdtList<DeviceAddressInfo>();
            foreach (var busAddress in assignedDevice.AssignedDeviceAddress.ToFdt2BusAddresses())
            {
                var deviceAddressInfo = new DeviceAddressInfo(new Guid(node.ListItem.DTMID))
                {
                    Address = busAddress,
                    ProtocolId = assignedDevice.ProtocolId
                };
                deviceAddressInfos.Add(deviceAddressInfo);
            }

            parentDtmProxy.SetChildBusAddresses(deviceAddressInfos,
                Fdt.Communication.SetDeviceAddressMethod.bySetBusAddresses);
        }


        /// <summary>
        /// Sends all FDT1 addresses for the child in one call and lets the parent show its own user
        /// interface.
        /// </summary>
        private static bool SetDeviceAddressViaParent(AssignedDeviceInfo assignedDevice, IProjectNode node, IFDT12xDTMProxy fdt1DtmProxy)
        {
            var childAddressesFdt1 = new List<ChildBusAddress>();
            foreach (var busAddress in assignedDevice.AssignedDeviceAddress.ToFdt1BusAddresses())
            {
                var childAddress = new ChildBusAddress(busAddress.BusAddressString, node.ListItem.DTMID);
                childAddressesFdt1.Add(childAddress);
            }

            try
            {
                fdt1DtmProxy.SetChildBusAddresses(childAddressesFdt1.ToArray(),
                    ChildBusAddress.ShowUserInterfaceEnum.UseUserInterface);
                return true;
            }
            catch (DTMFunctionNotSupportedException)
            {
                return false;
            }
        }

        /// <summary>
        /// Only the first device identification is checked; with none this returns false.
        /// </summary>
        private static bool CheckIfManufacturerSpecificSupported(IDeviceTypeInfoEntry devType)
        {
            if (devType.DeviceIdentifications.Length == 0)
            {
                return false;
            }

            var identSuppString = devType.DeviceIdentifications[0].SupportLevel.Value;
            // Compared after invariant upper-casing, so "IdentSupport" and "identsupport" both
            // give true.
            return identSuppString.ToUpper(CultureInfo.InvariantCulture) == "IDENTSUPPORT";
        }


        /// <summary>
        /// Computed on each read rather than stored, so it always reflects the current active node
        /// and user.
        /// </summary>
        public bool IsScanningEnabled
        {
            get { return GetScanningEnabledState(); }
        }

        /// <summary>
        /// True only when a user account service exists, the user may add devices, and the active
        /// node is a Communication or Gateway DTM; a missing active node gives false.
        /// </summary>
        private bool GetScanningEnabledState()
        {
            if (_userAccountService == null)
            {
                return false;
            }

            var oldState = false;
            if (_userAccountService.IsOperationValid(UserAccountOperationEnum.AddDevice))
            {
                var node = _projectService.ActiveNode;
                if (node != null)
                {
                    var dtmCategory = node.ListItem.DTMTypeInfo.DTMType;
                    if (dtmCategory == Fdt.Dtm.DtmCategory.Communication || dtmCategory == Fdt.Dtm.DtmCategory.Gateway)
                    {
                        oldState = true;
                    }
                }
            }

            return oldState;

        }
    }
}
