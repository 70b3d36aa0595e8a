namespace Callalor.DDP.XmlHelper
{
	/// <summary>
	/// The one XmlDocumentElementHelper shared by all callers.
	/// </summary>
	public sealed class XmlDocumentElementHelperSingleton : XmlDocumentElementHelper
	{
		private static readonly XmlDocumentElementHelperSingleton _instance = new XmlDocumentElementHelperSingleton();

		private XmlDocumentElementHelperSingleton()
		{
		}

		public static XmlDocumentElementHelperSingleton Instance
		{
			get
			{
				return _instance;
			}
		}
	}
}
