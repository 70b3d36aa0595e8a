namespace Callalor.DDP.DocumentManager
{
    using System;
    using System.Windows.Forms;

	/// <summary>
	/// Can be used to open a user control in the Director.
	/// </summary>
	/// <remarks>
	/// When opening documents in the editors the IUCtrlEditor is created by the editor host window.<br/>
	/// See template manager section for EditorIDs that need IUCtrlEditor Interface.<br/>
	/// Normally used to save or do other things with the open editor form.
	/// </remarks>
	public interface IUCtrlEditor : IEditor
	{
		/// <summary>
		/// Gets or sets the user control instance that is shown.
		/// </summary>
		System.Windows.Forms.UserControl HostedUserControl { set; }

		/// <summary>
		/// Gets the name of the assembly which contains the ucontrol. Used in case of serialization.
		/// </summary>
		string AssemblyName { get; }

		/// <summary>
		/// Gets the name of the object's instance type. Used in the serialization.
		/// </summary>
		string TypeName { get; }
	}

	/// <summary>
	/// Interface for user control interface (IUCtrlEditor) with HostedUserControlChanged Event
	/// </summary>
	public interface IUCtrlEditor2 : IUCtrlEditor, IEditor2, IEditor
	{
		/// <summary>
		/// Occurs when the HostedUserControl changed.
		/// </summary>
		event EventHandler HostedUserControlChanged;
	}
}
