/*
 * Declares a delegate type that takes a ProjectRecord2 and returns nothing.
 */
namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    delegate void ProjectRecord2Disposing(ProjectRecord2 record);
}
