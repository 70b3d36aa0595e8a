/*
 * Declares a delegate type that takes no arguments and returns a byte array.
 */
namespace SydaRio.FdtContainer.Fdt2DbAdapter
{
    delegate byte[] DtmInstanceDataReader();
}
