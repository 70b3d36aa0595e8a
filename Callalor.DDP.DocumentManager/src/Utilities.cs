namespace Callalor.DDP.DocumentManager
{
	/// <summary>
	/// Both delegates take the changed document; extern means the file changed outside the tool
	/// while it was open.
	/// </summary>
	public delegate void HasChangedExternEvent(IDocument document);

	public delegate void HasChangedInternEvent(IDocument document);
    
	/// <summary>
	/// ReOpenDocument Value Structure
	/// </summary>
	public struct ReOpenDoc
	{
		/// <summary>
		/// Gets the document.
		/// </summary>
		public IDocument Document;
		/// <summary>
		/// Gets the editor data.
		/// </summary>
		public string EditorData;
	}
}
