// Stand-in for the FdtDtmIpc library (DTM inter-process hosting). The repo imports its namespace only;
// the two names read from it (AddIScanResultToTopologyAction, AddIScanResultEventArgs) are the frame's
// own scanning action and are not part of this library.
namespace FdtDtmIpc
{
    internal static class NamespaceMarker
    {
    }
}
