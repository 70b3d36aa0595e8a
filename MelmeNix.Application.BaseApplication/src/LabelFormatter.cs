/*
 * Builds the display label for a project node from its tag and from a bus address supplied by
 * ICustomBusAddressService. Device nodes get "<address> TAG", or just the tag when the address is
 * blank. Other nodes always get "<channel:address> TAG", even when either part is empty. For those
 * other nodes, the channel id and the protocol passed to the address service come from the node's
 * first parent. A null node yields an empty string.
 */
using System;
using System.Linq;
using CommonServiceLocator;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;

namespace MelmeNix.Application
{
    internal static class LabelFormatter
    {
        public static string GetLabel(IProjectNode projectNode)
        {
            if (projectNode == null)
            {
                return string.Empty;
            }

            IDTMListItem item = projectNode.ListItem;

            string channelId;
            Guid protocolId;

            // Only non-device nodes that have a parent look up a channel and protocol. Devices and
            // parentless nodes use an empty channel and a default Guid.
            if (item.DTMTypeInfo.DTMType != Fdt.Dtm.DtmCategory.Device &&
                projectNode.Parents.Any())
            {
                // Only the first parent is consulted, even when there are several.
                IProjectNode parentProjectNode = projectNode.Parents[0];
                channelId = GetChannelId(projectNode, parentProjectNode);
                protocolId = GetProtocolId(parentProjectNode, item);
            }
            else
            {
                channelId = string.Empty;
                protocolId = new Guid();
            }

            ICustomBusAddressService service = ServiceLocator.Current.GetInstance<ICustomBusAddressService>();
            string busAddress = service.GetDisplayBusAddress(item, protocolId);

            if (item.DTMTypeInfo.DTMType == Fdt.Dtm.DtmCategory.Device)
            {
                string tagNoChannel = string.IsNullOrWhiteSpace(busAddress) ? item.TAG : $"<{busAddress}> {item.TAG}";
                return tagNoChannel;
            }

            // Example: channel "CH1", address "3", tag "Valve" gives "<CH1:3> Valve". With no
            // parent and an empty address, the result is "<:> Valve".
            string tag = $"<{channelId}:{busAddress}> {item.TAG}";
            return tag;
        }

        private static string GetChannelId(IProjectNode projectNode, IProjectNode parentProjectNode)
        {
            // Any exception from the topology lookup becomes an empty channel id, so a label is
            // still produced.
            try
            {
                return projectNode.TopologyNode.GetCommChannelID(parentProjectNode.ListItem.DTMID);
            }
            catch
            {
                return string.Empty;
            }
        }

        private static Guid GetProtocolId(IProjectNode parentProjectNode, IDTMListItem item)
        {
            // The outer loop runs over the parent's protocols, so its order decides the match. For
            // example, if the parent supports [A, B] and the child requires [B, A], the method
            // returns A.
            foreach (Runtime.BusProtocol parentProtocol in parentProjectNode.ListItem.DTMTypeInfo.SupportedProtocols)
            {
                foreach (Runtime.BusProtocol requiredProtocol in item.DTMTypeInfo.RequiredProtocols)
                {
                    Guid protocolId = requiredProtocol.ProtocolId;
                    if (protocolId.CompareTo(parentProtocol.ProtocolId) == 0)
                    {
                        return requiredProtocol.ProtocolId;
                    }
                }
            }

            // When no required protocol is supported by the parent, a default Guid is returned.
            return new Guid();
        }
    }
}
