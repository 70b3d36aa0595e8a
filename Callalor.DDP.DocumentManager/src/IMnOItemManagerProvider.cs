namespace Callalor.DDP.DocumentManager
{
	using System.Collections.Generic;

	/// <summary>
	/// Interface for extended controlling of ItemManager.
	/// </summary>
	/// <remarks>
	/// Need for validating available ParentableTemplate IDs.
	/// </remarks>
	public interface IMnOItemManagerProvider
	{
		/// <summary>
		/// Called when the available ParentableTemplate IDs array is built 
		/// and gives the possibility to add/remove template IDs before it is stored.
		/// </summary>
		/// <param name="templateList">List of ParentableTemplateIDs</param>
		void OnValidateTemplateList(ref List<string> templateList);
	}
}
