// Stand-in for the FDT standard's namespace Fdt.Local; the repo only imports it.
namespace Fdt.Local
{
    internal static class NamespaceMarker
    {
    }
}
