using System.ComponentModel;
using System.Windows.Forms;
using Callalor.DDP.DesktopServices.DesktopFrameManager;
using Callalor.DDP.OptionDialogService;

namespace Callalor.DDP.FrameProperties
{
	/// <summary>
	/// Summary description for ENGFrameProperties.
	/// </summary>
	public class ENGFrameProperties : FrameProperties
	{
		/// <summary>
		/// Never assigned, so Dispose skips it and only the base class releases resources.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Adds nothing to the base page; all loading, saving and translation is inherited.
		/// </summary>
		public ENGFrameProperties()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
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
