// Stand-in for the FDT standard's namespace Fdt.FrameExtensions; the repo only imports it.
namespace Fdt.FrameExtensions
{
    internal static class NamespaceMarker
    {
    }
}
