/*
 * Declares record kinds, such as Topology, which topology helpers pass when saving node data, and
 * DTM kinds.
 */
using System;
using System.Runtime.InteropServices;

namespace SydaRio.FdtContainer.Fdt12xDbAdapter
{
	[ System.Runtime.InteropServices.ComVisible(false)]
	public enum RecordType
	{
		DTM, 
		Topology,
		Project
	}

	[Guid("614C779E-44AE-4277-A921-F3B65A344CB3")]
	public enum DTMType
	{
		communication, 
		gateway, 
		block, 
		module, 
		device
	}
}
