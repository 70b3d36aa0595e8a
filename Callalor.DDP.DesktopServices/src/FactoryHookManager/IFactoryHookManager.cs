using Microsoft.Win32;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.BaseUtils.NativeImplementation;

namespace Callalor.DDP.DesktopServices.FactoryHookManager
{
	/// <summary>
	/// This interface defines the properties available when using the
	/// factory hook manager.
	/// </summary>
	public interface IFactoryHookManager
	{
		/// <summary>
		/// Raises DesktopObjectInstantiated when the factory creates an object.
		/// </summary>
		FactoryHookManagerEvents Events
		{
			get;
		}
	}
}
