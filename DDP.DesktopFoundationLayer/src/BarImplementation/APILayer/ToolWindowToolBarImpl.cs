/*
 * Connects a toolbar that lives on a tool window to the frame's GUI bar manager. PostCreate hooks
 * the parent ToolWindow's activation event. When toolbars are supported, it also registers this
 * container with RegisteredActions and has ActionImplCreateHelper build its items. Each later
 * activation asks the bar manager to create the tool-window toolbar again, and PreDestroy mirrors
 * these steps. The frame manager is looked up once and cached for all of them.
 */
using System;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.FoundationObjects;
using Callalor.DDP.DesktopServices;
using Callalor.DDP.DesktopObjects.Windows;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.BarInterface;

namespace Callalor.DDP.BarImplementation.APILayer
{
	public class ToolWindowToolBarImpl : ToolWindowToolbar, IActionContainerImpl
	{
		private DFLDesktopFrameManager _desktopFrameManager = null;

		public ToolWindowToolBarImpl(DesktopObject parent, string name) : base(parent, name) { }

		/// <summary>
		/// Fills the cache on the first call. It throws if the service is missing or is not a
		/// DFLDesktopFrameManager, so callers can dereference the field afterwards.
		/// </summary>
		private void GetDesktopFrameManager()
		{
			if (_desktopFrameManager == null)
			{
				_desktopFrameManager = ServiceManager.GetInstance().QueryService(DesktopFrameManagerService.GUID)
					as DFLDesktopFrameManager;

				if (_desktopFrameManager == null)
				{
					throw new NullReferenceException("The Desktop frame manager service is null.");
				}
			}
		}

		protected override void PostCreate()
		{
			base.PostCreate();

			ToolWindow toolWindow = Parent as ToolWindow;

			if (toolWindow != null)
			{
				// The handler is subscribed before the SupportToolbars check, so it is attached
				// even when toolbars are off; in that case it returns without doing anything.
				toolWindow.ToolWindowActivated += new ToolWindowActivatedEventHandler(HandleToolWindowActivated);
			}

            if (ActionImplSettings.SupportToolbars == false)
                return;

            RegisteredActions.GetInstance().RegisterActionContainer(this);

            // Create all of the toolbar items for the toolbar
            GetDesktopFrameManager();
            ActionImplCreateHelper.PostCreate(this, _desktopFrameManager.FrameWindow.GuiBarManager);
		}

		private void HandleToolWindowActivated(DesktopObject sender, EventArgs args)
		{
			if (ActionImplSettings.SupportToolbars == false)
				return;

			GetDesktopFrameManager();

			IActionCreator gbm = _desktopFrameManager.FrameWindow.GuiBarManager;
			gbm.CreateToolWindowToolbar(this);
		}

		protected override void PreDestroy()
		{
			base.PreDestroy();

			ToolWindow toolWindow = Parent as ToolWindow;

			if (toolWindow != null)
			{
				// A new delegate over the same target and method compares equal, so this removes
				// the one added in PostCreate.
				toolWindow.ToolWindowActivated -= new ToolWindowActivatedEventHandler(HandleToolWindowActivated);
			}

			if (ActionImplSettings.SupportToolbars == false)
				return;

            RegisteredActions.GetInstance().UnregisterActionContainer(this);

            GetDesktopFrameManager();
			ActionImplCreateHelper.PreDestroy(this, _desktopFrameManager.FrameWindow.GuiBarManager);
		}

		#region IActionContainerImpl Members

		ActionGroupItem[] IActionContainerImpl.GetFlatChildList()
		{
			return ActionImplCreateHelper.GetFlatChildList(SubItems);
		}

		#endregion
	}
}
