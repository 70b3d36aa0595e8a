/*
 * Immutable event data holding only the guid of an unregistered service, created within this
 * assembly through the internal constructor.
 */
using System;

namespace Callalor.DDP.FoundationObjects.Services
{
	public class ServiceUnRegisteredEventArgs: System.EventArgs, IServiceUnRegisteredEventArgs
	{
		private readonly string guid;

		internal ServiceUnRegisteredEventArgs(string guid)
		{
			this.guid = guid;
		}

		#region IServiceUnRegisteredEventArgs Members

		public string Guid
		{
			get { return guid; }
		}

		#endregion
	}
}
