using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.ComponentModel;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Drop-down picker for action GUIDs in the property grid.
	/// </summary>
	public class DDPGUIDEditor : UITypeEditor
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
        	 DDPMenuEditorGUIDListControl ctl = new DDPMenuEditorGUIDListControl(editorService);
            if (editorService != null) 
            {
            	editorService.DropDownControl(ctl);
				// The text of the list is taken only when an entry was picked, so an empty choice
				// keeps the old value.
				if (!string.IsNullOrEmpty(ctl.Text))
					value = ctl.Text;
				return value;
            }
            return value;
        }   

    }
}
