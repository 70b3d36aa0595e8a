// Stand-in for the MSCOMCT2 animation control's ActiveX wrapper (Axmscomct2Lib.AxAnimation), which
// exists only on Windows. A plain WinForms control with the members the progress dialog calls: it
// opens a clip by name and, while playing, shows a block running across it.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Axmscomct2Lib
{
    /// <summary>
    /// Shows that work is going on while a clip is playing.
    /// </summary>
    public class AxAnimation : Control, ISupportInitialize
    {
        private const int BlockWidth = 16;
        private readonly Timer _timer = new Timer();
        private string _fileName;
        private int _frame;

        public AxAnimation()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            _timer.Interval = 50;
            _timer.Tick += delegate
            {
                _frame++;
                Invalidate();
            };
        }

        /// <summary>The clip opened last; null when none is open.</summary>
        public string FileName
        {
            get { return _fileName; }
        }

        /// <summary>Whether the clip is playing.</summary>
        public bool Playing
        {
            get { return _timer.Enabled; }
        }

        /// <summary>Opens the clip; a file that does not exist throws.</summary>
        public void Open(string fileName)
        {
            if (!System.IO.File.Exists(fileName))
            {
                throw new System.IO.FileNotFoundException(fileName);
            }
            _fileName = fileName;
            _frame = 0;
            Invalidate();
        }

        /// <summary>Plays the open clip (repeat count, first and last frame are not told apart here).</summary>
        public void Play(object repeat, object from, object to)
        {
            if (_fileName != null)
            {
                _timer.Start();
            }
        }

        /// <summary>Stops and closes the clip.</summary>
        public void Close()
        {
            _timer.Stop();
            _fileName = null;
            Invalidate();
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_fileName != null && Width > BlockWidth)
            {
                int left = (_frame * 4) % (Width - BlockWidth);
                e.Graphics.FillRectangle(SystemBrushes.Highlight, left, Height / 4, BlockWidth, Height / 2);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
