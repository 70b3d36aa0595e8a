/*
 * Adds nothing to BaseConfigLoader beyond a public parameterless constructor.
 */
#region Using directives

using Callalor.DDP.BaseConfigLoader;

#endregion

namespace Callalor.DDP.DesktopFoundationLayer
{
	public class DFLConfigLoader : BaseConfigLoader.BaseConfigLoader
	{
		public DFLConfigLoader()
    {
    }
	}
}
