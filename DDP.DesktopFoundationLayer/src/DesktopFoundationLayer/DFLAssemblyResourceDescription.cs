/*
 * Adds nothing to AssemblyResourceDescription beyond a public parameterless constructor.
 */
#region Using directives

using Callalor.DDP.DesktopObjects.Resources;
#endregion

namespace Callalor.DDP.DesktopFoundationLayer
{
	public class DFLAssemblyResourceDescription : AssemblyResourceDescription
	{
    public DFLAssemblyResourceDescription() : base()
    {
    }
	}
}
