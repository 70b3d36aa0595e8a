/*
 * Shows an animation from a file path inside a Windows Forms control. If the path contains ".avi",
 * the constructor hosts an AVIControl that fills the control and starts playing it. Otherwise it
 * loads the file as a Bitmap and uses ImageAnimator to advance its frames, repainting on every
 * frame change. The mode is chosen once, and _playingAVI turns AnimateImage and OnPaint into
 * no-ops for AVI playback. DestroyAnimation releases whichever source the constructor set up.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Callalor.DDP.ProgressBar;

namespace Callalor.DDP.ProgressBar
{
    internal class AnimationControl : Control
    {
        #region Private Member Variables

        private readonly Bitmap _animatedImage;
        private bool _animating = false;

        private readonly AVIControl _aviControl;
        private readonly bool _playingAVI;

        #endregion

        #region Constructor, Destructor
        internal AnimationControl(string path)
        {            

            _aviControl = null;

            // This is a case-sensitive substring test anywhere in the path, so "clip.AVI" is
            // loaded as a bitmap and a folder name containing ".avi" takes the AVI branch.
            if (path.IndexOf(".avi") != -1)
            {
                _aviControl = new AVIControl();
                _aviControl.Open(path);
                _aviControl.Dock = DockStyle.Fill;
                // Docked as a child so the video fills this control, and playback starts at once.
                this.Controls.Add(_aviControl);
                _aviControl.Play();

                _playingAVI = true;
            }
            else
            {
                // Any other file is loaded as a Bitmap, and for an animated image ImageAnimator
                // advances its frames.
                _animatedImage = new Bitmap(path);
            }

        }

        #endregion

        #region Public Methods

        /// <summary>
        /// For AVI this destroys the child and returns; for a bitmap it removes the ImageAnimator
        /// subscription so OnFrameChanged stops firing.
        /// </summary>
        internal void DestroyAnimation()
        {
            if (_aviControl != null)
            {
                _aviControl.Destroy();
                return;
            }

            if (_animatedImage != null)
            {
                ImageAnimator.StopAnimate(_animatedImage, OnFrameChanged);
            }
        }

        #endregion

        #region Animation Controllers

        internal void AnimateImage()
        {
            if (_playingAVI)
            {
                return;
            }

            // _animating makes sure the frame handler is registered only once, even though OnPaint
            // calls this on every repaint.
            if (!_animating)
            {
                ImageAnimator.Animate(_animatedImage, OnFrameChanged);
                _animating = true;
            }
        }

        /// <summary>
        /// ImageAnimator calls this on each frame change, and Invalidate queues the repaint that
        /// draws the new frame.
        /// </summary>
        private void OnFrameChanged(object obj, EventArgs args)
        {
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs args)
        {
            if (_playingAVI)
            {
                return;
            }

            // Animation starts lazily on the first paint, and UpdateFrames moves the bitmap to its
            // current frame before it is drawn unscaled at the top-left corner.
            AnimateImage();
            ImageAnimator.UpdateFrames();
            args.Graphics.DrawImage(_animatedImage, new Point(0, 0));
        }
        #endregion
    }
}
