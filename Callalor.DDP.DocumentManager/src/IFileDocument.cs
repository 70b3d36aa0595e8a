namespace Callalor.DDP.DocumentManager
{
	using System;
	using Callalor.DDP.DesktopObjects;

	/// <summary>
	/// Interface to document an opend file. See IUCtrlEditor, IDefaultTextEditor and IDefaultDocument2 implementation.
	/// </summary>
	public interface IFileDocument
	{
        /// <summary>
        /// Gets or sets the fully qualified path of the file in the file system.
        /// </summary>
		string FileName { get; set; }

        /// <summary>
        /// Writes stream to the file.
        /// </summary>
		void Write();

        /// <summary>
        /// Reads the file to stream.
        /// </summary>
		void Read();

		/// <summary>
		///  Event for HasBeenChanged
		/// </summary>
		event HasChangedExternEvent HasBeenChangedExtern;
	}

	/// <summary>
	/// IFileDocument2 Interface with event DocumentFileNameChanged.
	/// </summary>
	public interface IFileDocument2 : IFileDocument
	{
		/// <summary>
		/// Raised after FileName is set to a different value.
		/// </summary>
		event System.EventHandler DocumentFileNameChanged;
	}
}
