using System.Data;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// The row of the project itself, made for the table named "ProjectRecordData".
	/// </summary>
	[ System.Runtime.InteropServices.ComVisible(false)]
	public class DBProjectNode : DBRecordNode
	{
		internal DBProjectNode(DataRowBuilder rb,SaveDelegate saveFunction,string projectID,bool passThrough,bool externalMode)
			: base(rb, saveFunction, projectID, passThrough, externalMode)
		{
		}
	}
}
