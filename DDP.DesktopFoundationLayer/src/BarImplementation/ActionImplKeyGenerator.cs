/*
 * Builds the lookup key for a desktop object. When the object is attached to a pool, the key is
 * the pool GUID, then '.', then its AccessPath. Otherwise, or when that lookup throws
 * DesktopObjectNotOwnedException, the key is 'NonCreatedActions.' plus its Name.
 */
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Exceptions;

namespace Callalor.DDP.BarImplementation
{
	public class ActionImplKeyGenerator
	{
        public static string GetKeyForDesktopObject(DesktopObject desktopObject)
		{
			try
			{
				if (desktopObject.AttachedDesktopObjectPool != null)
				{
					string actionKey = desktopObject.AttachedDesktopObjectPool.GUID + "." + desktopObject.AccessPath;
					
					return actionKey;
				}
			}
			catch (DesktopObjectNotOwnedException)
			{
			}

			return "NonCreatedActions." + desktopObject.Name;
		}
	}
}
