/*
 * Defines the lookup key of the desktop object pool manager service, the abstract created and
 * destroyed events an implementation must raise, and their argument types. Each args object holds
 * one DesktopObjectPool that is set once in the constructor and exposed read-only.
 */
using System;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.FoundationObjects.Services;

namespace Callalor.DDP.DesktopServices.DesktopObjectPoolManager
{
	/// <summary>
	/// DesktopObjectPoolManagerService
	/// </summary>
	public class DesktopObjectPoolManagerService : IServiceInfo
	{
		/// <summary>
		/// The guid of the DesktopObjectPoolManagerService
		/// </summary>
		public static readonly string GUID = "{46F735C8-05C9-4a2e-81D7-5F0B0F5FA680}";
	}

	public class DesktopObjectPoolCreatedEventArgs : EventArgs
	{
		private readonly DesktopObjectPool _created;

		public DesktopObjectPoolCreatedEventArgs(DesktopObjectPool created)
		{
			_created = created;
		}

		public DesktopObjectPool Created => _created;
	}

	/// <summary>
	/// Mirrors the created args but names its value Destroyed; it stores whatever pool is passed in
	/// without a null check.
	/// </summary>
	public class DesktopObjectPoolDestroyedEventArgs : EventArgs
	{
		private readonly DesktopObjectPool _destroyed;

		public DesktopObjectPoolDestroyedEventArgs(DesktopObjectPool destroyed)
		{
			_destroyed = destroyed;
		}

		public DesktopObjectPool Destroyed => _destroyed;
	}

	public abstract class DesktopObjectPoolManagerEvents
	{
		public abstract event DesktopObjectPoolCreatedEventHandler DesktopObjectPoolCreated;

		public abstract event DesktopObjectPoolDestroyedEventHandler DesktopObjectPoolDestroyed;
	}
}
