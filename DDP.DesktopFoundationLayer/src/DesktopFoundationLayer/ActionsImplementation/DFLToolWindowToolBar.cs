/*
 * A tool-window toolbar type that adds nothing to its base; the constructor only passes parent and
 * name on.
 */
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation
{
    #region DFLToolWindowToolBar : Callalor.DDP.DesktopObjects.Actions.ToolWindowToolbar
    public class DFLToolWindowToolBar : Callalor.DDP.DesktopObjects.Actions.ToolWindowToolbar
    {

        /// <summary>
        /// Only this assembly or derived types can construct it.
        /// </summary>
        protected internal DFLToolWindowToolBar(DesktopObject parent, string name) : base(parent, name)
        {
        }



    }
    #endregion
}
