/*
 * Drop-down editor control, shown through an IWindowsFormsEditorService, for picking a slot item
 * GUID or generating a new one. The constructor fills the list from the GUID manager singleton's
 * available GUIDs. When the edited instance is a DDPActionGroupWrapper, it also adds created GUIDs
 * that are not already available. Clicking a list entry copies it into the text box, which
 * SelectedGUID reads. Double-clicking or generating a GUID closes the drop-down. The button
 * caption follows the "GUID" resource string.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.DesktopObjectPools;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.FoundationObjects;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPSlotItemGUIDListControl : UserControl
	{
		private readonly ResourceString guidString;
		private readonly IWindowsFormsEditorService service;

		public DDPSlotItemGUIDListControl(IWindowsFormsEditorService service, object instance)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// This forces a full redraw when resized - stops ugly painting
			SetStyle(ControlStyles.ResizeRedraw, true);
			this.service = service;
			guidString = DDPMenuEditorManager.GetInstance().AssemblyResourceDescription.CreateString("GUID");
			// The string is kept in a field so the handler can read its current text; until the
			// resource changes, the button shows the designer caption "GUID".
			guidString.ResourceItemChanged += new ResourceItemChangedEventHandler(guidString_ResourceItemChanged);
			availableGUIDs.DoubleClick += new EventHandler(availableGUIDs_DoubleClick);
			ArrayList guids = DDPActionGroupSlotItemGUIDManager.GetInstance().AvailableGUIDs;
			for (int i = 0; i < guids.Count; i++)
			{
				this.availableGUIDs.Items.Add(guids[i].ToString());
			}

			// This is an exact type match, so instances of classes derived from
			// DDPActionGroupWrapper only get the available GUIDs.
			if (instance.GetType() == typeof(DDPActionGroupWrapper))
			{
				ArrayList createdGUIDs = DDPActionGroupSlotItemGUIDManager.GetInstance().CreatedGUIDs;
				for (int i = 0; i < createdGUIDs.Count; i++)
					if (!guids.Contains(createdGUIDs[i]))
						this.availableGUIDs.Items.Add(createdGUIDs[i].ToString());
			}
		}

		public string SelectedGUID
		{
			// Holds whatever was last selected, generated or typed into the text box; it is empty
			// until one of those happens.
			get { return selectedGUID.Text; }
		}

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private Container components = null;

		private ListBox availableGUIDs;
		private Button generateNew;
		private TextBox selectedGUID;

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

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Paints the whole client area in the system control colour after the base paint.
			e.Graphics.FillRectangle(SystemBrushes.Control, ClientRectangle);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.availableGUIDs = new ListBox();
			this.generateNew = new OwnerDrawButton();
			this.selectedGUID = new TextBox();
			this.SuspendLayout();
			// 
			// availableGUIDs
			// 
			this.availableGUIDs.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
			this.availableGUIDs.Location = new Point(8, 16);
			this.availableGUIDs.Name = "availableGUIDs";
			this.availableGUIDs.Size = new Size(296, 108);
			this.availableGUIDs.TabIndex = 0;
			this.availableGUIDs.SelectedValueChanged += new EventHandler(availableGUIDs_SelectedValueChanged);
			// 
			// generateNew
			// 
			this.generateNew.Anchor = ((AnchorStyles) (AnchorStyles.Bottom | AnchorStyles.Right));
			this.generateNew.Location = new Point(264, 136);
			this.generateNew.Name = "generateNew";
			this.generateNew.Size = new Size(40, 24);
			this.generateNew.TabIndex = 1;
			this.generateNew.Text = "GUID";
			this.generateNew.FlatStyle = FlatStyle.System;
			this.generateNew.Click += new EventHandler(generateNew_Click);
			// 
			// selectedGUID
			// 
			this.selectedGUID.Anchor = ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right));
			this.selectedGUID.Location = new Point(8, 136);
			this.selectedGUID.Name = "selectedGUID";
			this.selectedGUID.Size = new Size(248, 20);
			this.selectedGUID.TabIndex = 2;
			this.selectedGUID.Text = "";
			// 
			// DDPSlotItemGUIDListControl
			// 
			this.Controls.Add(this.selectedGUID);
			this.Controls.Add(this.generateNew);
			this.Controls.Add(this.availableGUIDs);
			this.Name = "DDPSlotItemGUIDListControl";
			this.Size = new Size(312, 168);
			this.ResumeLayout(false);
		}

		#endregion

		private void generateNew_Click(object sender, EventArgs args)
		{
			selectedGUID.Text = Guid.NewGuid().ToString();
			// Registers the new GUID as available, so later instances of this control list it.
			DDPActionGroupSlotItemGUIDManager.GetInstance().RegisterAvailableGUID(selectedGUID.Text);
			// Closing the drop-down ends the edit, leaving the new value in SelectedGUID for the
			// caller.
			service.CloseDropDown();
		}

		private void availableGUIDs_SelectedValueChanged(object sender, EventArgs args)
		{
			// ListBox.Text returns the text of the selected item.
			selectedGUID.Text = availableGUIDs.Text;
		}

		private void guidString_ResourceItemChanged(ResourceItem sender, EventArgs args)
		{
			generateNew.Text = guidString.Text;
		}

		private void availableGUIDs_DoubleClick(object sender, EventArgs args)
		{
			// No copy is needed here, because SelectedValueChanged has already put the chosen
			// entry into the text box.
			service.CloseDropDown();
		}
	}
}
