// Stand-in for the FDT standard's transformer helper namespace (Fdt.Transformer.VarInfoContaining); the repo only imports it.
namespace Fdt.Transformer.VarInfoContaining
{
    internal static class NamespaceMarker
    {
    }
}
