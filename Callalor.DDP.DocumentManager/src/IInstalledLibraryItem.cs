namespace Callalor.DDP.DocumentManager
{
	using System.Xml;

	/// <summary>
	/// Interface for accessing the XmlDocument of an item installed in the library.
	/// </summary>
	public interface IInstalledLibraryItem
	{
		/// <summary>
		/// Read-only details of an installed library item, used to create items from it.
		/// </summary>
		string DeviceCategory { get; }
		string GetToolClassification();
		string GetToolIdentification();
		string GetSourcePath();
		XmlDocument GetAdditionalItems();
	}
}
