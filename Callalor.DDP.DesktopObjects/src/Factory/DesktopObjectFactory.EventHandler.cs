using System;

using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.Statusbar;

namespace Callalor.DDP.DesktopObjects.Factory
{
    // This is the type of a delegate to receive an
    // event from the Desktop Object Factory.
    // This event is raised when a new object has been
    // created by the DesktopObject Factory.
    // Please look at the Events folder to see the DesktopObject
    // level events.
    public delegate void DesktopObjectFactoryEventHandler( DesktopObject createdObject );
}
