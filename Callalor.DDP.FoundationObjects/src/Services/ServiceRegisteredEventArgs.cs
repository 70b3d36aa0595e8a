/*
 * Carries the registered service object and its guid as read-only event data. Both are fixed by
 * the internal constructor, so only this assembly can create instances.
 */
using System;

namespace Callalor.DDP.FoundationObjects.Services
{
	public class ServiceRegisteredEventArgs : System.EventArgs, IServiceRegisteredEventArgs
	{
		private readonly string guid;
		private readonly object service;

		internal ServiceRegisteredEventArgs(object service, string guid)
		{
			this.service = service;
			this.guid = guid;
		}

		#region IServiceRegisteredEventArgs Members
        public object Service
		{
			get { return service; }
		}


		public string Guid
		{
			get { return guid; }
		}

		#endregion
	}
}
