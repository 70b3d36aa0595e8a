// Stand-in for the FDT standard's namespace Fdt.Local.Topology; the repo only imports it.
namespace Fdt.Local.Topology
{
    internal static class NamespaceMarker
    {
    }
}
