/*
 * A double-buffered panel that can draw its own one-line FixedSingle border in a chosen color
 * instead of the native border.
 */
#region Using directives

using System.Drawing;
using System.Windows.Forms;
#endregion

namespace Callalor.DDP.DesktopFoundationLayer
{
  public class DFLBorderPanel : Panel
  {
    protected Pen _pen;
    protected bool fixedSingleBorder = false;

    public DFLBorderPanel() : base()
    {
      _pen = new Pen(SystemColors.ControlDark);
      fixedSingleBorder = (BorderStyle != BorderStyle.FixedSingle);
      SetStyle(ControlStyles.UserPaint|ControlStyles.AllPaintingInWmPaint|ControlStyles.DoubleBuffer,true);
    }

    public Color PanelBorderColor {
      get                 { return _pen.Color; }
      set  { _pen.Color = value; Refresh(); }
    }

    public BorderStyle PanelBorderStyle {
      get {
        return fixedSingleBorder ? BorderStyle.FixedSingle : BorderStyle;
      }
      set {
        if (value == BorderStyle.FixedSingle) {
          fixedSingleBorder = true;
          BorderStyle = BorderStyle.None;
          // The native border is turned off and dock padding is set to the pen width, 1 pixel by
          // default, so docked children leave the drawn line visible.
          DockPadding.All = (int)_pen.Width;
        }
        else {
          fixedSingleBorder = false;
          BorderStyle = value;
          DockPadding.All = 0;
        }
        Refresh();
      }
    }

    protected override void OnPaint(PaintEventArgs args)
    {
      base.OnPaint(args);

      if (fixedSingleBorder) {
        // DrawRectangle covers width+1 by height+1 pixels, so for a 100 by 50 client area the line
        // runs from 0,0 to 99,49 and stays inside.
        args.Graphics.DrawRectangle(_pen, 0, 0, ClientRectangle.Width-1, ClientRectangle.Height-1);
      }
    }

    protected override void OnPaintBackground(PaintEventArgs pevent)
    {
      base.OnPaintBackground(pevent);

      if (fixedSingleBorder) {
        pevent.Graphics.DrawRectangle(_pen, 0, 0, ClientRectangle.Width-1, ClientRectangle.Height-1);
      }
    }

  }
}
