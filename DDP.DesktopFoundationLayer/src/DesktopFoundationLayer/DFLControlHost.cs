/*
 * Hosts a single inner control inside a border panel and builds that control from a hosted control
 * description. A CreateHostedControl overload first drops any current description and its inner
 * control, raises BeforeControlCreated, and subscribes to the description's ControlReadyToUse. It
 * then creates or accepts the control and passes it to SetupInnerControl for positioning,
 * colouring and optional docking. The fields innerControl, hostedControlDesc and controlAnchored
 * carry that state between calls, so DockInnerControl works before or after a control exists.
 * Change events on the description rebuild the control fill-docked.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Callalor.DDP.DesktopFoundationLayer.DFLActiveXHost;

using Callalor.DDP.DesktopObjects.HostedControls;

using Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation;

namespace Callalor.DDP.DesktopFoundationLayer
{

  public class DFLControlHost : UserControl
  {
    #region Ctor

    public DFLControlHost()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent ();

      // Color.Empty makes the host take its colours from its parent until SetupInnerControl copies
      // the inner control's colours.
      this.BackColor = Color.Empty;
      this.ForeColor = Color.Empty;
    }
    #endregion

    #region DDP 4.x Interface

    /// <summary>
    /// Takes a control the caller already built instead of asking the description. It has no
    /// keepExisting check, so a non-null description always replaces the current one. A null
    /// description only tears down.
    /// </summary>
    public void CreateHostedControl (Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescription hostedControlDescription, Control control)
    {
      if (hostedControlDescription != null)
      {
        // The old description is unhooked before the old control is destroyed. RemoveEventHandlers
        // nulls hostedControlDesc, so DestroyInnerControl then disposes the old control.
        if (hostedControlDesc != null)
        {
          RemoveEventHandlers ();
          DestroyInnerControl ();
        }
        hostedControlDesc = hostedControlDescription;
        if (BeforeControlCreated != null)
          BeforeControlCreated (this, EventArgs.Empty);

        if (hostedControlDesc is IControlDescriptionImpl)
          ((IControlDescriptionImpl)hostedControlDesc).ControlReadyToUse += new ControlReadyToUseEventHandler (Description_ControlReadyToUse);

        if (control != null)
          SetupInnerControl (control);
      }
      else
      {
        RemoveEventHandlers ();
        DestroyInnerControl ();
      }
    }

    /// <summary>
    /// Same as the two-argument overload with dockFillstyle false, so docking depends only on
    /// controlAnchored.
    /// </summary>
    void SetupInnerControl(Control control)
    {
      SetupInnerControl(control, false);
    }

    /// <summary>
    /// Records the control and its size before any docking or anchoring resizes it. With fill style
    /// it is docked and added to the panel here. With controlAnchored, DockInnerControl adds and
    /// sizes it. Otherwise it is hidden and not added to the panel until DockInnerControl(true) is
    /// called.
    /// </summary>
    void SetupInnerControl (Control control, bool dockFillstyle)
    {
      innerControl = control;
      // Captured before DockInnerControl stretches the control to the host's client size, so
      // OriginalControlSize reports the size the control was created with.
      originalControlSize = control.Size;

      //Documentation of ImportControl suggests to always set the control's Location
      control.Location = new System.Drawing.Point (0, 0);

      if (dockFillstyle)
      {
        innerControl.Dock = DockStyle.Fill;
      }
      else if (controlAnchored)
      {
        DockInnerControl(true);
      }

      if (dockFillstyle)
      {
        this.panel.Controls.Add(innerControl);
      }
      //workaround to prevent display crap during initialization

      if (!dockFillstyle && !controlAnchored)
      {
        innerControl.Visible = false;
      }

      //take over the BackColor and ForeColor only if none were explicitly specified for the DFLControlHost
      //but take them hard for the innerControl
      this.BackColor = innerControl.BackColor;
      // Setting these raises OnBackColorChanged and OnForeColorChanged, which push the same
      // colours back to the panel and the inner control.
      this.ForeColor = innerControl.ForeColor;

      // Handlers go onto hostedControlDesc, so this must run after the description has been
      // assigned.
      AddEventHandlers ();

      // IsSubclassOf is strict. A description whose type is exactly HostedURIDescription is not
      // navigated.
      if (hostedControlDesc.GetType().IsSubclassOf( typeof(Callalor.DDP.DesktopObjects.HostedControls.HostedURIDescription) ) )
      {
        ((Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation.DFLHostedURIDescription)hostedControlDesc).Navigate();
      }
    }

    public Size OriginalControlSize
    {
      // Returns (0,0) when no control is hosted, because DestroyInnerControl resets it.
      get {return originalControlSize;}
    }

    public void FocusHostedControl (bool resetAx)
    {
      // resetAx plays no part here; only the inner control, if any, receives focus.
      if (innerControl != null) innerControl.Focus();
    }

    public System.Windows.Forms.Control DetachContainedControl ()
    {
      // The control is only detached, not disposed, and the host no longer references it. The
      // description is forgotten by RemoveEventHandlers.
      RemoveEventHandlers ();
      Control detached = innerControl;
      if (innerControl != null)
        panel.Controls.Remove (innerControl);
      innerControl = null;
      return detached;
    }

    /// <summary>
    /// Check the most important params for COM ProgId and ActiveX buildin DDP4
    /// </summary>
    private static bool CompareHostedControlDescriptions(Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescription desc1, Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescription desc2)
    {
      // The as-casts yield null for descriptions of other kinds, so each pair below matches only
      // when both sides have that kind.
      Callalor.DDP.DesktopObjects.HostedControls.HostedCOMControlDescription hcd1 = desc1 as Callalor.DDP.DesktopObjects.HostedControls.HostedCOMControlDescription;
      Callalor.DDP.DesktopObjects.HostedControls.HostedCOMControlDescription hcd2 = desc2 as Callalor.DDP.DesktopObjects.HostedControls.HostedCOMControlDescription;
      Callalor.DDP.DesktopObjects.HostedControls.HostedUserControlDescription hud1 = desc1 as Callalor.DDP.DesktopObjects.HostedControls.HostedUserControlDescription;
      Callalor.DDP.DesktopObjects.HostedControls.HostedUserControlDescription hud2 = desc2 as Callalor.DDP.DesktopObjects.HostedControls.HostedUserControlDescription;

      // COM descriptions count as the same when their ProgIDs are equal with ordinal string
      // comparison. User control descriptions need both type name and assembly name equal. Any
      // other kind, such as URI descriptions, never matches.
      if (hcd1 != null && hcd2 != null && hcd1.ProgID == hcd2.ProgID)
        return true;
      if (hud1 != null && hud2 != null && hud1.ControlTypeName == hud2.ControlTypeName && hud1.AssemblyName == hud2.AssemblyName)
        return true;

      return false;
    }

    public void CreateHostedControl (Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescription hostedControlDescription, bool keepExisting)
    {
      // Delegates with dockStyleFill false, so layout follows controlAnchored as in
      // SetupInnerControl.
      CreateHostedControl(hostedControlDescription, keepExisting, false);
    }

    /// <summary>
    /// With keepExisting set, a live inner control is reused when the new description matches the
    /// current one per CompareHostedControlDescriptions. For example, two COM descriptions with the
    /// same ProgID return early without rebuilding. Otherwise the old one is unhooked and
    /// destroyed, and the description's CreateControl supplies the new control.
    /// </summary>
    public void CreateHostedControl (Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescription hostedControlDescription, bool keepExisting, bool dockStyleFill)
    {
      if (hostedControlDescription != null)
      {
        if (hostedControlDesc != null)
        {
          if (keepExisting && innerControl != null && CompareHostedControlDescriptions (hostedControlDesc, hostedControlDescription))
            return;

          RemoveEventHandlers ();
          DestroyInnerControl ();
        }
        hostedControlDesc = hostedControlDescription;
        if (BeforeControlCreated != null)
          BeforeControlCreated (this, EventArgs.Empty);

        if (hostedControlDesc is IControlDescriptionImpl)
        {
          ((IControlDescriptionImpl)hostedControlDesc).ControlReadyToUse += new ControlReadyToUseEventHandler (Description_ControlReadyToUse);
        }
        // A null result leaves the host empty. A control may still arrive later through
        // ControlReadyToUse.
        Control control = hostedControlDesc.CreateControl ();
        if (control != null)
          SetupInnerControl (control, dockStyleFill);
      }
      else
      {
        RemoveEventHandlers ();
        DestroyInnerControl ();
      }
    }

    /// <summary>
    /// Equivalent to keepExisting false, so the control is always rebuilt.
    /// </summary>
    public void CreateHostedControl (Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescription hostedControlDescription)
    {
      CreateHostedControl (hostedControlDescription, false);
    }

    /// <summary>
    /// BeforeControlDestroyed fires while innerControl is still reachable, and ControlDestroyed
    /// fires after the fields are cleared. Nothing happens, and no events fire, when no control is
    /// hosted.
    /// </summary>
    public void DestroyInnerControl ()
    {
      if (innerControl != null)
      {
        if (BeforeControlDestroyed != null)
          BeforeControlDestroyed (this, EventArgs.Empty);

        if (panel.Controls.Contains (innerControl))
          panel.Controls.Remove (innerControl);

        // Disposal only happens when no description is held. The replace and clear paths null
        // hostedControlDesc first through RemoveEventHandlers, so those paths dispose the control.
        if (hostedControlDesc == null) // not controlled by manager
          innerControl.Dispose ();

        innerControl = null;
        originalControlSize = new Size (0, 0);

        if (ControlDestroyed != null)
          ControlDestroyed (this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Type equality, not is, means only an exact DFLActiveXHost is unwrapped to its OCX. Derived
    /// hosts are returned as themselves.
    /// </summary>
    public object InnerControl
    {
      get
      {
        if (innerControl == null)
          return null;

        if (innerControl.GetType().Equals(typeof(DFLActiveXHost.DFLActiveXHost)))
          return ((DFLActiveXHost.DFLActiveXHost)innerControl).GetOcx();
        else
          return innerControl;
      }
    }

    /// <summary>
    /// The flag is stored even when no control exists yet, so a later SetupInnerControl applies the
    /// same docking.
    /// </summary>
    public void DockInnerControl (bool dock)
    {
      controlAnchored = dock;
      if (innerControl != null)
      {
        if (dock)
        {
          panel.SuspendLayout ();

          if (innerControl is ContainerControl)
          {
            //With this assignment it behaves exactly the way VB hosted Forms do. (2007-02-01)
            (innerControl as ContainerControl).AutoScaleMode = AutoScaleMode.Inherit;
          }

          // Scales each control at most once with the factor last recorded by ScaleControl, so
          // repeated docking does not compound scaling.
          DoScaleControl (innerControl);

          if (!panel.Controls.Contains (innerControl)) panel.Controls.Add (innerControl);

          innerControl.Location = new System.Drawing.Point (0, 0);
          // Fills the host's client area. The four-side anchor below then keeps it tracking the
          // host as it resizes.
          if (innerControl.Size != this.ClientSize)
            innerControl.Size = this.ClientSize;
          //Things are not displayed because all following code don't work if not visible
          if (!innerControl.Visible) innerControl.Visible = true;

          innerControl.Anchor = AnchorStyles.Top
            | AnchorStyles.Bottom
            | AnchorStyles.Left
            | AnchorStyles.Right;

          // Passing true forces the layout deferred by SuspendLayout to run now.
          panel.ResumeLayout (true);
        }
        else
        {
          // Undocking only clears the anchor. The control keeps its current size, position and
          // parent.
          innerControl.Anchor = AnchorStyles.None;
        }
      }
    }

    public BorderStyle BorderStyle
    {
      get
      {
        // Border style and colour live on the panel, and the host just forwards them.
        return panel.PanelBorderStyle;
      }
      set
      {
        panel.PanelBorderStyle = value;
      }
    }

    public Color BorderColor
    {
      get
      {
        return panel.PanelBorderColor;
      }
      set
      {
        panel.PanelBorderColor = value;
      }
    }

    public new Size Size
    {
      get { return base.Size; }
      set { base.Size = value; }
    }


    #endregion

    #region DDP 3.x Interface for Backward Compatibility

    // CUR2004-368: TO ALLOW MANUAL SCALING
    protected SizeF _scaleFactor = new SizeF(1.0f, 1.0f);
    
    /// <summary>
    /// Returning true lets base scaling reach the child panel and its contents.
    /// </summary>
    protected override bool ScaleChildren
    {
      get
      {
        return true;
      }
    }

    /// <summary>
    /// Remembers the most recent factor so DoScaleControl can apply it to inner controls added
    /// after the form was scaled.
    /// </summary>
    protected override void ScaleControl(SizeF factor, System.Windows.Forms.BoundsSpecified specified)
    {
      _scaleFactor = factor;

      base.ScaleControl(factor, specified);
    }

    /// <summary>
    /// Keys are control hash codes, and entries are never removed. A control that is detached and
    /// hosted again is not scaled a second time.
    /// </summary>
    private readonly Hashtable _scaledControlHashCodes = new Hashtable();    

    private void DoScaleControl(Control control)
    {
      int hashcode = control.GetHashCode();
      if (!_scaledControlHashCodes.ContainsKey(hashcode))
      {
        _scaledControlHashCodes.Add(hashcode, 0);

        control.Scale(_scaleFactor);
      }
    }

    #region Events


    /// <summary>
    /// The ReferenceEquals check ignores a ready notification from a description that has since
    /// been replaced or cleared. It only sets innerControl and raises ControlCreated; it does not
    /// run SetupInnerControl, so panel placement and colours are not applied here.
    /// </summary>
    void Description_ControlReadyToUse (object sender, DFLControlReadyToUseEventArgs args)
    {
      // The handler is one-shot. It unsubscribes from the sender before acting, and a description
      // the host no longer shows does not fire into it.
      if (sender is IControlDescriptionImpl)
        ((IControlDescriptionImpl)sender).ControlReadyToUse -= new ControlReadyToUseEventHandler (Description_ControlReadyToUse);

      if (!object.ReferenceEquals (sender, hostedControlDesc))
        return;

      if (args != null && args.Control != null)
      {
        innerControl = args.Control;

        if (ControlCreated != null)
          ControlCreated (this, EventArgs.Empty);
      }
    }

    /// <summary>
    /// Only the first matching description kind gets handlers. Each handler rebuilds the control
    /// when a property identifying it changes.
    /// </summary>
    void AddEventHandlers ()
    {
      if (hostedControlDesc.GetType().IsSubclassOf (typeof (DesktopObjects.HostedControls.HostedUserControlDescription)))
      {
        ((Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation.DFLHostedUserControlDescription)hostedControlDesc).AssemblyNameChanged += new EventHandler (ControlProperty_Changed);
        ((Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation.DFLHostedUserControlDescription)hostedControlDesc).ControlTypeNameChanged += new EventHandler (ControlProperty_Changed);
      }
      else if (hostedControlDesc.GetType ().IsSubclassOf (typeof (DesktopObjects.HostedControls.HostedCOMControlDescription)))
      {
        ((Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation.DFLHostedCOMControlDescription)hostedControlDesc).ProgIDChanged += new EventHandler (ControlProperty_Changed);
      }
      else if (hostedControlDesc.GetType().IsSubclassOf (typeof (DesktopObjects.HostedControls.HostedURIDescription)))
      {
        ((Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation.DFLHostedURIDescription)hostedControlDesc).UriChanged += new EventHandler (ControlProperty_Changed);
      }
    }

    /// <summary>
    /// Unsubscribes whatever AddEventHandlers attached and then forgets the description. Any code
    /// that still needs hostedControlDesc must run before this.
    /// </summary>
    void RemoveEventHandlers ()
    {
      if (hostedControlDesc == null)
        return;

      if (hostedControlDesc.GetType().IsSubclassOf (typeof (DesktopObjects.HostedControls.HostedUserControlDescription)))
      {
        ((Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation.DFLHostedUserControlDescription)hostedControlDesc).AssemblyNameChanged -= new EventHandler (ControlProperty_Changed);
        ((Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation.DFLHostedUserControlDescription)hostedControlDesc).ControlTypeNameChanged -= new EventHandler (ControlProperty_Changed);
      }
      else if (hostedControlDesc.GetType().IsSubclassOf (typeof (DesktopObjects.HostedControls.HostedCOMControlDescription)))
      {
        ((Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation.DFLHostedCOMControlDescription)hostedControlDesc).ProgIDChanged -= new EventHandler (ControlProperty_Changed);
      }
      else if (hostedControlDesc.GetType().IsSubclassOf (typeof (DesktopObjects.HostedControls.HostedURIDescription)))
      {
        ((Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation.DFLHostedURIDescription)hostedControlDesc).UriChanged -= new EventHandler (ControlProperty_Changed);
      }
      hostedControlDesc = null;
    }

    /// <summary>
    /// Rebuilds from the changed description with keepExisting false, so it is always recreated,
    /// and with fill docking.
    /// </summary>
    void ControlProperty_Changed (object sender, EventArgs args)
    {
      CreateHostedControl (
        (Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescription) sender,
        false, 
        true);
    }
#endregion
    #endregion

    #region Private Members
    /// <summary>
    /// Border panel built in InitializeComponent. It is the parent of the inner control whenever
    /// one is shown.
    /// </summary>
    DFLBorderPanel panel;
    /// <summary>
    /// Hosted control. It may be a DFLActiveXHost, which InnerControl unwraps.
    /// </summary>
    Control   innerControl;
    HostedControlDescription hostedControlDesc;
    /// <summary>
    /// (0,0) when empty. Otherwise the inner control's size as it was when set up.
    /// </summary>
    Size    originalControlSize = new Size (0,0);
    /// <summary>
    /// Set by DockInnerControl and read by SetupInnerControl to decide whether a new control is
    /// anchored to fill the host.
    /// </summary>
    bool    controlAnchored;
    #endregion

    #region Control Designer Components

    private System.ComponentModel.Container components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      // Unhooks the description so its change events no longer reach a disposed host.
      if( disposing )
      {
        RemoveEventHandlers();
        hostedControlDesc = null;
        if( components != null )
          components.Dispose();

      }
      base.Dispose( disposing );
    }

    #region Designer generierter Code

    /// <summary> 
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    void InitializeComponent()
    {
      this.panel = new DFLBorderPanel();
      this.SuspendLayout();
      // 
      // panel
      // 
      this.panel.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
        | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right);
      this.panel.BackColor = System.Drawing.Color.RosyBrown;
      this.panel.ForeColor = System.Drawing.SystemColors.ControlText;
      this.panel.Location = new System.Drawing.Point(0, 0);
      this.panel.Name = "panel";
      this.panel.PanelBorderColor = System.Drawing.SystemColors.ControlDark;
      this.panel.PanelBorderStyle = System.Windows.Forms.BorderStyle.None;
      this.panel.Size = new System.Drawing.Size(136, 144);
      this.panel.TabIndex = 0;
      // 
      // DFLControlHost
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.BackColor = System.Drawing.Color.Yellow;
      this.Controls.Add(this.panel);
      this.Name = "DFLControlHost";
      this.Size = new System.Drawing.Size(136, 144);
      this.ResumeLayout(false);

    }
    #endregion
    #endregion
    #region Events / Properties

    /// <summary>
    /// Occurs after HostedControlDescription is set, before innerControl is created.
    /// </summary>
    public event EventHandler BeforeControlCreated;
    /// <summary>
    /// Occurs after innerControl was created.
    /// </summary>
    public event EventHandler ControlCreated;
    /// <summary>
    /// Occurs after HostedControlDescription is cleared, before innerControl is destroyed.
    /// </summary>
    public event EventHandler BeforeControlDestroyed;
    /// <summary>
    /// Occurs after innerControl was destroyed.
    /// </summary>
    public event EventHandler ControlDestroyed;

    #endregion

    protected override void OnBackColorChanged (EventArgs args)
    {
      base.OnBackColorChanged (args);
      // The panel always mirrors the host's back colour. The inner control is forced to it and
      // repainted.
      this.panel.BackColor = this.BackColor;
      if (this.innerControl != null)
      {
        this.innerControl.BackColor = this.BackColor;
        this.innerControl.Refresh ();
      }
    }

    protected override void OnForeColorChanged(EventArgs args)
    {
      base.OnForeColorChanged (args);
      if (this.innerControl != null)
      {
        this.innerControl.ForeColor = this.ForeColor;
        this.innerControl.Refresh ();
      }
    }

    protected override void OnVisibleChanged (EventArgs args)
    {
      base.OnVisibleChanged (args);

      // Only a host with a visible parent reacts. It then refreshes a URI description on every
      // visibility change, whether showing or hiding.
      if (this.Parent == null)
        return;

      if (!this.Parent.Visible)
        return;

      if (innerControl == null || hostedControlDesc == null)
        return;

      //Refresh HTML if Host becomes visible
      if (hostedControlDesc.GetType().IsSubclassOf( typeof(Callalor.DDP.DesktopObjects.HostedControls.HostedURIDescription) ) )
      {
        ((Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation.DFLHostedURIDescription)hostedControlDesc).Refresh();
      }
    }
  }

  /// <summary>
  /// Carries the finished control from a description's ControlReadyToUse to the host. A null
  /// Control is ignored by Description_ControlReadyToUse.
  /// </summary>
  public class DFLControlReadyToUseEventArgs: EventArgs 
  {
    private readonly Control control;

    public DFLControlReadyToUseEventArgs ( Control control )
    {
      this.control = control;
    }
    public Control Control 
    {
      get { return control; }
    }
  }
}
