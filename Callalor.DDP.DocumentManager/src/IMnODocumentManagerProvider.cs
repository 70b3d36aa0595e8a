namespace Callalor.DDP.DocumentManager
{
	using System.ComponentModel;

	/// <summary>
	/// Interface for extended controlling of closing and opening documents in the document manager.
	/// </summary>
	/// <remarks>
	/// Need for MnO Project Qerying when adding to root.
	/// </remarks>
	public interface IMnODocumentManagerProvider : IDocumentManagerProvider
	{
		/// <summary>
		/// Lets the provider accept or refuse a child being added, based on queryData.
		/// </summary>
		bool QueryAddChild(string queryData);
	}

	/// <summary>
	/// Interface for extended controlling of closing and opening documents in the document manager.
	/// </summary>
	/// <remarks>
	/// Need for a advanced MnO Project Qerying when adding a child with a special template id.
	/// </remarks>
	public interface IMnODocumentManagerProvider2 : IMnODocumentManagerProvider, IDocumentManagerProvider
	{
		/// <summary>
		/// Template ID of the provider's document, used when querying a child with a special
		/// template.
		/// </summary>
		string GetTemplateId();
	}

	/// <summary>
	/// Interface for opening a document for a parent template.
	/// </summary>
	public interface IMnODocumentManagerProvider3 : IMnODocumentManagerProvider2, IMnODocumentManagerProvider, IDocumentManagerProvider
	{
		/// <summary>
		/// Called from QueryOpenDocument sub of DocumentManager.
		/// </summary>
		void QueryOpenDocument(IDocument document, CancelEventArgs cancelArgs);
	}
}
