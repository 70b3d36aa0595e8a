using System;
using System.Reflection;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects.HostedControls;

namespace Callalor.DDP.DesktopFoundationLayer.DescriptionsImplementation
{
	/// <summary>
	/// Describes a user control by its assembly and type name and creates it.
	/// </summary>
	public class DFLHostedUserControlDescription : HostedUserControlDescription, IControlDescriptionImpl
	{
		public DFLHostedUserControlDescription()
		{
		}

		/// <summary>
		/// Raised when the created control is ready to use.
		/// </summary>
		public event ControlReadyToUseEventHandler ControlReadyToUse;

		/// <summary>
		/// Loads the assembly and creates the control type named by the description.
		/// </summary>
		public override Control CreateControl()
		{
			Assembly assembly = Assembly.Load(AssemblyName);
			Type controlType = assembly.GetType(ControlTypeName, true);
			Control control = (Control)Activator.CreateInstance(controlType);
			if (ControlReadyToUse != null)
			{
				ControlReadyToUse(this, new DFLControlReadyToUseEventArgs(control));
			}
			return control;
		}
	}
}
