// Stand-in for the FDT standard's namespace Fdt.Datatypes; the repo only imports it.
namespace Fdt.Datatypes
{
    internal static class NamespaceMarker
    {
    }
}
