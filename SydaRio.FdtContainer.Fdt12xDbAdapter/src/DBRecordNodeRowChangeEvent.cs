namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// A delegate for RowChange event that pass arguments of type
	/// DBRecordNode.
	/// </summary>
	[ System.Runtime.InteropServices.ComVisible(false)]
	public delegate void DBRecordNodeRowChangeEventHandler(object sender, DBRecordNodeRowChangeEvent e);
}
