namespace Callalor.DDP.DocumentManager
{
	/// <summary>
	/// Interface for extended functions for document manager called by external objects and fro example Menu point.
	/// </summary>
	public interface IDocumentManagerProvider
	{
        /// <summary>
        /// Gets the document for this document manager.
        /// </summary>
        /// <returns>The document as IDocument interface.</returns>
		IDocument GetDocument();
	}
}
