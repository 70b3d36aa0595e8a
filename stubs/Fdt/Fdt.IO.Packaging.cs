// Stand-in for the FDT standard's namespace Fdt.IO.Packaging; the repo only imports it.
namespace Fdt.IO.Packaging
{
    internal static class NamespaceMarker
    {
    }
}
