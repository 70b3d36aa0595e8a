using System.Linq;
using CommonServiceLocator;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using SensorStudio2.CmdLinePlugin.Wizard;


namespace SensorStudio2.CmdLinePlugin.Helpers
{
    /// <summary>
    /// Helper class to do topology changes.
    /// </summary>
    internal static class TopologyHelper
    {
        #region Methods
        /// <summary>
        /// Add new communication DTM.
        /// An existing single communication DTM and its child device DTMs are removed first.
        /// </summary>
        internal static void AddCommunicationDtm(WizardData wizardData)
        {
            // Returns early when the selected communication DTM type is already in the project, so
            // repeated wizard runs do not add a second instance.
            var projectService = ServiceLocator.Current.GetInstance<IProjectService>();
            if (projectService.FrameProject.DTMs.Any(item => item.DTMTypeInfo == wizardData.SelectedCommDtm))
                return;

            // Only a project with exactly one root is cleared; with zero or several roots the new
            // DTM is added beside the existing ones.
            if (projectService.RootNodes.Length == 1)
            {
                IProjectNode comNode = projectService.RootNodes[0];

                // Children are removed before their parent so no device is left under a missing
                // communication node.
                RemoveChildDeviceDtms(projectService, comNode);
                RemoveDtm(projectService, comNode.ListItem.DTMID);
            }

            // The DTM goes into the project list first, then into the topology as a root (null
            // parent and channel); its ID is kept for AddDeviceDtm.
            IDTMListItem communicationDtmListItem = projectService.FrameProject.DTMs.AddDtm(wizardData.SelectedCommDtm);
            projectService.FrameProject.Topology.AddDTM(communicationDtmListItem.DTMID, null, null);
            wizardData.CommunicationDtmId = communicationDtmListItem.DTMID;
        }

        /// <summary>
        /// Add new device DTM to the proper communication DTM.
        /// </summary>
        internal static void AddDeviceDtm(WizardData wizardData)
        {
            // A null selection does nothing, leaving DeviceDtmId unchanged.
            ITypeInfoProviderFdt1 selectedDeviceDtm = wizardData.SelectedDeviceDtm;
            if (selectedDeviceDtm != null)
            {
                IProjectService projectService = ServiceLocator.Current.GetInstance<IProjectService>();
                // Expects CommunicationDtmId to have been set by AddCommunicationDtm.
                IDTMListItem commDtmListItem = projectService.FrameProject.DTMs[wizardData.CommunicationDtmId];
                var requiredProtocols = selectedDeviceDtm.RequiredProtocols;

                //open communication DTM to get supported protocol and channel
                using (IDTMProxy commDtm = commDtmListItem.OpenDTM())
                {
                    //select communication channel which supports protocol wished by device DTM
                    CommChannelInfo commChannel = commDtm.CommChannelInfos.FirstOrDefault(c =>
                                                                    c.SupportedProtocols.Any(sp =>
                                                                       requiredProtocols.Any(rp =>
                                                                          rp.ProtocolId == sp.ProtocolId)));
                    // If no channel shares a protocol ID with the device DTM, nothing is added.
                    if (commChannel != null)
                    {
                        // Skips when this device DTM type already exists, keeping a single
                        // instance.
                        if (projectService.FrameProject.DTMs.Any(dtmListItem => dtmListItem.DTMTypeInfo == wizardData.SelectedDeviceDtm))
                            return;

                        // Existing devices under the communication node are removed so it ends
                        // with only the new device.
                        IProjectNode matchingNode = projectService.RootNodes.FirstOrDefault(node => node.ListItem == commDtmListItem);
                        if (matchingNode != null)
                        {
                            RemoveChildDeviceDtms(projectService, matchingNode);
                        }

                        IDTMListItem deviceDtmListItem = projectService.FrameProject.DTMs.AddDtm(selectedDeviceDtm);
                        // The device is attached under the communication DTM on the matched
                        // channel.
                        projectService.FrameProject.Topology.AddDTM(deviceDtmListItem.DTMID, commDtmListItem.DTMID, commChannel.Id);
                        wizardData.DeviceDtmId = deviceDtmListItem.DTMID;
                    }
                }
            }
        }

        /// <summary>
        /// Remove all device DTMs below the communication DTM
        /// </summary>
        /// <param name="projectService"></param>
        /// <param name="commDtmNode"></param>
        private static void RemoveChildDeviceDtms(IProjectService projectService, IProjectNode commDtmNode)
        {
            string parentId = commDtmNode.ListItem.DTMID;

            foreach (IProjectNode childNode in commDtmNode.Children)
            {
                string childId = childNode.ListItem.DTMID;

                // Removed from the topology under this parent as well as from the project list.
                RemoveDtm(projectService, childId, parentId);
            }
        }

        /// <summary>
        /// Remove the DTM from the topology and from the project.
        /// </summary>
        /// <param name="projectService"></param>
        /// <param name="dtmId"></param>
        /// <param name="parentNodeId"></param>
        private static void RemoveDtm(IProjectService projectService, string dtmId, string parentNodeId = null)
        {
            // Topology entry goes first, then the project list entry.
            projectService.FrameProject.Topology.RemoveDTM(dtmId, parentNodeId);
            projectService.FrameProject.DTMs.RemoveDTM(dtmId);
        }
        #endregion
    }
}
