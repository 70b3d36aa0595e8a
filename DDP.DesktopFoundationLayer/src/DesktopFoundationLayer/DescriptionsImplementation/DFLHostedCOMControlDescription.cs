using System;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.HostedControls;

namespace Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation
{
	/// <summary>
	/// Describes an ActiveX control by its ProgID and creates its host.
	/// </summary>
	public class DFLHostedCOMControlDescription : HostedCOMControlDescription, IControlDescriptionImpl
	{
		public DFLHostedCOMControlDescription()
		{
		}

		/// <summary>
		/// Raised when the ActiveX control is attached and ready to use.
		/// </summary>
		public event ControlReadyToUseEventHandler ControlReadyToUse;

		/// <summary>
		/// Creates the host of the ActiveX control registered under the ProgID.
		/// </summary>
		public override Control CreateControl()
		{
			Type comType = Type.GetTypeFromProgID(ProgID, true);
			DFLActiveXHost.DFLActiveXHost host = new DFLActiveXHost.DFLActiveXHost(comType.GUID.ToString());
			host.AttachingInterfaces += delegate
			{
				if (ControlReadyToUse != null)
				{
					ControlReadyToUse(this, new DFLControlReadyToUseEventArgs(host));
				}
			};
			return host;
		}
	}
}
