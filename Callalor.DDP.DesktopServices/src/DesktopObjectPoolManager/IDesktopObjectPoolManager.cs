using Microsoft.Win32;

using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.BaseUtils.NativeImplementation;

namespace Callalor.DDP.DesktopServices.DesktopObjectPoolManager
{
	/// <summary>
	/// This interface defines the methods and properties available when using the
	/// DDPDesktopObjectPool manager. Clients can obtain this service by querying
	/// the Service Manager for the desktopObjectPoolManager GUID. The Client can
	/// then cast to an IDesktopObjectPoolManager interface.
	/// </summary>
	public interface IDesktopObjectPoolManager
	{
		/// <summary>
		/// Creates the given desktop object pool.
		/// </summary>
		void CreateDesktopObjectPool(DesktopObjectPool createDesktopObjectPool);

		/// <summary>
		/// Counterpart of CreateDesktopObjectPool; a destroyed event follows.
		/// </summary>
		void DestroyDesktopObjectPool(DesktopObjectPool destroyDesktopObjectPool);

		/// <summary>
		/// The created and destroyed events are raised from here.
		/// </summary>
		DesktopObjectPoolManagerEvents Events
		{
			get;
		}
	}
}
