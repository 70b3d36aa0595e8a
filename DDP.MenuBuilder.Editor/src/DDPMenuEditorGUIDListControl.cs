/*
 * Shows every action GUID from DDPActionGUIDManager as an owner-drawn drop-down list inside a
 * property editor. Each entry is a DDPMenuEditorGUIDListItem holding one Action. The list gives
 * entries a fixed height, hands each one its bounds, and then lets it draw itself. A double-click
 * closes the editor service's drop-down, and the caller reads the chosen entry's text.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Windows.Forms.Design;

using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Actions;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPMenuEditorGUIDListControl : ListBox
	{   
        readonly IWindowsFormsEditorService service;
        
        public DDPMenuEditorGUIDListControl(IWindowsFormsEditorService service)
	    {
			this.service = service;
			
			// Variable owner-draw makes the list raise OnMeasureItem and OnDrawItem for each
			// entry.
			this.DrawMode = DrawMode.OwnerDrawVariable;
			
			Hashtable actionsHashtable = DDPActionGUIDManager.GetInstance().GetAllActionGUIDs();
			foreach(DictionaryEntry pair in actionsHashtable)
			{
				DDPMenuEditorGUIDListItem item = new DDPMenuEditorGUIDListItem();
				item.Action = pair.Value as Action;
				this.Items.Add(item);
			}
	    }
		
		protected override void OnDoubleClick(EventArgs e)
		{
			base.OnDoubleClick(e);
			
			service.CloseDropDown();
		}
		
		protected override void OnMeasureItem(MeasureItemEventArgs args)
		{
			if (args.Index != -1) 
			{
				// 16 pixels matches the square icon area that each item draws at its left edge.
				args.ItemHeight = 16;
				args.ItemWidth = this.Width;
			}
			base.OnMeasureItem(args);
		}
		
	   	protected override void OnPaint(PaintEventArgs e)
	    {
	        base.OnPaint(e);
	        e.Graphics.FillRectangle(SystemBrushes.Control, this.ClientRectangle);
	    }
		
		protected override void OnDrawItem(DrawItemEventArgs args)
		{
		if (args.Index == -1) return;
		{
			args.DrawBackground();
			DDPMenuEditorGUIDListItem item = this.Items[args.Index] as DDPMenuEditorGUIDListItem;
			// The item stores no position of its own, so its row bounds are copied from the list
			// before every draw.
			item.Rectangle = GetItemRectangle(args.Index);
			item.DrawItem(args);
		}
		base.OnDrawItem(args);
		}
		
	}
}
