/*
 * Abstract base for the objects that create and manage the form of a desktop window object. The
 * constructor takes the frame window and layout manager from the service manager. Subclasses
 * override the empty Destroy, Activate and CreateHostedControl methods and the ToolWindow or
 * DocumentWindow accessors.
 */
using System;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopServices.DesktopLayoutManager;
using Callalor.DDP.FoundationObjects.Exceptions;
using Callalor.DDP.DesktopServices.DocumentWindowManager;
using Callalor.DDP.DesktopFoundationLayer;
using Callalor.DDP.BaseUtils.NativeImplementation;
using Callalor.DDP.DesktopObjects.HostedControls;
using Callalor.DDP.DesktopObjects.References;
using Callalor.DDP.DesktopObjects.Events;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopFoundationLayer.Exceptions;
using Callalor.DDP.EngineeringDesktop.FrameWindow;
using Callalor.DDP.EngineeringDesktop.DesktopLayoutManagerImplementation;
using Syncfusion.Windows.Forms.Tools;
using System.Windows.Forms;
using System.Resources;
namespace Callalor.DDP.EngineeringDesktop.WindowsImplementation
{
	internal abstract class ENGWindowCreator
	{
		#region Properties

		protected ENGFrameWindow _frameWindow;

		protected ENGDesktopLayoutManager _layoutManager;

		private string _key;

		// associated desktopobject
		protected Window _window;

		#endregion // Properties

		#region Methods

		internal ENGWindowCreator()
		{
			// _frameWindow stays null when the frame manager service is missing or not an
			// ENGDesktopFrameManager, and the layout manager cast leaves null in the same way.
			ENGDesktopFrameManager fMgr = FoundationObjects.Services.ServiceManager.GetInstance().QueryService( DesktopFrameManagerService.GUID ) as ENGDesktopFrameManager;

			if( fMgr != null )
				_frameWindow                = fMgr.FrameWindow as ENGFrameWindow;
			
			_layoutManager              = FoundationObjects.Services.ServiceManager.GetInstance().QueryService( DesktopLayoutManagerService.GUID ) as ENGDesktopLayoutManager;
		}

		internal virtual void Destroy()
		{
		}
		
		internal virtual void Activate()
		{
		}

		internal virtual void CreateHostedControl()
		{
		}

		#endregion Methods
		
		#region Accessors
		/// <summary>
		/// The base getter returns null and the setter throws, so a tool window can be assigned
		/// only through a subclass that overrides it.
		/// </summary>
		internal virtual ENGToolWindowControlHost ToolWindow
		{
			get
			{
				return null;
			}
			set
			{
				throw new FoundationObjects.Exceptions.NotImplementedException("ENGWindowCreator.ToolWindow set");
			}
		}

		internal virtual ENGDocumentWindowControlHost DocumentWindow
		{
			get
			{
				return null;
			}
			set
			{
				throw new FoundationObjects.Exceptions.NotImplementedException("ENGWindowCreator.DOcumentWindow set");
			}
		}

		/// <summary>
		/// ENGDocumentWindowCreator copies this value to the form and into layout info as the
		/// access path.
		/// </summary>
		internal string Key
		{
			get
			{
				return _key;
			}
			set
			{
				_key = value;
			}
		}

		internal Window Window
		{
			get
			{
				return _window;
			}
			set
			{
				_window = value;
			}
		}
		#endregion Accesors
	}
}
