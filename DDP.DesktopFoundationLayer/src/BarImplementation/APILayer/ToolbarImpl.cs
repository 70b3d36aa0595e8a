/*
 * A top-level toolbar that numbers itself through the shared BarOrderCount during PreCreate and
 * exposes that number through IAPIObjectCreateOrder.Order. When toolbars are supported, creation
 * registers it with RegisteredActions and builds its items through the GUI bar manager, and
 * destruction undoes both.
 */
using System;
using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.FoundationObjects.Services;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.DesktopFoundationLayer.DesktopFrameManagerImplementation;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;

namespace Callalor.DDP.BarImplementation.APILayer
{
	public class ToolbarImpl : Toolbar, IAPIObjectCreateOrder, IActionContainerImpl
	{
		protected int _order;

		private DFLDesktopFrameManager _desktopFrameManager = null;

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

		protected override void PreCreate()
		{
			// The increment comes before the read, so the first toolbar created gets order 1 and
			// the next gets 2. The value is taken before base.PreCreate runs.
			BarOrderCount.OrderCount++;
			_order = BarOrderCount.OrderCount;

			base.PreCreate();
		}
		protected override void PostCreate()
        {
            base.PostCreate();

			if( ActionImplSettings.SupportToolbars == true)
			{
				RegisteredActions.GetInstance().RegisterActionContainer(this);

				GetDesktopFrameManager();
				ActionImplCreateHelper.PostCreate(this, _desktopFrameManager.FrameWindow.GuiBarManager);
			}
        }

        protected override void PreDestroy()
        {
            base.PreDestroy();

			// Uses the same SupportToolbars test as PostCreate, so a toolbar created with toolbars
			// off is skipped here as long as the setting has not changed in between.
			if (ActionImplSettings.SupportToolbars == true)
			{
				RegisteredActions.GetInstance().UnregisterActionContainer(this);

				GetDesktopFrameManager();
				ActionImplCreateHelper.PreDestroy(this, _desktopFrameManager.FrameWindow.GuiBarManager);
			}
		}

		int IAPIObjectCreateOrder.Order
		{
			get { return _order; }
		}

		#region IActionContainerImpl Members

		public ActionGroupItem[] GetFlatChildList()
		{
			return ActionImplCreateHelper.GetFlatChildList(SubItems);
		}

		#endregion
	}
}
