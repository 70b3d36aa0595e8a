using System.ComponentModel;
using System.Windows.Forms;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.OptionDialogService;

namespace Callalor.DDP.FrameProperties
{
	/// <summary>
	/// Summary description for OPDFrameProperties.
	/// </summary>
	public class OPDFrameProperties : FrameProperties
	{
		private System.ComponentModel.IContainer components;
		
		/// <summary>
		/// The base constructor has already built and wired every control before this body runs.
		/// </summary>
		public OPDFrameProperties()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Only hides the reset group; LoadData still sets the Enabled state of its buttons.
			groupResetLayout.Visible = false;
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion
	}
}
