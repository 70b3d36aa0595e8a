using System;
using MelmeNix.Runtime;
using MelmeNix.Runtime.BackwardCompatible.DbAdapter2x;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	/// <summary>
	/// The FDT 1.2x DB adapter over a <see cref="DBAdapterRoot"/>, as the project conversion hands it to the converter.
	/// The project records of an FDT 1.2x file are not in this build: asking for one says so.
	/// </summary>
	[ System.Runtime.InteropServices.ComVisible(false)]
	public class SimpleDBAdapter : IDBAdapter, IDisposable
	{
		private DBAdapterRoot m_root;

		public SimpleDBAdapter(DBAdapterRoot root)
		{
			if (root == null)
			{
				throw new ArgumentNullException("root");
			}
			m_root = root;
		}

		public IDTMCatalogRecord GetDTMCatalogRecord()
		{
			return null;
		}

		public IProjectRecord CreateNewProjectRecord(string projectName, UserInformation userInformation)
		{
			throw new NotSupportedException("The FDT 1.2x project records are not in this build.");
		}

		public IProjectRecord GetProjectRecord(string projectName, UserInformation userInformation, DataAccessModeEnum dataAccessMode, out UserInformation[] competitiveUser)
		{
			throw new NotSupportedException("The FDT 1.2x project records are not in this build.");
		}

		public void Dispose()
		{
			m_root.Dispose();
		}
	}
}
