/*
 * Wraps an engineering-desktop tool window so that its public operations (activate, show, hide,
 * dock, attach, undock) and its state queries (visible, active, docked, size, location, window
 * state, focus) are passed to an ENGToolWindowCreator. That creator is looked up through the
 * window manager's creator manager, with the control host's creator as a fallback. The constructor
 * connects a control host and fetches the window manager and layout manager services, and every
 * later call depends on both. When creation was delayed and no creator exists yet, the operations
 * first ask the window manager to create the window and then fetch the creator again. The Fired*
 * methods relay creator-side events to the base class unless the window manager suppresses events,
 * and most operations are timed through the performance manager when it is initialized.
 */
#region Using directives

using System;
using System.Diagnostics;

using System.Windows.Forms;
using System.Drawing;

using FnObs = Callalor.DDP.FoundationObjects;
using FnSer = Callalor.DDP.FoundationObjects.Services;
using FnExc = Callalor.DDP.FoundationObjects.Exceptions;
using FnPerf = Callalor.DDP.FoundationObjects.Performance;


using DsObs = Callalor.DDP.DesktopObjects;
using DsSer = Callalor.DDP.DesktopServices;
using WinIf = Callalor.DDP.DesktopObjects.Windows;
using DsMan = Callalor.DDP.DesktopServices.DesktopLayoutManager;
using TwMan = Callalor.DDP.DesktopServices.ToolWindowManager;

using DFL = Callalor.DDP.DesktopFoundationLayer;
using DFLExc = Callalor.DDP.DesktopFoundationLayer.Exceptions;
using EngMan = Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;

using BarIf = Callalor.DDP.BarInterface;
using BarImpl = Callalor.DDP.BarImplementation.APILayer;

using ReNat = Callalor.DDP.BaseUtils.NativeImplementation;

#endregion

namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
   /// <summary>
   /// ENGToolWindow
   /// </summary>
   public class ENGToolWindow : DFL.WindowsImplementation.DFLToolWindow
   {
      #region private member variables
      /// <summary>
      /// When true and no creator is registered, Activate, Show, Dock, Attach and EnforceCreate ask
      /// the window manager to create the window, and GetActiveState reads the stored layout
      /// instead of the live docking state.
      /// </summary>
      private bool m_creationDelayed = false;
      /// <summary>
      /// Assigned once from the window manager in the constructor; every creator lookup for this
      /// window and for dock or attach targets goes through it.
      /// </summary>
      private readonly ENGWindowCreatorManager m_windowCreatorManager;
      /// <summary>
      /// Holds the hosted control's container; its five events stay connected while it is set, and
      /// Destroy or PostDestroy set it back to null.
      /// </summary>
      private ENGToolWindowControlHost m_controlHost = null;
      /// <summary>
      /// Reentry guard for InternalSetSize; it is passed by ref to the placement helper, and the
      /// finally block always resets it.
      /// </summary>
      private bool m_isResizing = false;
      /// <summary>
      /// Guard shared by Activate, Show and Hide: while any one of them runs, a nested call to any
      /// of the three returns at once without doing anything.
      /// </summary>
      private bool m_callRunning = false;
      /// <summary>
      /// True only while FiredToolWindowActivated raises OnToolWindowActivated, so an Activate call
      /// made from those handlers returns instead of driving the creator again.
      /// </summary>
      private bool m_isFiringActivateEvent = false;
      /// <summary>
      /// Holds the last size that InternalCanChangeSize refused during a mouse-driven resize; it is
      /// exposed through ChangedAgainSize.
      /// </summary>
      private Size m_changedAgainSize;

      /// <summary>
      /// Fetched with an "as" cast in the constructor and used everywhere without a null check, so
      /// the service must actually be an ENGWindowManager.
      /// </summary>
      private readonly ENGWindowManager m_windowManager;

      /// <summary>
      /// Watches a native ancestor of the host window for moves; ObserveWindow replaces it, and
      /// PostDestroy unhooks and releases it.
      /// </summary>
      private ENGWindowObserver m_windowObserver;

      /// <summary>
      /// Records which of the two relays, FiredToolWindowActivated or FiredToolWindowHidden, ran
      /// most recently.
      /// </summary>
      internal enum FiredActiveEventType
      {
         Unset, Hidden, Activated
      }

      /// <summary>
      /// Stays Unset until one of those two relays is called for the first time.
      /// </summary>
      private FiredActiveEventType m_lastFiredActiveEventType = FiredActiveEventType.Unset;

      /// <summary>
      /// Used only by GetActiveState, to ask whether the stored layout is finalized or will be
      /// restored.
      /// </summary>
      private readonly EngMan.ENGDesktopLayoutManager m_layoutManager;
      #endregion

      /// <summary>
      /// The order matters: the control host is connected first, then the services are fetched, and
      /// the creator manager is read from the window manager, so the window manager service must
      /// already be registered.
      /// </summary>
      public ENGToolWindow()
         : base()
      {
         // Fills the inherited toolbar field with this window as its owner.
         toolWindowToolBar = new BarImpl.ToolWindowToolBarImpl(this, "ToolWindowToolBar");

         // create control host
         ENGToolWindowControlHost host = new ENGToolWindowControlHost();

         // set external control host
         SetExternalControlHost(host);

         // Both services come from the global service manager; a service of a different type gives
         // null here because of the "as" cast.
         m_windowManager = FnSer.ServiceManager.GetInstance().QueryService(TwMan.ToolWindowManagerService.GUID)
            as ENGWindowManager;

         m_layoutManager = FnSer.ServiceManager.GetInstance().QueryService(DsMan.DesktopLayoutManagerService.GUID)
            as EngMan.ENGDesktopLayoutManager;

         // This dereferences m_windowManager, so the constructor cannot complete unless that
         // lookup produced an ENGWindowManager.
         m_windowCreatorManager = m_windowManager.WindowCreatorManager;

         // Position changes are forwarded to the creator only once the window is created and
         // has a registered creator.
         DefaultPositionChanged += new EventHandler(DefaultPositionHasChanged);
      }

      /// <summary>
      /// Read and write access to the size that InternalCanChangeSize refused last.
      /// </summary>
      internal Size ChangedAgainSize
      {
         get
         {
            return m_changedAgainSize;
         }
         set
         {
            m_changedAgainSize = value;
         }
      }

      /// <summary>
      /// Returns the base class's active flag and bypasses the GetActiveState override; any call
      /// made outside the frame window's startup sequence throws a plain Exception.
      /// </summary>
      internal bool DefaultActiveState
      {
         get
         {
            if (!m_windowManager.ParentFrameWindow.IsInStartUpSequence)
            {
               throw new Exception("This method should be called only from the DDP startup sequence!");
            }
            return base.InternalGetActive();
         }
      }

      /// <summary>
      /// Disconnects the host's events and drops the reference without disposing the host; a second
      /// call does nothing because the host is then null.
      /// </summary>
      internal void Destroy()
      {
         if (m_controlHost != null)
         {
            DisconnectEventHandlers();
            m_controlHost = null;
         }
      }

      /// <summary>
      /// Rebuilds the move observer to fit the current placement: a window shown as a document is
      /// observed through the host's parent, a floating window through the host's grandparent, and
      /// a docked window gets no observer. If no creator is registered, the existing observer is
      /// left unchanged.
      /// </summary>
      internal void ObserveWindow()
      {
         ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);

         if (toolWindowCreator != null)
         {
            // The old observer is always unhooked and released before a new one is chosen, so two
            // observers are never active at the same time.
            if (m_windowObserver != null)
            {
               m_windowObserver.WindowMoved -= new EventHandler(WindowObserverWindowMovedEventHandler);
               m_windowObserver.ReleaseHandle();
               m_windowObserver = null;
            }

            if (toolWindowCreator.DisplayedAsDocumentWindow && toolWindowCreator.DocumentWindow != null)
            {
               Control hostWindow = toolWindowCreator.HostWindow;
               if (hostWindow != null)
               {
                  // A document-displayed window is observed through the native parent of the host
                  // window handle.
                  m_windowObserver = new ENGWindowObserver(ReNat.NativeAPI.GetParent(hostWindow.Handle));
               }
            }
            else if (!toolWindowCreator.Docked)
            {
               Control hostWindow = toolWindowCreator.HostWindow;
               if (hostWindow != null)
               {
                  // A floating window is observed two native levels above the host, which is its
                  // grandparent.
                  m_windowObserver = new ENGWindowObserver(ReNat.NativeAPI.GetParent(ReNat.NativeAPI.GetParent(hostWindow.Handle)));
               }
            }
            else
            {
               // A docked window returns here with no observer, so its moves are reported only
               // through the control host's NotifyLocationChanged event.
               return;
            }

            // The observer is still null here if HostWindow was null, and in that case nothing is
            // hooked.
            if (m_windowObserver != null)
            {
               m_windowObserver.WindowMoved += new EventHandler(WindowObserverWindowMovedEventHandler);
            }
         }
      }

      /// <summary>
      /// Does nothing when no registered creator exists; any failure from the creator is rethrown
      /// wrapped in a DocumentToolWindowException that refers to this window.
      /// </summary>
      internal void AllowDocking(bool dockingAllowed)
      {
         try
         {
            ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);

            if (toolWindowCreator != null)
            {
               toolWindowCreator.AllowDocking(dockingAllowed);
            }
         }
         catch (Exception e)
         {
            throw new DFLExc.DocumentToolWindowException(e,
               "The AllowDocking property for the tool window can not be set.", this);         
         }
      }

      /// <summary>
      /// Disposes and unhooks any previous host before connecting the new one; the constructor is
      /// the only caller, and at that point m_controlHost is still null.
      /// </summary>
      private void SetExternalControlHost(ENGToolWindowControlHost host)
      {
         // clean previous control host
         if (m_controlHost != null)
         {
            DisconnectEventHandlers();
            m_controlHost.Dispose();
         }

         // set new control host
         m_controlHost = host;

         // connect new event handlers
         ConnectEventHandlers();
      }

      /// <summary>
      /// Every Fired* relay checks SuppressEvents first, so while the window manager suppresses
      /// events none of the base events are raised.
      /// </summary>
      internal void FireResize()
      {
         if (m_windowManager.SuppressEvents)
         {
            return;
         }

         OnResize();
      }

      /// <summary>
      /// Records Activated first, even when the rest is skipped. The window is activated only when
      /// a desktop frame manager exists and the MainFrameNonClientArea bit is clear in
      /// DesktopState.
      /// </summary>
      internal void FiredToolWindowActivated()
      {
         m_lastFiredActiveEventType = FiredActiveEventType.Activated;

         DsSer.DesktopFrameManager.IDesktopFrameManager desktopFrameManager =
            m_windowManager.ParentFrameWindow.DesktopFrameManager;

         try
         {
            // The bitwise AND isolates the MainFrameNonClientArea flag; any nonzero result means
            // that flag is set, and then the activation is skipped entirely.
            if (desktopFrameManager != null && 
                (desktopFrameManager.DesktopState & DsSer.DesktopFrameManager.DesktopState.MainFrameNonClientArea) == 0)
            {
               // Calls base.Activate and not the override, so the creator is not asked to activate
               // again while it is reporting an activation.
               base.Activate();

               if (m_windowManager.SuppressEvents)
               {
                  return;
               }

               // The flag makes a reentrant Activate return at once; the finally block clears it
               // on every path, including the early return on suppressed events.
               m_isFiringActivateEvent = true;
               OnToolWindowActivated();
            }
         }
         finally
         {
            m_isFiringActivateEvent = false;
         }
      }

      /// <summary>
      /// Records Hidden and hides the base state even when events are suppressed; only the
      /// OnToolWindowHidden notification is skipped.
      /// </summary>
      internal void FiredToolWindowHidden()
      {
         m_lastFiredActiveEventType = FiredActiveEventType.Hidden;
         base.Hide();
         if (m_windowManager.SuppressEvents)
         {
            return;
         }

         OnToolWindowHidden();
      }

      internal void FiredToolWindowWindowStateChanged()
      {
         if (m_windowManager.SuppressEvents)
         {
            return;
         }

         OnToolWindowStateChanged();
      }

      internal void FiredOnGotFocus()
      {
         if (m_windowManager.SuppressEvents)
         {
            return;
         }

         OnGotFocus();
      }

      internal void FiredOnLostFocus()
      {
         if (m_windowManager.SuppressEvents)
         {
            return;
         }

         OnLostFocus();  
      }

      /// <summary>
      /// Performs the delayed creation only in the Created state and only when no creator is found,
      /// including one still being created on the control host; it uses the same three-argument
      /// call as Dock and Attach.
      /// </summary>
      internal void EnforceCreate()
      {
         if (State == DsObs.DesktopObjectState.Created)
         {
            // get tool window creator
            ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(true);

            // create tool window if it was delayed
            if (toolWindowCreator == null && m_creationDelayed)
            {
               m_windowManager.CreateToolWindowFromDesktopObject(this, this.active, false);
            }
         }
      }

      /// <summary>
      /// Returns null after Destroy or PostDestroy.
      /// </summary>
      internal ENGToolWindowControlHost ControlHost
      {
         get
         {
            return m_controlHost;
         }
      }

      /// <summary>
      /// Set from outside; this class only reads it.
      /// </summary>
      internal bool CreationDelayed
      {
         get
         {
            return m_creationDelayed;
         }
         set
         {
            m_creationDelayed = value;
         }
      }

      internal FiredActiveEventType LastFiredActiveEventType
      {
         get
         {
            return m_lastFiredActiveEventType;
         }
      }

      #region Override public method
      /// <summary>
      /// Activates the window.
      /// </summary>
      public override void Activate()
      {
         // Returns at once if Activate, Show or Hide is already running, or if an activation event
         // is being raised.
         if (m_callRunning || m_isFiringActivateEvent)
         {
            return;
         }
         m_callRunning = true;

         ENGToolWindowCreator twCreator = null;
         bool twCreating = false;
         if (State == DsObs.DesktopObjectState.Created)
         {
            // With checkHost true, a creator that only the control host holds is returned as well,
            // and twCreating is set to true for it.
            twCreator = GetToolWindowCreator(true, out twCreating);
            // This early return comes before the try, so the guard flag has to be cleared by hand
            // here.
            if (twCreator != null && twCreator.IsRunningHide())
            {
               m_callRunning = false;
               return;
            }
         }

         // The start tick is passed to Stop on both the success path and the error path.
         long tstart = 0;

         if (FnPerf.PerformanceManager.IsInitialized)
         {
            tstart = FnPerf.PerformanceManager.GetInstance().Start("EngineeringDesktop", "ToolWindow", "Activate", "");
         }

         try
         {
            // The base state is updated before the creator is driven.
            base.Activate();
            if (State == DsObs.DesktopObjectState.Created)
            {
               if (twCreator == null && m_creationDelayed)
               {
                  m_windowManager.CreateToolWindowFromDesktopObject(this, this.active);

                  twCreator = GetToolWindowCreator(true);
               }

               // A creator that is still being created, known only to the control host, is not
               // activated.
               if (twCreator != null && !twCreating)
               {
                  twCreator.Activate();
               }
            }

            if (FnPerf.PerformanceManager.IsInitialized)
            {
               FnPerf.PerformanceManager.GetInstance().Stop(tstart);
            }
         }
         catch (Exception e)
         {
            if (FnPerf.PerformanceManager.IsInitialized)
            {
               FnPerf.PerformanceManager.GetInstance().Stop(tstart);
            }
            // Any failure is wrapped in an ActivateToolWindowException, after the timer has been
            // stopped; the finally block still clears the guard.
            throw new DFLExc.ActivateToolWindowException(e);
         }
         finally
         {
            m_callRunning = false;
         }
      }

      /// <summary>
      /// Shows the window.
      /// </summary>
      public override void Show()
      {
         // Unlike Activate, Show does not check m_isFiringActivateEvent.
         if (m_callRunning)
         {
            return;
         }
         m_callRunning = true;

         long tstart = 0;

         if (FnPerf.PerformanceManager.IsInitialized)
         {
            tstart = FnPerf.PerformanceManager.GetInstance().Start("EngineeringDesktop", "ToolWindow", "Show", "");
         }

         try
         {
            base.Show();
            if (State == DsObs.DesktopObjectState.Created)
            {
               // boolean to check if create process is running
               bool creating = false;

               // get tool window creator
               ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(true, out creating);

               // create tool window if it was delayed
               if (toolWindowCreator == null && m_creationDelayed)
               {
                  m_windowManager.CreateToolWindowFromDesktopObject(this, this.active);

                  toolWindowCreator = GetToolWindowCreator(true);
               }

               // Same rule as Activate: a creator still being created is left alone, and a freshly
               // created one is shown.
               if (toolWindowCreator != null && !creating)
               {
                  toolWindowCreator.Show(false);
               }
            }

            if (FnPerf.PerformanceManager.IsInitialized)
            {
               FnPerf.PerformanceManager.GetInstance().Stop(tstart);
            }
         }
         catch (Exception e)
         {
            if (FnPerf.PerformanceManager.IsInitialized)
            {
               FnPerf.PerformanceManager.GetInstance().Stop(tstart);
            }
            throw new DFLExc.DocumentToolWindowException(e, "The Tool window can not be shown.", this);
         }
         finally
         {
            m_callRunning = false;
         }
      }

      /// <summary>
      /// Hides the window.
      /// </summary>
      public override void Hide()
      {
         // The timer starts before the reentry check, unlike in Activate and Show.
         long tstart = 0;
         if (FnPerf.PerformanceManager.IsInitialized)
         {
            tstart = FnPerf.PerformanceManager.GetInstance().Start("EngineeringDesktop", "ToolWindow", "Hide", "");
         }

         if (m_callRunning)
         {
            return;
         }
         m_callRunning = true;

         // Hide has no catch clause, so exceptions reach the caller unwrapped; the guard is still
         // cleared by the finally block.
         try
         {
            base.Hide();
            if (State == DsObs.DesktopObjectState.Created)
            {
               // With checkHost false, only a registered creator is hidden, and one still being
               // created on the control host is ignored.
               ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);
               if (toolWindowCreator != null)
               {
                  toolWindowCreator.Hide();
               }
            }
         }
         finally
         {
            m_callRunning = false;
         }

         if (FnPerf.PerformanceManager.IsInitialized)
         {
            FnPerf.PerformanceManager.GetInstance().Stop(tstart);
         }
      }

      /// <summary>
      /// Docks the window.
      /// </summary>
      public override void Dock(WinIf.ToolWindowDockTargetType type, WinIf.WindowDockStyle dockStyle,
         DsObs.DesktopObject target, Size preferredSize)
      {
         // Docking happens only in the Created state; both this window and a tool-window target
         // are created first if their creation was delayed.
         long tstart = 0;

         if (FnPerf.PerformanceManager.IsInitialized)
         {
            tstart = FnPerf.PerformanceManager.GetInstance().Start("EngineeringDesktop", "ToolWindow", "Dock", "");
         }

         try
         {
            if (State == DsObs.DesktopObjectState.Created)
            {
               //get tool window creator
               ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(true);
               ENGToolWindowCreator targetCreator = null;
               //create tool window if it was delayed
               if (toolWindowCreator == null && m_creationDelayed)
               {
                  m_windowManager.CreateToolWindowFromDesktopObject(this, this.active, false);

                  toolWindowCreator = GetToolWindowCreator(true);
               }

               if (toolWindowCreator != null)
               {
                  // The exact type comparison means a target whose type derives from ENGToolWindow
                  // is not resolved here, so targetCreator stays null for it.
                  if (target != null && target.GetType() == typeof(ENGToolWindow))
                  {
                     // For an ENGToolWindow target, a type other than TabGroup only writes a trace
                     // line here; the type itself is passed on unchanged to the creator's Dock.
                     if (type != WinIf.ToolWindowDockTargetType.TabGroup)
                     {
                        // The key is used only in the trace text; without a control host it is an
                        // empty string.
                        string key = m_controlHost != null ? m_controlHost.Key : "";

                        Trace.WriteLine("Toolwindow " + key + ": Dock() called with contradictory parameters! Parameter \"type\" will be ignored! Type " +
                           WinIf.ToolWindowDockTargetType.TabGroup + " will be used instead.");                        
                     }

                     ENGToolWindow targetWindow = target as ENGToolWindow;

                     // The target's creator is looked up directly in the creator manager, without
                     // the control-host fallback used for this window.
                     targetCreator = m_windowCreatorManager.GetToolWindowCreator(targetWindow);

                     if (targetCreator == null && targetWindow.CreationDelayed)
                     {
                        m_windowManager.CreateToolWindowFromDesktopObject(targetWindow, targetWindow.active, false);

                        targetCreator = m_windowCreatorManager.GetToolWindowCreator(targetWindow);
                     }
                  }
                  
                  // targetCreator is null when the target is null or not exactly an ENGToolWindow,
                  // and the creator receives it as null.
                  toolWindowCreator.Dock(type, dockStyle, targetCreator, preferredSize);                  
               }
            }

            if (FnPerf.PerformanceManager.IsInitialized)
            {
               FnPerf.PerformanceManager.GetInstance().Stop(tstart);
            }
         }
         catch (Exception e)
         {
            if (FnPerf.PerformanceManager.IsInitialized)
            {
               FnPerf.PerformanceManager.GetInstance().Stop(tstart);
            }
            throw new DFLExc.DocumentToolWindowException(e, "The Tool window can not be docked.", this);
         }
      }

      /// <summary>
      /// A null target does nothing. A target without a creator is cast to ENGToolWindow, so any
      /// other type fails there, and that failure is wrapped like other errors.
      /// </summary>
      public override void Attach(WinIf.ToolWindow target)
      {
         if (target == null)
         {
            return;
         }

         long tstart = 0;

         if (FnPerf.PerformanceManager.IsInitialized)
         {
            tstart = FnPerf.PerformanceManager.GetInstance().Start("EngineeringDesktop", "ToolWindow", "Attach", "");
         }

         try
         {
            if (State == DsObs.DesktopObjectState.Created)
            {
               //get tool window creator
               ENGToolWindowCreator sourceCreator = GetToolWindowCreator(true);
               ENGToolWindowCreator targetCreator = m_windowCreatorManager.GetToolWindowCreator(target);

               //create tool window if it was delayed
               if (sourceCreator == null && m_creationDelayed)
               {
                  m_windowManager.CreateToolWindowFromDesktopObject(this, this.active, false);

                  sourceCreator = GetToolWindowCreator(true);
               }

               if (targetCreator == null && ((ENGToolWindow)target).CreationDelayed)
               {
                  ENGToolWindow targetWindow = (ENGToolWindow)target;
                  m_windowManager.CreateToolWindowFromDesktopObject(targetWindow, targetWindow.active, false);
                  string key;
                  targetCreator = m_windowCreatorManager.GetToolWindowCreator(target as ENGToolWindow, out key);
               }

               // The attach happens only when both creators exist after the delayed-creation
               // attempts; otherwise the call silently does nothing.
               if (sourceCreator != null && targetCreator != null)
               {
                  sourceCreator.Attach(targetCreator);
               }
            }

            if (FnPerf.PerformanceManager.IsInitialized)
            {
               FnPerf.PerformanceManager.GetInstance().Stop(tstart);
            }
         }
         catch (Exception e)
         {
            if (FnPerf.PerformanceManager.IsInitialized)
            {
               FnPerf.PerformanceManager.GetInstance().Stop(tstart);
            }
            throw new DFLExc.DocumentToolWindowException(e, "The tool window can not be attached.", this);
         }
      }

      /// <summary>
      /// Undocks the window.
      /// </summary>
      public override void Undock()
      {
         // No delayed creation is done here: undocking acts only on a registered creator.
         long tstart = 0;

         if (FnPerf.PerformanceManager.IsInitialized)
         {
            tstart = FnPerf.PerformanceManager.GetInstance().Start("EngineeringDesktop", "ToolWindow", "Undock", "");
         }

         try
         {
            if (State == DsObs.DesktopObjectState.Created)
            {
               ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);
               if (toolWindowCreator != null)
               {
                  toolWindowCreator.Undock();
               }
            }

            if (FnPerf.PerformanceManager.IsInitialized)
            {
               FnPerf.PerformanceManager.GetInstance().Stop(tstart);
            }

         }
         catch (Exception e)
         {
            if (FnPerf.PerformanceManager.IsInitialized)
            {
               FnPerf.PerformanceManager.GetInstance().Stop(tstart);
            }
            throw new DFLExc.DocumentToolWindowException(e, "The tool window can not be undock.", this);
         }
      }

      /// <summary>
      /// Gets the GUI component implementing the tool window.
      /// </summary>
      public override object GetHostedControl()
      {
         // Returns the control host's inner control, or null once the host has been released.
         if (m_controlHost == null)
         {
            return null;
         }
         else
         {
            return m_controlHost.InnerControl;
         }
      }
      #endregion

      /// <summary>
      /// After the base work, the window manager is asked to create the native window at once,
      /// passing the current active flag.
      /// </summary>
      protected override void PostCreate()
      {
         long tstart = 0;

         if (FnPerf.PerformanceManager.IsInitialized)
         {
            tstart = FnPerf.PerformanceManager.GetInstance().Start("EngineeringDesktop", "ToolWindow", "PostCreate", "");
         }

         base.PostCreate();

         m_windowManager.CreateToolWindowFromDesktopObject(this, this.active);

         if (FnPerf.PerformanceManager.IsInitialized)
         {
            FnPerf.PerformanceManager.GetInstance().Stop(tstart);
         }
      }

      /// <summary>
      /// The order is: base teardown, removal from the window manager, release of the move
      /// observer, then unhooking of the host. The host is released without being disposed, the
      /// same as in Destroy.
      /// </summary>
      protected override void PostDestroy()
      {
         long tstart = 0;

         if (FnPerf.PerformanceManager.IsInitialized)
         {
            tstart = FnPerf.PerformanceManager.GetInstance().Start("EngineeringDesktop", "ToolWindow", "PostDestroy", "");
         }

         base.PostDestroy();

         m_windowManager.DestroyToolWindow(this);

         if (m_windowObserver != null)
         {
            m_windowObserver.WindowMoved -= new EventHandler(WindowObserverWindowMovedEventHandler);
            m_windowObserver.ReleaseHandle();
            m_windowObserver = null;
         }

         if (m_controlHost != null)
         {
            DisconnectEventHandlers();
            m_controlHost = null;
         }

         if (FnPerf.PerformanceManager.IsInitialized)
         {
            FnPerf.PerformanceManager.GetInstance().Stop(tstart);
         }
      }

      #region Event Handlers


      /// <summary>
      /// Requires m_controlHost to be non-null; it links the host's five lifecycle and location
      /// events to the base class's On* notifications.
      /// </summary>
      private void ConnectEventHandlers()
      {
         // when hosted control is created
         m_controlHost.ControlCreated += new EventHandler(ControlHost_ControlCreated);               

         // when hosted control is destroyed
         m_controlHost.ControlDestroyed += new EventHandler(ControlHost_ControlDestroyed);

         // when hosted control will be created
         m_controlHost.BeforeControlCreated += new EventHandler(ControlHost_BeforeControlCreated);

         // when hosted control will be destroyed
         m_controlHost.BeforeControlDestroyed += new EventHandler(ControlHost_BeforeControlDestroyed);

         // when the location of the control host is changed
         m_controlHost.NotifyLocationChanged += new EventHandler(ControlHost_LocationChanged);
      }

      /// <summary>
      /// The removal works with new delegate instances because delegate equality compares target
      /// and method, so each line removes the handler that ConnectEventHandlers added.
      /// </summary>
      private void DisconnectEventHandlers()
      {
         // when hosted control is created
         m_controlHost.ControlCreated -= new EventHandler(ControlHost_ControlCreated);

         // when hosted control is destroyed
         m_controlHost.ControlDestroyed -= new EventHandler(ControlHost_ControlDestroyed);

         // when hosted control will be created
         m_controlHost.BeforeControlCreated -= new EventHandler(ControlHost_BeforeControlCreated);

         // when hosted control will be destroyed
         m_controlHost.BeforeControlDestroyed -= new EventHandler(ControlHost_BeforeControlDestroyed);

         // when the location of the control host is changed
         m_controlHost.NotifyLocationChanged -= new EventHandler(ControlHost_LocationChanged);
      }
      #endregion

      #region Override protected methods

      /// <summary>
      /// Visibility always comes from the creator manager, even when no creator exists for this
      /// window.
      /// </summary>
      protected override bool InternalGetVisible()
      {
         return m_windowCreatorManager.GetVisibleStateForToolWindow(this);
      }

      /// <summary>
      /// Only Created windows use the corrected state from GetActiveState; in every other state the
      /// stored base value is returned.
      /// </summary>
      protected override bool InternalGetActive()
      {
         if (this.State == DsObs.DesktopObjectState.Created)
         {
            return GetActiveState();
         }
         return base.InternalGetActive();
      }

      /// <summary>
      /// Reports false when no registered creator exists.
      /// </summary>
      protected override bool InternalGetDocked()
      {
         bool docked = false;

         ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);

         if (toolWindowCreator != null)
         {
            docked = toolWindowCreator.Docked;
         }

         return docked;
      }

      /// <summary>
      /// Falls back to the stored size field when there is no creator, or when the placement helper
      /// returns Size.Empty.
      /// </summary>
      protected override Size InternalGetSize()
      {
         Size toolWindowSize = size;

         ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);

         if (toolWindowCreator != null)
         {
            toolWindowSize = toolWindowCreator.ToolWindowPlacementHelper.InternalGetSizeHelper();

            if (toolWindowSize == Size.Empty)
            {
               toolWindowSize = size;
            }
         }

         return toolWindowSize;
      }

      /// <summary>
      /// Refuses a size change while the host is inside its own size-change handling and the left
      /// mouse button is down, and remembers the requested size so it can be read later.
      /// </summary>
      protected override bool InternalCanChangeSize(Size s)
      {
         if (m_controlHost != null && m_controlHost.InOnSizeChanged && ReNat.NativeAPIHelper.IsLButtonDown())
         {
            m_changedAgainSize = s;            
            return false;
         }
         return true;
      }

      /// <summary>
      /// Only the outermost call forwards the size to the placement helper; a nested call sees
      /// m_isResizing set and does nothing.
      /// </summary>
      protected override void InternalSetSize(Size toolWindowSize)
      {
         try
         {
            if (!m_isResizing)
            {
               m_isResizing = true;

               ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);

               if (toolWindowCreator != null)
               {
                  toolWindowCreator.ToolWindowPlacementHelper.InternalSetSizeHelper(toolWindowSize, ref m_isResizing);
               }
            }
         }
         finally
         {
            m_isResizing = false;
         }
      }

      /// <summary>
      /// Uses the stored location field when there is no creator; otherwise the placement helper's
      /// value is returned as it is, with no empty-value fallback as in InternalGetSize.
      /// </summary>
      protected override Point InternalGetLocation()
      {
         Point toolWindowLocation = location;

         ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);

         if (toolWindowCreator != null)
         {
            toolWindowLocation = toolWindowCreator.ToolWindowPlacementHelper.InternalGetLocationHelper();
         }

         return toolWindowLocation;
      }

      /// <summary>
      /// Does nothing when there is no registered creator.
      /// </summary>
      protected override void InternalSetLocation(Point mylocation)
      {
         ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);

         if (toolWindowCreator != null)
         {
            toolWindowCreator.ToolWindowPlacementHelper.InternalSetLocationHelper(mylocation);
         }
      }

      /// <summary>
      /// Reports Hidden when there is no registered creator.
      /// </summary>
      protected override WinIf.ToolWindowState InternalGetWindowState()
      {
         WinIf.ToolWindowState toolWindowState = WinIf.ToolWindowState.Hidden;

         ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);

         if (toolWindowCreator != null)
         {
             toolWindowState = toolWindowCreator.WindowState;
         }
         return toolWindowState;
      }

      /// <summary>
      /// The requested state only switches docking: Normal allows it and any other state forbids
      /// it. The state is not stored here.
      /// </summary>
      protected override void InternalSetWindowState(WinIf.ToolWindowState newState)
      {
         AllowDocking(newState == WinIf.ToolWindowState.Normal);
      }

      /// <summary>
      /// True only when the focused creator's Window is this very instance, by reference.
      /// </summary>
      protected override bool InternalGetContainsFocus()
      {
         bool containsFocus = false;

         ENGWindowCreator windowCreator = m_windowCreatorManager.GetFocusedWindowCreator();

         if (windowCreator != null)
         {
            containsFocus = windowCreator.Window == this;
         }

         return containsFocus;
      }
      #endregion

      #region Public Interface
      /// <summary>
      /// Obtains the ToolbarManager interface.
      /// </summary>
      public override BarIf.IBarGUIManager GetToolWindowToolbarManager()
      {
         // Returns null unless a registered creator exists and its HostWindow is an
         // ENGToolWindowControlHost; that host may create the bar manager on demand.
         ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);

         if (toolWindowCreator == null)
         {
            return null;
         }
         else
         {
            ENGToolWindowControlHost controlHost = toolWindowCreator.HostWindow as ENGToolWindowControlHost;

            if (controlHost == null)
            {
               return null;
            }
            else
            {
               return controlHost.GetOrCreateBarManager();
            }
         }
      }
      #endregion

      #region Private Methods
      /// <summary>
      /// Subscribed in the constructor; it has an effect only in the Created state and only when a
      /// registered creator exists.
      /// </summary>
      private void DefaultPositionHasChanged(object sender, EventArgs e)
      {
         // the operations will only performed if  the state  of the object is in the DSL - cycle created
         if (this.State == DsObs.DesktopObjectState.Created)
         {
            // Get tool window creator
            ENGToolWindowCreator toolWindowCreator = GetToolWindowCreator(false);

            // if tool window creator exists proceed with handling the default position change event
            if (toolWindowCreator != null)
            {
               toolWindowCreator.DefaultPositionHasChanged();
            }
         }
      }
      #endregion

      #region Event Handlers
      void ControlHost_ControlCreated(object sender, EventArgs args)
      {
         OnHostedControlCreated();
      }

      void ControlHost_ControlDestroyed(object sender, EventArgs args)
      {
         OnHostedControlDestroyed();
      }

      void ControlHost_BeforeControlCreated(object sender, EventArgs args)
      {
         OnBeforeHostedControlCreate();
      }

      void ControlHost_BeforeControlDestroyed(object sender, EventArgs args)
      {
         OnBeforeHostedControlDestroy();
      }

      void ControlHost_LocationChanged(object sender, EventArgs args)
      {
         OnLocationChanged();
      }

      /// <summary>
      /// Moves seen by the native observer raise the same location notification as moves of the
      /// control host.
      /// </summary>
      void WindowObserverWindowMovedEventHandler(object sender, EventArgs args)
      {
         OnLocationChanged();
      }
      #endregion

      #region Private Methods

      /// <summary>
      /// calculates the real ActiveState of the tool window to overcome bugs in tool window layouting
      /// </summary>
      private bool GetActiveState()
      {
         // Starts from the base flag and replaces it in one of two cases: with the live dock
         // visibility, or with the stored layout state.
         bool result = base.InternalGetActive();

         string toolWindowKey = DFL.DFLUtils.GetWindowKey(this);

         ENGToolWindowCreator aToolWindowCreator = GetToolWindowCreator(true);

         // With a creator, including one still being created, and a finalized layout, the live
         // dock visibility replaces the base flag, but only if docking is enabled for the window;
         // otherwise the base flag stays.
         if (aToolWindowCreator != null && m_layoutManager.IsToolWindowFinalized(toolWindowKey, false))
         {
            if (m_windowManager.DockingManager.ENGGetEnableDocking(aToolWindowCreator.ToolWindow))
            {
               result = m_windowManager.DockingManager.ENGGetDockVisibility(aToolWindowCreator.ToolWindow);

            }
         }
         else if (aToolWindowCreator == null && m_creationDelayed)
         {
            toolWindowKey = DFL.DFLUtils.GetWindowKey(this);

            bool isInStartupLayout;
            // With no creator and a delayed creation, the stored active flag is used only when the
            // window is in the startup layout and will be restored; otherwise the base flag is
            // returned.
            bool isActive = m_layoutManager.IsToolWindowActive(toolWindowKey, out isInStartupLayout);

            if (isInStartupLayout && m_layoutManager.WillToolWindowBeRestored(toolWindowKey))
            {
               result = isActive;
            }
         }

         return result;
      }

      /// <summary>
      /// Gets the creator for the tool window which have a control host. 
      /// If the tool window has no control host just the creator is returned.
      /// </summary>
      /// <param name="checkHost">
      /// Sets whethe the <paramref name="creating"/> bool or only the creator should be returned.
      /// </param>
      /// <returns>
      /// If the <paramref name="creating"/> bool is true the creator will return also if it is in a create proccess.
      /// </returns>
      private ENGToolWindowCreator GetToolWindowCreator(bool checkHost)
      {
         // The creating flag is computed as usual and then discarded.
         bool dummy = false;
         return GetToolWindowCreator(checkHost, out dummy);
      }

      /// <summary>
      /// Gets the creator for the tool window which have a control host. 
      /// If the tool window has no control host just the creator is returned.
      /// </summary>
      /// <param name="checkHost">
      /// Sets whethe the <paramref name="creating"/> bool or only the creator should be returned.
      /// </param>
      /// <param name="creating">
      /// Sets whether the control host creating process was initiated.
      /// </param>
      /// <returns>
      /// If the <paramref name="creating"/> bool is true the creator will return also if it is in a create proccess.
      /// </returns>
      private ENGToolWindowCreator GetToolWindowCreator(bool checkHost, out bool creating)
      {
         // Outcomes: with registered creator R, R is returned and creating is false. With no R but
         // a host-held creator L, creating is true, and L is returned when checkHost is true,
         // otherwise null. With neither, the result is null and creating is false.
         ENGToolWindowCreator toolWindowCreator = m_windowCreatorManager.GetToolWindowCreator(this);
      
         ENGToolWindowCreator lokalCreator = null;

         // The fallback is read only when the manager has no entry and a control host is still
         // attached.
         if (toolWindowCreator == null && m_controlHost != null)
         {
            lokalCreator = m_controlHost.ToolWindowCreator;
         }

         if (toolWindowCreator == null && lokalCreator != null)
         {
            creating = true;
         }
         else
         {
            creating = false;
         }


         if (toolWindowCreator == null)
         {
            if (checkHost)
            {
               return lokalCreator;
            }
         }

         return toolWindowCreator;
      }
      #endregion
   }
}
