/*
 * Hosts an ActiveX control given its class id and raises AttachingInterfaces right after AxHost
 * has attached the control's interfaces, so subscribers can work with the live control at that
 * point. Handlers are combined into one multicast delegate, and with none registered nothing is
 * raised.
 */
#region Using directives

using System;
using System.Windows.Forms;
#endregion

namespace Callalor.DDP.DesktopFoundationLayer.DFLActiveXHost
{
  public class DFLActiveXHost : AxHost
  {
    private EventHandler attachingInterfacesEvent;

    public DFLActiveXHost(string guid) : base(guid)
    {
    }

    protected override void AttachInterfaces()
    {
      base.AttachInterfaces();
      if (attachingInterfacesEvent != null)
      {
        attachingInterfacesEvent(this, EventArgs.Empty);
      }
    }

    public event EventHandler AttachingInterfaces
    {
      add
      {
        attachingInterfacesEvent = (EventHandler) Delegate.Combine(attachingInterfacesEvent, value);
      }
      remove
      {
        attachingInterfacesEvent = (EventHandler) Delegate.Remove(attachingInterfacesEvent, value);
      }
    }
  }
}
