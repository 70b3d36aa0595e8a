using System;
using System.Data;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// The root of an FDT 1.2x project database: the data set that holds its project record tables.
	/// </summary>
	[ System.Runtime.InteropServices.ComVisible(false)]
	public class DBAdapterRoot : IDisposable
	{
		private DataSet m_projectTables = new DataSet("ProjectDatabase");

		/// <summary>
		/// The project record tables of the database.
		/// </summary>
		public DataSet ProjectTables
		{
			get
			{
				return m_projectTables;
			}
		}

		public void Dispose()
		{
			m_projectTables.Dispose();
		}
	}
}
