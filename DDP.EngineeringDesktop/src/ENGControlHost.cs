/*
 * Declares the contract for an object that holds one hosted control. It can build that control
 * from a HostedControlDescription or adopt an existing one, focus it, detach it or destroy it, and
 * report a preferred size. A delegate is declared alongside for handle-change notifications.
 */
namespace Callalor.DDP.EngineeringDesktop
{
    using System.Drawing;
    using System.Windows.Forms;
    using Callalor.DDP.DesktopObjects.HostedControls;

    public delegate void ENGControlHostWndHandleChangedEventHandler(object sender, ENGControlHostWndHandleChangedEventArgs args);

    public interface IENGControlHost
    {
        void AdoptHostedControl(HostedControlDescription hostedControlDescription, Control control);
        void FocusHostedControl();

        Control DetachContainedControl(bool resetReference);
        void CreateHostedControl(HostedControlDescription hostedControlDescription);
        void DestroyInnerControl();

        System.Drawing.Size PreferredCHSize { get; set; }
        HostedControlDescription HostedControlDescription { get; }
        object InnerControl { get; }
    }
}
