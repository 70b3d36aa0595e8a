/*
 * Defines the ready-to-use handler delegate and an interface whose implementers expose an event of
 * that delegate type.
 */
using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.DesktopFoundationLayer
{
    public delegate void ControlReadyToUseEventHandler(object sender, DFLControlReadyToUseEventArgs args);
    public interface IControlDescriptionImpl
    {
        event ControlReadyToUseEventHandler ControlReadyToUse;
    }
}
