/*
 * Marquee-style bar drawn on a Label. A System.Threading.Timer ticks on a pool thread and marshals
 * each tick to the UI thread. Each tick moves a strip 38 pixels wide six pixels to the right and
 * repaints. Painting fills the strip with the highlight colour and cuts 2-pixel gaps in the
 * control colour every 8 pixels. The value, range, text and display members of
 * IInternalProgressBar are fixed stubs, since only marquee movement is shown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Timers;
using Timer = System.Threading.Timer;

namespace Callalor.DDP.ProgressBar
{
	internal class RepeatingProgressBar : Label, IInternalProgressBar
	{
		private int _movingSize = 10;
		private bool _sliderIsVisible = true;
		private Rectangle _displayRect;
		private int _movingRectX;
		private Timer _timer;

		public RepeatingProgressBar(int repeatRate)
		{
			InitializeComponents(repeatRate);
		}

		private void InitializeComponents(int repeatRate)
		{
			BackColor = SystemColors.Control;
			BorderStyle = BorderStyle.Fixed3D;
			// The timer starts at construction, first firing after 25 ms and then every repeatRate
			// ms.
			_timer = new Timer(DoProgressUpdate, null, 25, repeatRate);
			_displayRect = ClientRectangle;
			BackColor = SystemColors.Control;
		}

		protected override void Dispose(bool disposing)
		{
			// The timer is disposed with the control so ticks stop reaching a dead handle.
			if (disposing && _timer != null) _timer.Dispose();
			base.Dispose(disposing);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawProgressBar(e.Graphics);
		}

		private void DoProgressUpdate(object state)
		{
			// Ticks before the handle exists or after disposal are dropped.
			if (!IsHandleCreated || IsDisposed) return;
			if (InvokeRequired)
			{
				// BeginInvoke can throw InvalidOperationException if the handle goes away between
				// the check and the call. That tick is then skipped.
				try { BeginInvoke(new System.Threading.TimerCallback(DoProgressUpdate), state); }
				catch (InvalidOperationException) { }
				return;
			}
			// record the current adjusted width and height of the bounding rectangle
			_displayRect = ClientRectangle;
			// set the width of the adjusted rectangle to a fixed strip width.
			// this will create the effect of a colored bar moving down the 
			// progress bar.
			_displayRect.Width = 40;
			// The strip shrinks by 2 in each direction to stay inside the 3D border, leaving a
			// width of 38.
			_displayRect.Height -= 2;
			_displayRect.Width -= 2;
			// advance the strip by a fixed step
			_movingSize = 6;
			_movingRectX += _movingSize;
			// With a client width of 200, X runs 6, 12, … 198, then 204 exceeds 200. The strip
			// then restarts at 0-38 = -38 and slides back in from the left.
			if (_movingRectX > ClientRectangle.Right)
			{
				_movingRectX = ClientRectangle.Left - _displayRect.Width;
			}
			_displayRect.X = _movingRectX;
			Invalidate();
		}

		protected void DrawProgressBar(Graphics g)
		{
			if (!_sliderIsVisible) return;

			// move the strip one pixel down inside the border
			var afterTranslation = new Rectangle(_displayRect.X, _displayRect.Y + 1, _displayRect.Width, _displayRect.Height);

			// helps us draw pattern throughout painting process
			using (Brush brush = new SolidBrush(SystemColors.Highlight))
			{
				g.FillRectangle(brush, afterTranslation);
			}

			// draw white patches on top of the moving strip
			for (int j = afterTranslation.Left + 6; j <= afterTranslation.Right; j += 8)
			{
				// Each gap is 2 pixels wide, starting 6 pixels into the strip and repeating every
				// 8 pixels.
				var r = new Rectangle(j, afterTranslation.Y, 2, afterTranslation.Height);
				using (Brush b = new SolidBrush(SystemColors.Control))
				{
					g.FillRectangle(b, r);
				}
			}
		}

		#region IInternalProgressBar interface

		public void StartMarquee(int repeatRate)
		{
			_sliderIsVisible = true;
			_movingRectX = 0;
			// The position restarts at the left edge, and a due time of 0 makes the first tick
			// immediate.
			_timer.Change(0, repeatRate);
		}

		public void StopMarquee()
		{
			// A due time of -1 (Timeout.Infinite) stops the timer. The repaint then clears the
			// hidden strip.
			_timer.Change(-1, 0);
			_sliderIsVisible = false;
			Invalidate();
		}

		public int CurrentValue
		{
			// The setters ignore their values, and the getters return fixed defaults.
			get { return 0; }
			set { }
		}

		public int MaximumValue
		{
			get { return 0; }
			set { }
		}

		public int MinimumValue
		{
			get { return 0; }
			set { }
		}

		public string ProgressText
		{
			get { return String.Empty; }
			set { }
		}

		public bool ShowString
		{
			get { return false; }
			set { }
		}

		public bool ShowValue
		{
			get { return false; }
			set { }
		}

		public bool ShowPercentage
		{
			get { return false; }
			set { }
		}

		public int Step
		{
			get { return 0; }
			set { }
		}

		public bool IsMarquee
		{
			// Always true, marking this bar as marquee only.
			get { return true; }
		}

		int IInternalProgressBar.Top
		{
			// The explicit members map straight onto the Control properties of the same name.
			get { return Top; }
			set { Top = value; }
		}

		int IInternalProgressBar.Left
		{
			get { return Left; }
			set { Left = value; }
		}

		Size IInternalProgressBar.Size
		{
			get { return Size; }
			set { Size = value; }
		}

		bool IInternalProgressBar.Visible
		{
			get { return Visible; }
			set { Visible = value; }
		}

		bool IInternalProgressBar.IsDisposed
		{
			get { return IsDisposed; }
		}
	}

	#endregion
}
