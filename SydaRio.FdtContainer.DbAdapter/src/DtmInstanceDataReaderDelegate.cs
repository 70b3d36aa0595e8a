/*
 * Callback that returns a DTM instance data block's saved bytes when invoked.
 */
namespace SydaRio.FdtContainer.DbAdapter
{
    delegate byte[] DtmInstanceDataReader();
}
