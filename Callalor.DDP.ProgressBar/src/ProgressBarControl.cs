/*
 * Hosts three label-and-bar pairs, an optional animation and a cancel button in a user control
 * whose setters may be called from any thread. Each setter first asks CheckInvalidUI, which runs
 * on the synchronization context captured in the constructor. When the control has no handle, is
 * disposed or was cancelled, the value goes into a string-keyed cache; otherwise it is applied on
 * that context through Send or CallDelegateFunction. ApplyCachedValues replays the cache once the
 * handle exists, and increments made meanwhile are counted per bar and added on the next
 * increment. Layout stacks the visible controls below the animation in a fixed order.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Reflection;

using Callalor.DDP.FoundationObjects;           // For GUIDs.
using Callalor.DDP.DesktopServices;             // For animation helper.
using Callalor.DDP.FoundationObjects.Localization;

namespace Callalor.DDP.ProgressBar
{
  /// <summary>
  /// Summary description for ProgressBarControl.
  /// </summary>
  internal class ProgressBarControl : UserControl
  {
    // PUBLIC FIELDS

    public const int PROGRESS_BAR_COUNT = 3;

    // PRIVATE FIELDS

    // animation size and position
    private const int ANIMATION_HEIGHT = 50;
    /// <summary>
    /// Fallback animation size, used when AutoResizeAnimationContainer is off instead of measuring
    /// the animation's bitmap.
    /// </summary>
    private const int ANIMATION_WIDTH = 500;

    // control size and position
    private const int LEFT_POS         = 16;
    /// <summary>
    /// PROGRESSBAR_TOP and PROGRESSBAR_Y_OFFSET give the initial tops 24, 88 and 152 for the three
    /// label-and-bar pairs; PositionControls later restacks them.
    /// </summary>
    private const int PROGRESSBAR_TOP  = 24;
    private const int BASE_HEIGHT      = 0;
    /// <summary>
    /// Padding: SetControlHeight adds twice this value around the animation, and SetControlPos adds
    /// it once above the cancel button.
    /// </summary>
    private const int BUFFER           = 5;
    private const int LABEL1_TOP       = 0;
    /// <summary>
    /// Height budgeted for each visible label, bar or cancel button in SetControlHeight.
    /// </summary>
    private const int ITEM_HEIGHT      = 17;
    private const int PROGRESSBAR_Y_OFFSET = 64;

    // Synchronization with controls thread
    private readonly SynchronizationContext _threadsSynchContext;
  
    // controls
    private AnimationControl _animationControl;
    /// <summary>
    /// Values set while the UI cannot take them, keyed by a property name plus bar index such as
    /// "BarValue2", or by "Title" and "Cancel" alone; a later write to a key replaces the earlier
    /// value, and no entry is ever removed.
    /// </summary>
    private readonly Hashtable _cache;
    private readonly Label[] _label;
    /// <summary>
    /// Each entry is also cast to Control, and in IncrementBar to System.Windows.Forms.ProgressBar,
    /// so the bar types stored here must be both.
    /// </summary>
    private readonly IInternalProgressBar[] _progressBar;

    // cancel button
    private Button _cancel;
    /// <summary>
    /// Set by the cancel button. While it is true, CheckInvalidUI reports the UI as invalid, so
    /// later updates go to the cache or the missed-step counters.
    /// </summary>
    private bool _cancelled;

    // layout attributes

    private ProgressBarControlProperties _controlProperties;

    // form text
    private string _text;

    // private mutex to control thread access (at the same time) to properties.
    private readonly Mutex _progressBarDialogMutex;

    // putting increments here while the dialog is not visible.
    private readonly int[] _missedSteps;

    // PUBLIC METHODS

    #region Delegates

    // Helper delegates

    private delegate void IncrementBarDelegate(System.Windows.Forms.ProgressBar bar);
    /// <summary>
    /// Signatures for the methods handed to CallDelegateFunction, which calls them with
    /// DynamicInvoke; the object[] passed there must match these parameter lists in order and type.
    /// </summary>
    private delegate void CancelDelegate(bool cancel);
    private delegate void ConfigureBarDelegate(BarProperties properties, IInternalProgressBar bar);
    private delegate void SetBarTextDelegate(IInternalProgressBar bar, string text);
    private delegate void SetBarValueDelegate(IInternalProgressBar bar, int val);

    #endregion

    #region Property validation strings

    /// <summary>
    /// Cache key prefixes. GetPropertyText appends the bar index, and ApplyCachedValues rebuilds
    /// the same keys, so both sides must use these names.
    /// </summary>
    private const string TxtBarProperty = "BarProperty";
    private const string TxtBarText = "BarText";
    private const string TxtBarValue = "BarValue";
    private const string TxtLabelBackColor = "LabelBackColor";
    private const string TxtLabelForeColor = "LabelForeColor";
    private const string TxtLabelValue = "LabelValue";
    private const string TxtTitle = "Title";
    private const string TxtCancel = "Cancel";

    #endregion

    /// <summary>
    /// Gets and sets the title on the progress bar dialog.  Only sets the property if before
    /// the control is visible, otherwise ignores call.
    /// </summary>
    public string Title
    {
      get
      {
        // Reads _text, which is written only on the path that applies the title directly; a title
        // that goes into the cache does not change it.
        _progressBarDialogMutex.WaitOne();
        string text = _text;
        _progressBarDialogMutex.ReleaseMutex();
        return text;
      }

      set
      {
        try
        {
          // No handle, disposed or cancelled: keep the title for ApplyCachedValues instead of
          // setting the form text.
          if (CheckInvalidUI())
            UpdateCache(TxtTitle, value);
          else
          {
            // SetTitle changes the text only when the parent is a Form with a handle.
            SetTitle(value);
            _progressBarDialogMutex.WaitOne();
            _text = value;
            _progressBarDialogMutex.ReleaseMutex();
          }
        }
        catch (Exception)
        {
          _progressBarDialogMutex.ReleaseMutex();
          throw;
        }
      }
    }

    /// <summary>
    /// Simulates clicking the cancel button, but does not close the dialog.
    /// </summary>
    public void DoCancel()
    {
      // Nothing happens while the button is hidden. The click runs CancelClickEventHandler, which
      // disables the button, sets IsCancelled and raises CancelClicked.
      if (_cancel.Visible) 
      {
        _cancel.PerformClick();
      }
    }

    /// <summary>
    /// Runs Close on the captured context and skips it once the control has no handle or is
    /// disposed; if that context can no longer run the delegate, the failure is only traced.
    /// </summary>
    public void DoClose()
    {
      if (Thread.CurrentThread.IsAlive)
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            if ( !IsHandleCreated || IsDisposed ) return;
            Close();
          }, null);
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      }
    }

    /// <summary>
    /// Gets and sets whether the cancel button on the dialog is enabled.  Only
    /// sets the property if the dialog is not visible, otherwise caches property.
    /// </summary>
    public bool Cancel
    {
      get
      {
        // Reports false whenever CheckInvalidUI reports an invalid UI, without reading the button
        // at all.
        _progressBarDialogMutex.WaitOne();
        bool cancel = false;
        if (!CheckInvalidUI())
          cancel = GetCancel();
        _progressBarDialogMutex.ReleaseMutex();
        return cancel;
      }
      set 
      {
        // Unlike CheckInvalidUI, this test ignores _cancelled, so after a cancel the value still
        // goes straight to the button.
        if ( !IsHandleCreated || IsDisposed )
          UpdateCache(TxtCancel, value);
        else
        {
          SetCancel(value);
        }
      }
    }

  #region Property accessors

    /// <summary>
    /// Used to set the properties of the progress bar.
    /// </summary>
    public void Config(BarProperties[] bars)
    {
      // Applies the settings directly on the calling thread, bypassing the cache and the
      // synchronization context. The bars array must hold at least PROGRESS_BAR_COUNT entries, and
      // ConfigureBar resets each bar to its MinValue.
      for (int i = 0; i < PROGRESS_BAR_COUNT; i++)
      {
        ConfigureBar(bars[i], _progressBar[i]);
      }
    }

    public void SetProperties(int index, BarProperties data)
    {
      // Key such as "BarProperty1". While the UI is invalid, the whole BarProperties object is
      // cached and later replayed by ApplyCachedValues.
      string key = GetPropertyText(TxtBarProperty, index);
      if (CheckInvalidUI())
        UpdateCache(key, data);
      else
        CallDelegateFunction(new ConfigureBarDelegate(ConfigureBar), new object[] {data, _progressBar[index]}, "Error setting ProgressBar Properties"); 
    }

    internal Color GetBackgroundColor(int index)
    {
      Label myBar;
      // Only the label reference is read under the lock. The color is fetched on the UI context by
      // GetLabelBackgroundColor, which yields Color.Empty while the control has no handle.
      lock ( _label )
      {
        myBar = _label[index];
      }
      return GetLabelBackgroundColor(myBar);
    }

    internal void SetBackgroundColor(int index, Color color)
    {
      SetBackGroundLabelHelper(color, index);
    }

    internal Color GetForegroundColor(int index)
    {
      return GetLabelForegroundColor(_label[index]);
    }

    internal void SetForegroundColor(int index, Color data)
    {
      SetForeGroundLabelHelper(data, index);
    }

    internal void SetMyBarValue(int index, int value)
    {
      SetBarValueHelper(value, index);
    }

    /// <summary>
    /// Text for a bar in marquee mode is dropped, not cached.
    /// </summary>
    internal void SetBarText(int index, string text)
    {
      // Progress bar is in marquee mode.
      if (_progressBar[index].IsMarquee)
        return;

      SetBarTextHelper(text, index);
    }

    internal void SetLabel(int index, string text)
    {
      SetLabelValueHelper(text, index);
    }

    /// <summary>
    /// Adds one step to a bar. While the UI is invalid or the bar is disposed, the step is only
    /// counted in _missedSteps. The next increment on a live bar first adds the counted steps, then
    /// performs its own step. Example: value 10, Step 2 and 3 missed steps give 10 + 3*2 = 16, and
    /// the step makes it 18.
    /// </summary>
    internal void IncrementBar(int index)
    {
      lock (_progressBar)
      {
        // Marquee bars have no value to step, so their increments are neither applied nor counted.
        if (_progressBar[index].IsMarquee)
          return;
      }

      try
      {
        if ( !CheckInvalidUI() )
        {
          Control bar;
          lock (_progressBar) 
          {
            bar = (Control) _progressBar[index];
          }
            
          if ( bar != null && !bar.IsDisposed )
          {
            lock (_missedSteps)
            {
              // Add missed steps to current value.
              if (_missedSteps[index] > 0)
              {
                int missedSteps = _missedSteps[index];
                _missedSteps[index] = 0;
              
                // GetBarValue reads the current value on the UI context and returns 0 if the
                // control has no handle.
                int value = GetBarValue(bar as IInternalProgressBar)  + missedSteps * ((System.Windows.Forms.ProgressBar) bar).Step;
                // Goes through SetBarValueHelper, so this value may itself be cached if the UI has
                // turned invalid in the meantime.
                SetMyBarValue(index, value);
                _missedSteps[index] = 0;
              }

              // The delegate type selects the static IncrementBar(ProgressBar) overload, not this
              // method, and that overload runs on the UI context.
              CallDelegateFunction(new IncrementBarDelegate(IncrementBar), new object[] {bar}, "Error setting ProgressBar value");
            }
          }
          else
          {
            lock (_missedSteps)
            {
              _missedSteps[index]++;
            }
          }
        }
        else
        {
          lock (_missedSteps)
          {
            _missedSteps[index]++;
          }
        }
      }
      catch (Exception e)
      {
        // Wraps every failure here, including the InvalidPropertyException that
        // CallDelegateFunction throws.
        throw new InvalidOperationException("Error incrementing ProgressBar", e);
      }
    }

  #endregion

    /// <summary>
    /// Stops the animation and drops the reference. Later calls return at once, and the layout
    /// methods then treat the dialog as having no animation.
    /// </summary>
    internal void DestroyAnimation()
    {
      if ( _animationControl == null )
        return;

      lock( _animationControl )
      {
        _animationControl.DestroyAnimation();
      }
      _animationControl = null;
    }

    public bool IsCancelled
    {
      get
      {
        return _cancelled;
      }
      set
      {
        _cancelled = value;
      }
    }
    
    public event EventHandler CancelClicked;

    /// <summary>
    /// Creates the labels, the optional animation and the bars, replays cached values, hooks the
    /// cancel click and lays everything out through ConfigureDialog. The context current on the
    /// constructing thread is captured here, and every later Send targets it, so this should be the
    /// thread that owns the control.
    /// </summary>
    public ProgressBarControl( ProgressBarControlProperties properties )
    {
      _cache = new Hashtable();
      _label = new Label[PROGRESS_BAR_COUNT];
      _progressBar = new IInternalProgressBar[PROGRESS_BAR_COUNT];
      // A named mutex, so every instance, and any process in the session that opens this name,
      // uses the same operating-system object. Here it guards _text and the Cancel getter.
      _progressBarDialogMutex = new Mutex(false, "ProgressDialogMutex");
      _missedSteps = new int[PROGRESS_BAR_COUNT];
      
      // Get synchronization context of thread the dialog is being created on
      _threadsSynchContext = SynchronizationContext.Current;

      for (int i = 0; i < PROGRESS_BAR_COUNT; i++)
      {
        _label[i] = new Label();
      }
       
      // Creates the cancel button and sets the 456 by 224 default size that the layout code starts
      // from.
      InitializeComponent();
      
      // create controls
      int top = PROGRESSBAR_TOP;
      const int taborder = 6;
      for (int i = 0; i < PROGRESS_BAR_COUNT; i++)
      {
        // label
        _label[i].Anchor = AnchorStyles.Top | 
                           AnchorStyles.Left | 
                           AnchorStyles.Right;
        _label[i].ForeColor = SystemColors.ControlText;
        _label[i].Location = new Point(0, top);
        top += PROGRESSBAR_Y_OFFSET;
        _label[i].Name = "_label" + i;
        // Each label is 456 wide; the bars copy this width, this height plus one, and the label's
        // anchor.
        _label[i].Size = new Size(456, 16);
        _label[i].TabIndex = taborder + i;
        _label[i].Text = string.Empty;
        _label[i].TextAlign = ContentAlignment.MiddleLeft;
        
        // Custom paint draws the background and ellipsis-trimmed text; see
        // OnProgressBarLabelPaint.
        _label[i].Paint += new PaintEventHandler(OnProgressBarLabelPaint);
        Controls.Add(_label[i]);
      }

      int animationHeight = 0;
     
      // No animation is created when the path is empty or the file is missing. _animationControl
      // then stays null, which the layout methods check for.
      if (!string.IsNullOrEmpty(properties.AnimationPath) && File.Exists(properties.AnimationPath))
      {  
        // set up animation
        _animationControl = new AnimationControl(properties.AnimationPath);
        _animationControl.Top = BASE_HEIGHT;
        
        int animationDefaultHeight = 0, animationDefaultWidth = 0;

        // With auto-resize, the size comes from the animation's bitmap. If AnimationHelper cannot
        // open the file, both values stay 0 and the animation takes no space.
        if (properties.AutoResizeAnimationContainer)
        {
          AnimationHelper animationHelper = new AnimationHelper();
          if (animationHelper.Open(properties.AnimationPath))
          {
            animationDefaultHeight = animationHelper.BitmapSize.Height;
            animationDefaultWidth = animationHelper.BitmapSize.Width;
          }
          animationHelper.Close();
        }
        else
        {
          animationDefaultHeight = ANIMATION_HEIGHT;
          animationDefaultWidth = ANIMATION_WIDTH;
        }

        _animationControl.Height = animationDefaultHeight;
        _animationControl.Width = animationDefaultWidth;

        // The control is widened to fit the animation plus LEFT_POS. Example: a 500-wide animation
        // with WindowWidth 400 gives Width 516; with WindowWidth 600 the width stays 600.
        if ((_animationControl.Width + LEFT_POS) > properties.WindowWidth)
        {
          Width = _animationControl.Width + LEFT_POS;
        }
        else
        {
          Width = properties.WindowWidth;
        }

        if (_animationControl.Height > Height)
        {
          Height = _animationControl.Height;
        }

        animationHeight = _animationControl.Height;

        switch (properties.AnimationContainerAlignment)
        {
          case Alignment.Center:
          {
            // Example: Width 516 and an animation 500 wide give Left = 258 - 250 = 8. An alignment
            // value not listed here leaves Left unchanged.
            _animationControl.Left = Width/2 - _animationControl.Width/2;
            break;
          }
          case Alignment.Left:
          {
            _animationControl.Left = LEFT_POS;
            break;
          }
          case Alignment.Right:
          {
            _animationControl.Left = Width - _animationControl.Width;
            break;
          }
        }
        Controls.Add(_animationControl);
        // start animation
        _animationControl.Visible = true;
      }

      top = PROGRESSBAR_TOP;
      // progress bar
      for (int i = 0; i < PROGRESS_BAR_COUNT; i++)
      {
        // True when Major is above 5, or Major is 5 with Minor 1; for example 6.0 and 5.1 pass,
        // while 5.0 and 4.x do not. Only repeating bars depend on it: they get the marquee
        // InternalProgressBar when it is true and RepeatingProgressBar otherwise.
        bool isXPCompatible = Environment.OSVersion.Version.Major > 4 && 
            ( Environment.OSVersion.Version.Major > 5 || Environment.OSVersion.Version.Minor == 1);

        if ( isXPCompatible || !properties.BarRepeating[i] )
        {
          InternalProgressBar progressBar = new InternalProgressBar(properties.BarRepeating[i]);
          _progressBar[i] = progressBar;
          
          // If this is marquee, start it now according to the repeat setting.
          if (properties.BarRepeating[i])
            progressBar.StartMarquee(properties.BarRepeatRate[i]);
        }
        else
        {
          _progressBar[i] = new RepeatingProgressBar(properties.BarRepeatRate[i]);
        }

        // Bars are shifted down by the animation height here, but PositionControls later sets
        // their final tops anyway.
        _progressBar[i].Top = top + animationHeight;
        top += PROGRESSBAR_Y_OFFSET;
        _progressBar[i].Left = _label[i].Left;
        _progressBar[i].Size = new Size(_label[i].Size.Width, _label[i].Size.Height + 1); 
        _progressBar[i].Anchor = _label[i].Anchor;
        Controls.Add((Control)_progressBar[i]);
      }

    
      // Every replay path checks the handle on the UI context, so values take effect only once a
      // handle exists; OnHandleCreated replays the cache again for that reason.
      ApplyCachedValues();
    
      // update
      _cancel.Click += new EventHandler(CancelClickEventHandler);

      // configure
      ConfigureDialog(properties);
    }

    /// <summary>
    /// Method that gets called after the handle to the control has been created. 
    /// </summary>
    /// <param name="args">The event argument.</param>
    protected override void OnHandleCreated(EventArgs args)
    {
      base.OnHandleCreated(args);
      // The cache is never cleared, so every handle creation reapplies the last cached value for
      // each key.
      ApplyCachedValues(); // In case values were set before this was created
    }

    /// <summary>
    /// Replays cached entries in three passes: first bar properties, label text and label colors;
    /// then bar text and bar values; then title and cancel state. Bar properties come before values
    /// because ConfigureBar resets CurrentValue to MinValue and would otherwise wipe a replayed
    /// value. Null entries are skipped.
    /// </summary>
    void ApplyCachedValues()
    {
      for (int i = 0; i < PROGRESS_BAR_COUNT; i++)
      {
        string key = GetPropertyText(TxtBarProperty, i);
        if (_cache[key] != null)
          CallDelegateFunction(
            new ConfigureBarDelegate(ConfigureBar), 
            new object[] { _cache[key] as BarProperties, _progressBar[i] }, 
            "Error setting ProgressBar cached properties"); 
        if (_cache[TxtLabelValue + i] != null)
          SetLabelText(_label[i], _cache[TxtLabelValue + i] as string);
        if (_cache[TxtLabelForeColor + i] != null)
          SetLabelForegroundColor(_label[i], (Color)_cache[TxtLabelForeColor + i]);
        if (_cache[TxtLabelBackColor + i] != null)
          SetLabelBackgroundColor(_label[i], (Color)_cache[TxtLabelBackColor + i]);
      }
      for (int i = 0; i < PROGRESS_BAR_COUNT; i++)
      {
        if (_cache[TxtBarText + i] != null)
          CallDelegateFunction(
            new SetBarTextDelegate(SetBarText), 
            new object[]{_progressBar[i], _cache[TxtBarText + i] as string},
            "Error setting ProgressBar cached properties"); 
        if (_cache[TxtBarValue + i] != null)
          CallDelegateFunction(
            new SetBarValueDelegate(SetBarValue), 
            new object[] { _progressBar[i], (int) _cache[TxtBarValue + i] }, 
            "Error setting ProgressBar cached properties");
      }
      if (_cache[TxtTitle] != null)
        SetTitle(_cache[TxtTitle] as string);
      if (_cache[TxtCancel] != null)
        CallDelegateFunction(
          new CancelDelegate(SetCancel), 
          new object[] { (bool) _cache[TxtCancel] }, 
          "Error setting ProgressBar cached properties"); 
    }

    /// <summary>
    /// The newest value for a key always wins.
    /// </summary>
    private void UpdateCache(string key, object item)
    {
      if (_cache.Contains(key)) 
        _cache[key] = item;
      else
        _cache.Add(key, item);
    }

    /// <summary>
    /// Determines on the UI thread whether the control cannot be updated,
    /// i.e. has no handle, is disposed or was cancelled.
    /// </summary>
    private bool CheckInvalidUI()
    {
      // Starts as invalid, so if the context can no longer run the delegate, callers cache instead
      // of updating. Send blocks until the check has run on the UI context.
      bool guiInvalid = true;
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            guiInvalid = !IsHandleCreated || IsDisposed || _cancelled;
          }, null);
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      }
      return guiInvalid;
    }

    #region Layout Methods

    /// <summary>
    /// Shows or hides each component from the properties, sets the width, and only then derives
    /// height and positions. _controlProperties must be set before SetControlHeight, SetControlPos
    /// and IsControlVisible run, since they read it.
    /// </summary>
    private void ConfigureDialog(ProgressBarControlProperties properties)
    {
      
      // show components 
      for (int i=0; i<PROGRESS_BAR_COUNT; i++)
      {
        _label[i].Visible = properties.ShowLabel[i];
        _progressBar[i].Visible = properties.ShowBar[i];
      }

      _cancel.Visible = properties.ShowCancelButton;

      // set size of dialog
      Width = _animationControl != null ? Math.Max(properties.WindowWidth, _animationControl.Width + LEFT_POS) : properties.WindowWidth;

      // calculate control height and positions later
      _controlProperties = properties;

      // position them
      if ( _cancel.Visible )
      {
        // The cancel text comes from the assembly's resources, and the culture-change handler
        // keeps it current. The handler is attached only when the button is shown, and Close
        // detaches it.
        ResourceManager rm = new ResourceManager("Callalor.DDP.ProgressBar.ProgressBarResources", Assembly.GetExecutingAssembly());
        _cancel.Text = rm.GetString(TxtCancel);

        GlobalResourceManager.GetInstance().UICultureChanged +=new UICultureChangedHandler(UICultureChanged);
      }

      SetControlHeight();

      PositionControls();
    }

    /// <summary>
    /// Reloads the localized cancel button text when the UI culture changes.
    /// </summary>
    private void UICultureChanged(object sender, UICultureChangedEventArgs args)
    {
      // Repeats the resource lookup from ConfigureDialog for the new culture.
      if (_cancel != null)
      {
        ResourceManager rm = new ResourceManager("Callalor.DDP.ProgressBar.ProgressBarResources", Assembly.GetExecutingAssembly());
        _cancel.Text = rm.GetString(TxtCancel);
      }
    }

    private void PositionControls()
    {
      // Order matters here: each top is derived from the control before it, so pairs are placed
      // from first to last and the cancel button comes after bar 2.
      for (int i=0; i<PROGRESS_BAR_COUNT; i++)
      {
        SetControlPos(_label[i]);
        SetControlPos((Control) _progressBar[i]);
      }
      SetControlPos(_cancel);
    }

    /// <summary>
    /// Height is ITEM_HEIGHT per visible label, bar or button, plus 2*BUFFER, plus the animation
    /// height when there is one. Example: all six controls and the button shown with a 50-high
    /// animation give 7*17 + 50 + 10 = 179; without the animation, 129.
    /// </summary>
    private void SetControlHeight()
    {
      int numControls = 0;
      for (int i=0; i<PROGRESS_BAR_COUNT; i++)
      {
        if (_controlProperties.ShowBar[i]) numControls += 1;
        if (_controlProperties.ShowLabel[i]) numControls += 1;
      }
      if (_controlProperties.ShowCancelButton) numControls += 1;

      int animationHeight;

      if (_animationControl != null)
      {
        animationHeight = _animationControl.Height + 2 * BUFFER;
      }
      else
      {
        animationHeight = 2 * BUFFER;
      }

      Height = numControls*ITEM_HEIGHT + animationHeight;
    }

    /// <summary>
    /// Walks back through GetPreceedingControl until it finds a visible control, then places this
    /// one directly below it, with BUFFER extra for the cancel button. Reaching the animation puts
    /// the control under it; reaching the start with no animation puts it at top 0. Example: with
    /// label 1 hidden, bar 1 sits right under bar 0.
    /// </summary>
    private void SetControlPos(Control control)
    {
      Control preceeding = control;
      do 
      {
        preceeding = GetPreceedingControl(preceeding);
        // The second test matters: with no animation, a null predecessor would otherwise equal
        // _animationControl.
        if (preceeding == _animationControl && _animationControl != null)
        {
          control.Top = _animationControl.Height + _animationControl.Top;
          return;
        }

        if (preceeding == null) 
        {
          control.Top = 0;
          return;
        }
      } 
      while (!IsControlVisible(preceeding));

      if (control == _cancel)
        control.Top = preceeding.Top + preceeding.Height + BUFFER;
      else
        control.Top = preceeding.Top + preceeding.Height;
    }

    /// <summary>
    /// Fixed order: the animation, then the label and bar for each index, then the cancel button
    /// after bar 2. Label 0 maps to the animation, which may be null; controls outside this order
    /// also give null.
    /// </summary>
    private Control GetPreceedingControl(Control control)
    {
      if (control == _label[0])
        return _animationControl;
      
      for (int i=0; i<PROGRESS_BAR_COUNT; i++)
      {
        if (control == _progressBar[i])
          return _label[i];
        if (i > 0 && control == _label[i])
        {
          if (_progressBar[i-1] != null)
            return _progressBar[i-1] as Control;
          else
            return _label[i-1];
        }
      }
      if (control == _cancel && _progressBar[2] != null)
        return _progressBar[2] as Control;
      return null;
    }

    /// <summary>
    /// Uses the configured flags rather than Control.Visible; the animation always counts as
    /// visible.
    /// </summary>
    private bool IsControlVisible(Control control)
    {
      if (control == _animationControl)
        return true;
      for (int i=0; i<PROGRESS_BAR_COUNT; i++)
      {
        if (control == _label[i])
          return _controlProperties.ShowLabel[i];
        else if (control == _progressBar[i])
          return _controlProperties.ShowBar[i];
      }
      return (control == _cancel && _controlProperties.ShowCancelButton);
    }

  #region Clean-up code
    /// <summary>
    /// Closes the parent only when its type is exactly Form, not a subclass, then detaches the
    /// culture and click handlers. Removing a newly built delegate works because delegates compare
    /// by target and method.
    /// </summary>
    public void Close()
    {
      if (Parent != null && Parent.GetType() == typeof(Form))
        ((Form)Parent).Close();
      GlobalResourceManager.GetInstance().UICultureChanged -= new UICultureChangedHandler(UICultureChanged);
      _cancel.Click -= new EventHandler(CancelClickEventHandler);
    }

    #endregion
    #endregion

    /// <summary>
    /// Sets range and step and resets CurrentValue to MinValue, so reconfiguring a bar discards its
    /// progress. Mode picks which of value, percentage or string is shown; an unlisted mode leaves
    /// the display flags as they were.
    /// </summary>
    private static void ConfigureBar(BarProperties properties, IInternalProgressBar bar)
    {
      bar.MaximumValue = properties.MaxValue;              
      bar.MinimumValue = properties.MinValue;             
      bar.Step = properties.Increment;                
      bar.CurrentValue = properties.MinValue;              
        
      switch ( properties.Mode ) 
      {
        case BarMode.Numeric:
        {
          bar.ShowPercentage = false;
          bar.ShowValue = true;          
          bar.ShowString = false;
          break;
        }

        case BarMode.Percentage:
        {
          bar.ShowPercentage = true;
          bar.ShowValue = false;          
          bar.ShowString = false;        
          break;
        }

        case BarMode.String:
        {
          bar.ShowPercentage = false;
          bar.ShowValue = false;         
          bar.ShowString = true;         
          break;
        }

        case BarMode.None:
        {
          bar.ShowPercentage = false;
          bar.ShowValue = false;
          bar.ShowString = false;
          break;
        }
        default:
          break;
      }
    }

    // PRIVATE METHODS
    #region Event driven methods
    private void CancelClickEventHandler(object sender, EventArgs args)
    {
      // From here on, CheckInvalidUI treats the control as invalid, so later updates are cached or
      // counted.
      _cancel.Enabled = false;
      _cancelled = true;

      if (CancelClicked != null)
        CancelClicked(this, EventArgs.Empty);
    }
    
    #endregion

    /// <summary>
    /// Applied synchronously on the UI context and skipped while this control has no handle; the
    /// choice to cache is made earlier by the callers.
    /// </summary>
    private void SetLabelBackgroundColor(Control label, Color color)
    {
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            if ( IsHandleCreated)   label.BackColor = color;
          }, null);
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      }
    }


    #region Helper Set/Get

    /// <summary>
    /// Returns Color.Empty when the handle is missing or the context cannot run the delegate.
    /// </summary>
    internal Color GetLabelBackgroundColor( Label label )
    {
      Color color = Color.Empty;
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            if ( IsHandleCreated ) color = label.BackColor;
          }, null );
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      }
      return color;
    }

    private void SetLabelForegroundColor(Control label, Color color)
    {
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            if ( IsHandleCreated ) label.ForeColor = color;
          }, null);
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      } 
    }

    private Color GetLabelForegroundColor(Control label)
    {
      Color color = Color.Empty;
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            if ( IsHandleCreated ) color = label.ForeColor;
          }, null );
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      }
      return color;
    }
    
    private void SetLabelText(Control label, string text)
    {
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            if ( IsHandleCreated ) label.Text = text;
          }, null);
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      }
    }

    /// <summary>
    /// Checks the button's own handle, not this control's.
    /// </summary>
    private void SetCancel(bool cancel)
    {
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            if (_cancel.IsHandleCreated) _cancel.Enabled = cancel;
          }, null);
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      }
    }

    // GET CANCEL
    private bool GetCancel()
    {
      // Defaults to false when the button has no handle or the context cannot run the delegate.
      bool cancel = false;
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
             if (_cancel.IsHandleCreated) cancel = _cancel.Enabled;
          }, null);
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      }
      return cancel;
    }

    /// <summary>
    /// The title is the text of the hosting Form; with any other kind of parent, nothing changes.
    /// </summary>
    private void SetTitle(string text)
    {
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            Form parent = Parent as Form;
            if ( parent != null && parent.IsHandleCreated ) parent.Text = text;
          }, null);
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      }
    }

    /// <summary>
    /// Checks the UI again and drops the text, without caching it, if the UI has turned invalid.
    /// </summary>
    private void SetBarText(IInternalProgressBar bar, string text)
    {
      if ( bar != null && !CheckInvalidUI() )
       bar.ProgressText = text;
    }

    /// <summary>
    /// Increments bar's value by one step.  If the bar has reached its max
    /// value, the progress bar is refreshed (repainted) and if visible is 
    /// displayed.
    /// </summary>
    /// <param name="bar">The bar whose value is to be incremented.</param>
    private static void IncrementBar(System.Windows.Forms.ProgressBar bar)
    {
      if ( bar == null || bar.IsDisposed ) return;
      
      // PerformStep adds Step and stops at Maximum.
      bar.PerformStep();
      
      if (bar.Value == bar.Maximum)
      {
        bar.Invalidate(); // otherwise repeating progress bars do not do the full ball amount
      }
    }
    
    /// <summary>
    /// Returns without effect for a null, disposed or handleless bar. For a bar that is not
    /// marquee, val simply becomes CurrentValue.
    /// </summary>
    private static void SetBarValue(IInternalProgressBar bar, int val)
    {
      // Method is not always called on the UI thread.
      if ( bar == null || ((Control) bar).IsDisposed || !((Control) bar).IsHandleCreated ) return;
      
      // Always need to change the value.
      if (bar.IsMarquee)
      {
        // Turn off marquee when value = 0
        if (val == 0) 
        {
          bar.StopMarquee();
        }
        else
        {
          // While turning marquee on, we need to specify the frequency that
          // it should repeat.  We will just pass the frequency in directly
          // through the value.
          bar.StartMarquee(val);
        }
      }
      else
      {
        bar.CurrentValue = val;
      }
    }

    /// <summary>
    /// Returns 0 when this control has no handle, and IncrementBar then uses that as the base for
    /// missed steps.
    /// </summary>
    private int GetBarValue(IInternalProgressBar bar)
    {
      int barValue = 0;
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            if ( IsHandleCreated ) barValue  = bar.CurrentValue;
          }, null);
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
      }
      return barValue;
    }

    #endregion

    #region Designer code

    /// <summary>
    /// The cancel button starts at 176,192; SetControlPos later sets its top, and its horizontal
    /// position stays as set here.
    /// </summary>
    private void InitializeComponent()
    {
      _cancel = new Button();
      SuspendLayout();
      // 
      // _cancel
      // 
      _cancel.Anchor = AnchorStyles.Bottom;
      _cancel.FlatStyle = FlatStyle.System;
      _cancel.Location = new Point(176, 192);
      _cancel.Name = "Cancel";
      _cancel.Size = new Size(104, 24);
      _cancel.TabIndex = 0;
      _cancel.Text = "&Cancel";
      // 
      // ProgressBarControl
      // 
      Name = "ProgressBarControl";
      Size = new Size(456, 224);
      Controls.Add(_cancel);
      ResumeLayout(false);
    }

    #endregion
    /// <summary>
    /// Fills the clip rectangle with the label's back color, then draws the text itself. MiddleLeft
    /// labels get vertical centring and ellipsis trimming; any other alignment draws the text
    /// unformatted into the clip rectangle.
    /// </summary>
    private static void OnProgressBarLabelPaint(object sender, PaintEventArgs e)
    {
      Label label = sender as Label;

      // Make sure we can get the label and that the paint event is even necessary.

      if (label == null) return;
      
      // This "background" code was changed to address several flicker issues
      // found while showing the firmware download progress bar.
      using (Brush brush = new SolidBrush(label.BackColor))
      {
        // Draw the background of the label
        e.Graphics.FillRectangle(brush, e.ClipRectangle);
      }
      switch (label.TextAlign)
      {
        case ContentAlignment.MiddleLeft:
        {
          StringFormat format = new StringFormat(StringFormat.GenericDefault);
          format.LineAlignment = StringAlignment.Center;
          format.Trimming = StringTrimming.EllipsisCharacter;

          // Stop the text from going off the bottom of the control by
          // scooting it up a little.
          int scooch = label.ClientSize.Height - label.Font.Height;
          // Example: client height 16 and font height 13 give scooch 3, so the text rectangle
          // starts 1 pixel lower and is 13 high. A font taller than the label gives a negative
          // scooch and a taller rectangle.
          Rectangle rect = new Rectangle(
            label.ClientRectangle.Left,
            label.ClientRectangle.Top + scooch/2,
            label.ClientRectangle.Width,
            label.ClientRectangle.Height - scooch);

          using (SolidBrush brush = new SolidBrush(label.ForeColor))
          {
            e.Graphics.DrawString(
              label.Text,
              label.Font,
              brush,
              rect,
              format);
          }
          break;
        }
        default:
        {
          using (SolidBrush brush = new SolidBrush(label.ForeColor))
          {
            e.Graphics.DrawString(
              label.Text,
              label.Font,
              brush,
              e.ClipRectangle);
          }
          break;
        }
      }
    }



    /// <summary>
    /// Adds a backcolor item to the cache to be set the next time the invoke method is called
    /// </summary>
    /// <param name="value">The color to set</param>
    /// <param name="index">The index of the progress bar you want to set</param>
    private void SetBackGroundLabelHelper(Color value, int index)
    {
      // CheckInvalidUI decides whether the color is cached for ApplyCachedValues or applied at
      // once.
      string key = GetPropertyText(TxtLabelBackColor, index);
      if (CheckInvalidUI())
        UpdateCache(key, value);
      else
      {
        Label bar;
        lock ( _label )
        {
          bar = _label[index];
        }
        SetLabelBackgroundColor(bar, value);
      }
    }
    /// <summary>
    /// Adds a foreground item to the cache to be set teh next time the invoke method is called
    /// </summary>
    /// <param name="value">The color to set</param>
    /// <param name="index">The index of the progress bar you want to set</param>
    private void SetForeGroundLabelHelper(Color value, int index)
    {
      string key = GetPropertyText(TxtLabelForeColor, index);
      if (CheckInvalidUI())
        UpdateCache(key, value);
      else
      {
        Label bar;
        lock ( _label )
        {
          bar = _label[index];
        }
        SetLabelForegroundColor(bar, value);
      }
    }
    /// <summary>
    /// Adds a item to be set on the next invoke cycle
    /// </summary>
    /// <param name="value">the value to set the progress bar to</param>
    /// <param name="index">The index of the progress bar to set</param>
    private void SetBarValueHelper(int value, int index)
    {
      // Key such as "BarValue0". During replay, a cached value is applied after any cached
      // BarProperties, so the reset in ConfigureBar does not overwrite it.
      string key = GetPropertyText(TxtBarValue, index);
      if (CheckInvalidUI())
        UpdateCache(key, value);
      else
        CallDelegateFunction(new SetBarValueDelegate(SetBarValue), 
          new object[] { _progressBar[index], value }, 
          "Error Setting ProgressBar Value");
    }

    /// <summary>
    /// Runs del with par on the captured context and waits for it. It does nothing once the control
    /// is disposed or before it has a handle, and it refreshes the whole control after each call. A
    /// lost context is only traced; any other exception, including the TargetInvocationException
    /// that DynamicInvoke wraps around errors from del, becomes an InvalidPropertyException
    /// carrying errortext.
    /// </summary>
    private void CallDelegateFunction(Delegate del, object[] par, string errortext)
    {
      if ( Thread.CurrentThread.IsAlive )
      {
        try
        {
          _threadsSynchContext.Send( delegate(Object o)
          {
            if ( IsDisposed || !IsHandleCreated ) return;
            del.DynamicInvoke(par);
            Refresh(); // added to deal with lockup of UI on aborting firmware downloads
          }, null);
        }
        catch ( InvalidAsynchronousStateException ) { Trace.WriteLine("ProgressBar -> Control already disposed -> Method cannot be executed"); }
        catch (Exception e) { throw new InvalidPropertyException(errortext, e); }
      }
    }

    /// <summary>
    /// Adds a string to be set as the progress bar's text on the next iteration of invoking.
    /// </summary>
    /// <param name="value">The text to be set as the progress bar's value</param>
    /// <param name="index">The index of the progress bar to set</param>
    private void SetBarTextHelper(string value, int index)
    {
      string key = GetPropertyText(TxtBarText, index);

      // A missing bar also sends the text to the cache.
      if (CheckInvalidUI() || _progressBar[index] == null)
        UpdateCache(key, value);
      else
        CallDelegateFunction(new SetBarTextDelegate(SetBarText), 
          new object[] { _progressBar[index], value }, 
          "Error setting ProgressBar Text");
    }

    /// <summary>
    /// Adds a string to be set as the progress bar's Label's text on the next iteration.
    /// </summary>
    /// <param name="value">The value to be set to the progress barr's label</param>
    /// <param name="index">The index of the progress bar to set</param>
    private void SetLabelValueHelper(string value, int index)
    {
      string key = GetPropertyText(TxtLabelValue, index);
      Label bar = _label[index];

      if (CheckInvalidUI())
        UpdateCache(key, value);
      else
        SetLabelText(bar, value);
    }

    /// <summary>
    /// Example: ("LabelValue", 2) gives "LabelValue2". ApplyCachedValues concatenates the same way,
    /// so the keys match.
    /// </summary>
    private static string GetPropertyText(string baseText, int index)
    {
      return baseText + index;
    }
  }
}
