namespace Callalor.DDP.EngineeringDesktop.DesktopObjectPools
{
	using Callalor.DDP.DesktopFoundationLayer;
	using Callalor.DDP.DesktopFoundationLayer.DesktopObjectPools;
	using Callalor.DDP.DesktopFoundationLayer.WindowsImplementation;

	/// <summary>
	/// Thin subclasses that add nothing to the DFL desktop objects and only give them an ENG
	/// type, so that ENGFactory hands out this desktop's own classes.
	/// </summary>
	public class ENGDesktopObjectPool : DFLDesktopObjectPool
	{
		public ENGDesktopObjectPool() : base() { }
	}

	public class ENGAssemblyResourceDescription : DFLAssemblyResourceDescription
	{
		public ENGAssemblyResourceDescription() : base() { }
	}

	public class ENGDefaultResourceDescription : DFLDefaultResourceDescription
	{
		public ENGDefaultResourceDescription() : base() { }
	}

	public class ENGModalForm : DFLModalForm
	{
		public ENGModalForm() : base() { }
	}

	public class ENGContext : DFLContext
	{
		public ENGContext() : base() { }
	}
}
