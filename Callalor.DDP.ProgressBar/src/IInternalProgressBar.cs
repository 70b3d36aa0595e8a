/*
 * Common surface for one bar inside the progress control. It covers value range, display flags and
 * step for a determinate bar, marquee start and stop for an indeterminate one, and layout and
 * disposal state.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.ProgressBar
{
	internal interface IInternalProgressBar
	{
        int CurrentValue { get; set; }

        int MaximumValue { get; set; }

        int MinimumValue { get; set; }

        string ProgressText { get; set; }

        bool ShowString { get; set; }

        bool ShowValue { get; set; }

        bool ShowPercentage { get; set; }

        int Step { get; set; }
        bool IsMarquee { get; }
        void StartMarquee(int repeating);
        void StopMarquee();


        int Top { get; set; }

        int Left { get; set; }

        Size Size { get; set; }

        AnchorStyles Anchor { get; set; }

        bool Visible { get; set; }

        bool IsDisposed { get; }

	}
}
