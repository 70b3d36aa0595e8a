/*
 * Names the two node kinds stored in topology records, numbered from one.
 */
namespace MelmeNix.Runtime.Persistence.Version2x
{
    public enum TopologyNodeType
    {
        CommChannelNode = 1,
        DTMNode = 2,
    }
}
