/*
 * Parameterless save callback that ProjectRecordTable hands to every row node it builds.
 */
namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	[ System.Runtime.InteropServices.ComVisible(false)]

	public delegate void SaveDelegate();
}
