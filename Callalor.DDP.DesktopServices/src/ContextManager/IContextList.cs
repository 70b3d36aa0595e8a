/*
 * Exposes contexts by position only, with Count giving how many there are and GetAt returning one
 * by index; no lookup by guid is offered.
 */
using Microsoft.Win32;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.ContextManager;
using Callalor.DDP.DesktopObjects.Contexts;

namespace Callalor.DDP.DesktopServices.ContextManager
{
    public interface IContextList
    {
        int Count { get; }
        Context GetAt(int index);
    }
}
