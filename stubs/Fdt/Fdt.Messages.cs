// Stand-in for the FDT standard's namespace Fdt.Messages; the repo only imports it.
namespace Fdt.Messages
{
    internal static class NamespaceMarker
    {
    }
}
