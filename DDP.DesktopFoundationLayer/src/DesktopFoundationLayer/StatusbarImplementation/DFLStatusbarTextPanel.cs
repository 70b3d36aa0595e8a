/*
 * A status bar text panel type that adds nothing to its base description class.
 */
namespace Callalor.DDP.DesktopFoundationLayer.StatusbarImplementation
{
    #region DFLStatusbarTextPanel
    public class DFLStatusbarTextPanel : Callalor.DDP.DesktopObjects.Statusbar.StatusbarTextPanelDescription
    {
        public DFLStatusbarTextPanel() : base()
        {
        }
    }
    #endregion
}
