using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Drop-down picker for slot item GUIDs in the property grid.
	/// </summary>
	public class DDPActionGroupSlotItemGUIDEditor : UITypeEditor
	{
		//Values are not painted in the property view.
		public override bool GetPaintValueSupported(ITypeDescriptorContext context)
		{
			return false;
		}
		
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.DropDown;
		}
		
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
		    // attempts to retrieve an instance of an IWindowsFormsEditorService
			IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)provider.GetService (typeof(IWindowsFormsEditorService));
		    // sets up and displays the DropDown control, if the editorService is available
			
			// create the GUID list control for passing to the service
		 	DDPSlotItemGUIDListControl ctl = new DDPSlotItemGUIDListControl(editorService,context.Instance);
		    if (editorService != null) 
		    {
		    	editorService.DropDownControl(ctl);
				// An empty selection keeps the old value, so closing the list without a choice
				// changes nothing.
				if(ctl.SelectedGUID != String.Empty)
				{
			    	value = ctl.SelectedGUID;
				}
				return value;
		    }
			return value;
		}

	}
}
