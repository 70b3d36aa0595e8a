/*
 * Property-grid editor for values held in a ResourceItemWrapper. GetEditStyle offers a modal
 * dialog unless the edited action carries the custom property MenuEditor set to NoOverride.
 * EditValue then opens DDPResourceItemEditorForm on the wrapped item and, on OK, copies the form's
 * six values into the same wrapper and has it update its item. For the small swatch beside the
 * value, GetPaintValueSupported decides whether one is drawn, and PaintValue draws either the
 * error icon for a failed override or the item's own icon or image.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;

namespace Callalor.DDP.DDPMenuEditor
{
	/// <summary>
	/// Summary description for DDPResourceItemEditor.
	/// </summary>
	public class DDPResourceItemEditor : UITypeEditor
	{

		/// <summary>
		/// Reads the property's current value through the grid context; a value that is not a
		/// wrapper, or that wraps exactly a ResourceString, gets no swatch.
		/// </summary>
		public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext context)
		{
			object objectWrapper = context.PropertyDescriptor.GetValue(context.Instance);

			ResourceItemWrapper resourceItemWrapper = objectWrapper as ResourceItemWrapper;
			if (resourceItemWrapper == null)
				return false;
			if (resourceItemWrapper.ResourceItem.GetType() == typeof(Callalor.DDP.DesktopObjects.Resources.ResourceString))
				return false;

			return true;
		}

		public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
		{
			
			if(context!=null)
			{
				DDPActionWrapper actionWrapper = context.Instance as DDPActionWrapper;
				if(actionWrapper!=null)
				{
					Callalor.DDP.DesktopObjects.Actions.Action action=actionWrapper.WrappedObject as Callalor.DDP.DesktopObjects.Actions.Action;
					if(action != null)
					{
						// Any other value of the custom property keeps the modal dialog, as does
						// an instance that is not an action wrapper.
						if(action.GetCustomProperty("MenuEditor")=="NoOverride")
						{
							return(UITypeEditorEditStyle.None);
						}
						else
						{
							return (UITypeEditorEditStyle.Modal);
						}
					}
				}
			}

			return (UITypeEditorEditStyle.Modal);
		}
		
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider,	object value) 
		{		
			ResourceItemWrapper resourceItemWrapper =(ResourceItemWrapper)value;
			
			DDPResourceItemEditorForm itemEditorForm = new DDPResourceItemEditorForm(resourceItemWrapper.ResourceItem);
			
			itemEditorForm.ShowDialog();

			// On Cancel the wrapper is left untouched; in both cases the same wrapper instance is
			// returned.
			if(itemEditorForm.DialogResult == DialogResult.OK)
			{
				resourceItemWrapper.Token = itemEditorForm.Token;
				resourceItemWrapper.BaseName = itemEditorForm.BaseName;
				resourceItemWrapper.AssemblyName = itemEditorForm.AssemblyName;
				resourceItemWrapper.ConstantIcon = itemEditorForm.ConstantIcon;
				resourceItemWrapper.ConstantImage = itemEditorForm.ConstantImage;
				resourceItemWrapper.ConstantText = itemEditorForm.ConstantText;
				resourceItemWrapper.UpdateResourceItem();
			}
			
			return(resourceItemWrapper);
		}


		public override void PaintValue(PaintValueEventArgs pe)
		{

			ResourceItemWrapper resourceItemWrapper =(ResourceItemWrapper)pe.Value;
			
			Callalor.DDP.DesktopObjects.Resources.ResourceItem item = resourceItemWrapper.ResourceItem;

			if ( resourceItemWrapper.Overridden && resourceItemWrapper.HasOverrideError)
			{
				pe.Graphics.DrawIcon(DDPActionErrorManager.GetInstance().ErrorIcon.Icon,pe.Bounds);
			}
			else
			{
				// GetType() comparisons match the exact class only, so a subclass of ResourceIcon
				// or ResourceImage paints nothing, and a null Icon or Image also leaves the swatch
				// blank.
				if (item.GetType() ==
					(typeof(Callalor.DDP.DesktopObjects.Resources.ResourceIcon)) && 
					((Callalor.DDP.DesktopObjects.Resources.ResourceIcon)item).Icon != null)
				{
					pe.Graphics.DrawIcon(((Callalor.DDP.DesktopObjects.Resources.ResourceIcon)item).Icon, pe.Bounds);
				}

				if (item.GetType() ==
					typeof(Callalor.DDP.DesktopObjects.Resources.ResourceImage) && 
					((Callalor.DDP.DesktopObjects.Resources.ResourceImage)item).Image != null)
				{
					pe.Graphics.DrawImage(((Callalor.DDP.DesktopObjects.Resources.ResourceImage)item).Image, pe.Bounds);
				}
			}
		}
	}
}
