using System;
using System.ComponentModel;
using System.Windows.Forms;

using Syncfusion.Runtime.Serialization;
using Syncfusion.Windows.Forms.Tools;

using Callalor.DDP.EngineeringDesktop.Exceptions;

namespace Callalor.DDP.EngineeringDesktop
{
	/// <summary>
	/// Wraps the tabbed MDI manager the way ENGDockingManager wraps the docking manager: every
	/// ENG* call reports a failure as SyncFusionException, and the group commands act on the
	/// active document of the MDI container.
	/// </summary>
	public class ENGTabbedMDIManager : TabbedMDIManager
	{
		public ENGTabbedMDIManager(IContainer c)
			: base(c)
		{
		}

		internal void ENGCreateNewHorizontalGroup()
		{
			try
			{
				if (MdiParent != null && MdiParent.ActiveMdiChild != null)
				{
					CreateNewHorizontalGroup(MdiParent.ActiveMdiChild);
				}
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGCreateNewVerticalGroup()
		{
			try
			{
				if (MdiParent != null && MdiParent.ActiveMdiChild != null)
				{
					CreateNewVerticalGroup(MdiParent.ActiveMdiChild);
				}
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal TabHost ENGGetTabHostFromForm(Form form)
		{
			try
			{
				return GetTabHost(form);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal TabPageAdv ENGGetTabPageAdvFromForm(Form form)
		{
			try
			{
				return GetTabPage(form);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGLoadTabGroupStates(AppStateSerializer serializer)
		{
			try
			{
				return LoadTabGroupStates(serializer);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGSaveTabGroupStates(AppStateSerializer serializer)
		{
			try
			{
				return SaveTabGroupStates(serializer);
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal bool ENGLockMDIClientUpdate()
		{
			try
			{
				return LockMDIClientUpdate();
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		internal void ENGUnlockMDIClientUpdate()
		{
			try
			{
				UnlockMDIClientUpdate();
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}

		/// <summary>Shows the text as the tooltip of the form's tab; a form without a tab is left alone.</summary>
		internal void ENGSetTooltip(Form form, string text)
		{
			try
			{
				TabPageAdv page = GetTabPage(form);
				if (page != null)
				{
					page.ToolTipText = text;
				}
			}
			catch (Exception e)
			{
				throw new SyncFusionException(e);
			}
		}
	}
}
