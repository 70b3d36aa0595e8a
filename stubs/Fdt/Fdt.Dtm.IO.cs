// Stand-in for the FDT standard's DTM input/output types (namespace Fdt.Dtm.IO); the repo only imports the namespace.
namespace Fdt.Dtm.IO
{
    internal static class NamespaceMarker
    {
    }
}
