/*
 * Property grid that registers itself with the UI manager singleton when constructed, and exposes
 * its selection typed as a DDPWrapper; a selected object that is not a wrapper reads as null.
 */
using System.Windows.Forms;

namespace Callalor.DDP.DDPMenuEditor
{
	public class PropertyViewerControl: PropertyGrid
	{
		public PropertyViewerControl()
		{
			DDPMenuEditorUIManager.GetInstance().PropertyViewerControl = this;
		}

		public DDPWrapper SelectedDDPObject
		{
			get
			{
				return (base.SelectedObject as DDPWrapper);
			}
			set
			{
				base.SelectedObject = value;
			}
		}
	}
}
