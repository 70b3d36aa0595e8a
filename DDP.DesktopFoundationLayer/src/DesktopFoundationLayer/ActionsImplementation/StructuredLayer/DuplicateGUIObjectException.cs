/*
 * RegisteredActions raises this when an action container's key is already registered.
 */
using System;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
	public class DuplicateGUIObjectException: ApplicationException
	{
		public DuplicateGUIObjectException(string message) : base(message) {}
	}
}
