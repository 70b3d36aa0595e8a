using System;
using Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer;

namespace Callalor.DDP.DotNetBarImplementation.GUI
{
	/// <summary>
	/// Interface for all GUI-Items (GUI object, which presents an action)
	/// </summary>
	internal interface IGuiItem
	{
		/// <summary>
		/// Pointer to the structured item the action is connected to
		/// </summary>
		StructuredItem GroupItem { get; }

		/// <summary>
		/// Parent of GUI-Item
		/// </summary>
		IGuiParent Parent { get; }

		/// <summary>
		/// Name of the action, the item is connected to
		/// </summary>
		string CustomizedItemForAction { get; }

		/// <summary>
		/// Connects the GUI item to a structured item
		/// (produced by Structured Action Layer)
		/// </summary>
		/// <param name="item">structured item</param>
		void ConnectToStructuredLayer(StructuredItem item);

		/// <summary>
		/// Releases the references to all resources that are refering to action resources.
		/// </summary>
		void ReleaseRefs();

		/// <summary>
		/// Method, which is called, when the action bar customization starts
		/// </summary>
		void OnEnterCustomize();

		/// <summary>
		/// Method, which is called, when the action bar customization ends
		/// </summary>
		void OnExitCustomize();

		/// <summary>
		/// Resets GUI item's data, that has been written at runtime
		/// </summary>
		void ResetCustomData();
	}
}
