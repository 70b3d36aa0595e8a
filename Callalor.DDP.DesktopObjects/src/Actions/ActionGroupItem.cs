/*
 * Empty base type from which ActionGroupSlotItem derives.
 */
using Callalor.DDP.DesktopObjects.Exceptions;

namespace Callalor.DDP.DesktopObjects.Actions
{
    public class ActionGroupItem : DesktopObject
    {
        protected ActionGroupItem()
        {
        }
    }
}
