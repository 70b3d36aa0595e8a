/*
 * Hosts an ActiveX animation that fills the control, loads a clip with Open and plays it with
 * Play. Teardown runs in two steps. Destroy flips the animation's visibility, and
 * AnimationVisibleChanged keeps pushing it towards hidden until it sees a hidden state.
 * InternalDestroy then closes the animation and disposes this control. Once the animation field is
 * null, Open, Play and Destroy do nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Callalor.DDP.ProgressBar
{
  internal class AVIControl : UserControl
  {
    Axmscomct2Lib.AxAnimation _axAnimation;
    /// <summary>
    /// Set by Destroy and cleared just before InternalDestroy; while it is false, visibility
    /// changes are ignored.
    /// </summary>
    bool _toDestroy;
    /// <summary>
    /// True when Destroy started from a visible animation; a later VisibleChanged that reports it
    /// visible again is then ignored instead of hiding it a second time.
    /// </summary>
    bool _toDestroyAlreadyVisibleControl;

    internal AVIControl()
    {
      _axAnimation = new Axmscomct2Lib.AxAnimation();

      _toDestroy = false;
      _toDestroyAlreadyVisibleControl = false;

      InitializeComponent();

      ((System.ComponentModel.ISupportInitialize) (_axAnimation)).BeginInit();
      //
      // _axAnimation
      //
      _axAnimation.Location = new System.Drawing.Point(0, 0);
      _axAnimation.Dock = System.Windows.Forms.DockStyle.Fill;
      // This handler drives the deferred teardown that Destroy starts.
      _axAnimation.VisibleChanged += new System.EventHandler(AnimationVisibleChanged);
      Controls.Add(_axAnimation);
      ((System.ComponentModel.ISupportInitialize) (_axAnimation)).EndInit();
    }

    private Container components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    #region implementation of internal methods

    #region Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      base.Name = "AVIControl";
    }

    #endregion Designer generated code

    internal void Play()
    {
      if (_axAnimation != null)
        _axAnimation.Play((object) -1, (object) 0, (object) -1);
    }

    private void AnimationVisibleChanged(object sender, System.EventArgs args)
    {
      // after Destroy() was called, actually the control was hide. 
      // After its visibility was changed, we can destroy the animation control itself.
      if (_toDestroy)
      {
        // Example: Destroy on a hidden animation makes it visible. This branch then hides it, and
        // the next VisibleChanged reaches the else branch and destroys it.
        if (_axAnimation.Visible)
        {
          if (_toDestroyAlreadyVisibleControl)
            return;
          _axAnimation.Visible = false;
        } else
        {
          _toDestroy = false;
          InternalDestroy();
        }
      }
    }

    internal void Destroy()
    {
      if (_axAnimation != null)
      {
        _toDestroy = true;
        if (_axAnimation.Visible)
        {
          _toDestroyAlreadyVisibleControl = true;
          _axAnimation.Visible = false;
        } else
        {
          _axAnimation.Visible = true;
        }
      }
    }

    private void InternalDestroy()
    {
      if (_axAnimation != null)
      {
        // Unsubscribed first so that no further visibility change re-enters the teardown.
        _axAnimation.VisibleChanged -= new System.EventHandler(AnimationVisibleChanged);
        _axAnimation.Close();
        _axAnimation = null;
      }
      if (!IsDisposed)
      {
        Dispose(true);
      }
    }

    internal void Open(System.String fileName)
    {
      if (_axAnimation != null)
        _axAnimation.Open(fileName);
    }

    #endregion implementation of internal methods
  }
}
