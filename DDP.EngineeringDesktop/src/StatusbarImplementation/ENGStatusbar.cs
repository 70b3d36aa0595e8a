using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Statusbar;
using Callalor.DDP.DesktopFoundationLayer.StatusbarImplementation;
using Callalor.DDP.EngineeringDesktop.FrameWindow;

namespace Callalor.DDP.EngineeringDesktop.StatusbarImplementation
{
	#region ENGStatusbar
	/// <summary>
	/// A status bar of a desktop object pool, shown in the status strip of its frame window: once
	/// created, each of its panels gets a label there with the text of its panel description; the
	/// labels go away again when the status bar is destroyed.
	/// </summary>
	public class ENGStatusbar : Statusbar
	{
		private ENGFrameWindow _parentWindow;

		public ENGStatusbar() : base()
		{
		}

		/// <summary>
		/// The frame window whose status strip shows this status bar; set by ENGFactory.
		/// </summary>
		public ENGFrameWindow ParentWindow
		{
			get { return _parentWindow; }
			set { _parentWindow = value; }
		}

		protected override void PostCreate()
		{
			base.PostCreate();
			ShowPanels();
		}

		protected override void PreDestroy()
		{
			RemovePanels();
			base.PreDestroy();
		}

		/// <summary>
		/// Adds one label per panel to the frame's status strip, tagged with this status bar.
		/// </summary>
		private void ShowPanels()
		{
			StatusStrip strip = GetStatusStrip();
			if (strip == null)
			{
				return;
			}

			RemovePanels();
			foreach (StatusbarPanel panel in Panels)
			{
				ToolStripStatusLabel label = new ToolStripStatusLabel();
				label.Tag = this;
				label.AutoSize = false;
				label.Width = panel.Width;
				label.ToolTipText = panel.ToolTipText.Text;

				StatusbarTextPanelDescription textDescription = panel.Description.Reference as StatusbarTextPanelDescription;
				if (textDescription != null)
				{
					label.Text = textDescription.Text.Text;
				}
				strip.Items.Add(label);
			}
		}

		private void RemovePanels()
		{
			StatusStrip strip = GetStatusStrip();
			if (strip == null)
			{
				return;
			}

			for (int i = strip.Items.Count - 1; i >= 0; i--)
			{
				if (strip.Items[i].Tag == this)
				{
					strip.Items.RemoveAt(i);
				}
			}
		}

		private StatusStrip GetStatusStrip()
		{
			return _parentWindow == null ? null : _parentWindow.StatusBarContainer as StatusStrip;
		}
	}
	#endregion ENGStatusbar

	#region ENGStatusbar panels
	/// <summary>
	/// Thin subclasses of the status bar panel types that only give them an ENG type.
	/// </summary>
	public class ENGStatusbarPanel : StatusbarPanel
	{
		public ENGStatusbarPanel() : base() { }
	}

	public class ENGStatusbarTextPanel : DFLStatusbarTextPanel
	{
		public ENGStatusbarTextPanel() : base() { }
	}

	public class ENGStatusbarImagePanel : StatusbarImagePanelDescription
	{
		public ENGStatusbarImagePanel() : base() { }
	}

	public class ENGStatusbarControlPanel : StatusbarControlPanelDescription
	{
		public ENGStatusbarControlPanel() : base() { }
	}
	#endregion ENGStatusbar panels
}
