namespace Callalor.DDP.DocumentManager
{
	using System.Xml;

	/// <summary>
	/// Returns the document manager provider to use for a non-project item, chosen from its
	/// attributes.
	/// </summary>
	public interface INonProjectItemHandlerFactory
	{
		/// <summary>
		/// retrieve a special DocumentProvider to handle non Project Item Editing
		/// </summary>
		/// <param name="attributes"></param>
		/// <returns></returns>
		IDocumentManagerProvider GetDMProviderHandler( XmlDocument attributes ) ;
	}
}
