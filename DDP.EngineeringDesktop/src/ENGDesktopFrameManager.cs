using System.Drawing;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.EngineeringDesktop.FrameWindow;

namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// The desktop frame manager of the engineering desktop. Besides the DFL frame handling it lets
	/// the window code stop the frame's layout while it rearranges many windows at once; the calls
	/// nest, and only the last ResumeFramePaint lays the frame out again.
	/// </summary>
	public class ENGDesktopFrameManager : DFLDesktopFrameManager
	{
		private int _framePaintSuspendCount;

		public ENGDesktopFrameManager(ENGFrameWindow frameWindow)
			: base(frameWindow)
		{
		}

		/// <summary>
		/// Sets up the cache of the resource items before the frame manager builds its desktop
		/// object pool, whose resources go through that cache.
		/// </summary>
		public override void Initialize()
		{
			InitializeItemsCache();
			base.Initialize();
		}

		/// <summary>
		/// The state of the desktop (starting, closing ...).
		/// </summary>
		public DesktopState DesktopState
		{
			get { return ((IDesktopFrameManager)this).DesktopState; }
		}

		/// <summary>
		/// The bounds of the frame window.
		/// </summary>
		public Rectangle Bounds
		{
			get { return ((IDesktopFrameManager)this).Bounds; }
		}

		/// <summary>
		/// Stops laying out the frame until the matching ResumeFramePaint.
		/// </summary>
		public void SuspendFramePaint()
		{
			if (_framePaintSuspendCount == 0)
			{
				frameWindow.SuspendLayout();
			}
			_framePaintSuspendCount++;
		}

		/// <summary>
		/// Ends one SuspendFramePaint; a resume without a suspend does nothing.
		/// </summary>
		public void ResumeFramePaint()
		{
			if (_framePaintSuspendCount == 0)
			{
				return;
			}
			_framePaintSuspendCount--;
			if (_framePaintSuspendCount == 0)
			{
				frameWindow.ResumeLayout(true);
			}
		}
	}
}
