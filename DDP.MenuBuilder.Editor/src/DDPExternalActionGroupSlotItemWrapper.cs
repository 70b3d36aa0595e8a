/*
 * Slot item wrapper that adds only a read-only GUID property, shown under Identity, to the display
 * text and customization settings it inherits.
 */
using System.Windows.Forms;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.DesktopObjects.Resources;
using Callalor.DDP.DDPMenuEditor;

namespace Callalor.DDP.DDPMenuEditor
{
	public class DDPExternalActionGroupSlotItemWrapper : DDPActionGroupSlotItemWrapper
	{
		[DDPMenuEditorCategory("Identity")]
		[DDPMenuEditorDescription("The GUID of the DesktopObject.")]
		public string GUID
		{
			get 
			{
				return wrappedObject.GUID;
			}
		}

		public DDPExternalActionGroupSlotItemWrapper(ActionGroupSlotItem wrappedActionGroupSlotItem) : base(wrappedActionGroupSlotItem)
		{

		}
	}
}
