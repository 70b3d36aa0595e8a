namespace Callalor.DDP.DocumentManager
{
    using System;
    using System.Windows.Forms;

	/// <summary>
	/// Can be used to open a user control in the Director.
	/// </summary>
	/// <remarks>
	/// Inherit from this class to open a user control in the Director.
	/// </remarks>
	public abstract class UCtrlEditorBase: EditorBase, IUCtrlEditor2
	{
		/// <summary>
		/// Set only through the write-only IUCtrlEditor.HostedUserControl; subclasses read this
		/// field directly.
		/// </summary>
		protected UserControl hostedUserControl;
		/// <summary>
		/// Both default to empty strings; subclasses must fill them in if serialization needs them.
		/// </summary>
		protected string assemblyName = string.Empty;
		protected string typeName = string.Empty;

		#region IUCtrlEditor members
		/// <summary>
		/// Gets or sets the user control instance that is shown.
		/// </summary>
		System.Windows.Forms.UserControl IUCtrlEditor.HostedUserControl
		{
			set
			{
				// A different control raises HostedUserControlChanged; setting the same instance
				// again does not.
				if (this.hostedUserControl != value)
				{
					this.hostedUserControl = value;
					this.OnHostedUserControlChanged();
				}
			}
		}

		string IUCtrlEditor.AssemblyName
		{
			get
			{
				return this.assemblyName;
			}
		}

		string IUCtrlEditor.TypeName
		{
			get
			{
				return this.typeName;
			}
		}
		#endregion

		#region Events
		/// <summary>
		/// Raised after the hosted user control has been replaced.
		/// </summary>
		public event EventHandler HostedUserControlChanged;
		#endregion

		#region Protected Functions
		protected virtual void OnHostedUserControlChanged()
		{
			if (this.HostedUserControlChanged != null)
			{
				this.HostedUserControlChanged(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
