using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// Interface for this kind of GUI-Entities, which are able to contain other
	/// GUI-Items such as menubars and popup menus
	/// </summary>
	internal interface IGuiParent
	{
		/// <summary>
		/// Pointer to the structured item parent, the GUI item is connected to
		/// </summary>
		StructuredItemParent GroupItemParent { get; }
	}
}
