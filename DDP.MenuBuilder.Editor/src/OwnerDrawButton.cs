using System.Resources;
using System.Windows.Forms;
using System.Drawing;

namespace Callalor.DDP.DDPMenuEditor
{
    /// <summary>
    /// Button that maintains a constant background color
    /// </summary>
    public class OwnerDrawButton : Button
    {
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Runs after every paint, so any other BackColor set on this button is replaced the
            // next time it draws.
            this.BackColor = SystemColors.Control;
        }
    }
}
