using System.Xml;

namespace Callalor.DDP.DesktopObjects.UnitTest
{
	/// <summary>
	/// Extends the interface implemented by DesktopObjectPool classes with a method for testing the save functionality
	/// </summary>
	public interface IUnitTestDesktopObjectPool
	{
		/// <summary>
		/// Writes the pool through the supplied writer so tests can check the saved XML.
		/// </summary>
		void SaveToXmlDocument( XmlWriter xmlWriter );
	}


	/// <summary>
	/// Extends the interface implemented by DesktopObject classes implementing the functionality required to support DesktopObject AutoTest.
	/// </summary>
	public interface IUnitTestDesktopObject
	{
		/// <summary>
		/// This method determines whether the serialization functionality of this object is uncorrupted in the sense that it can still record its children if and only if it has recorded some in its life.
		/// </summary>
		bool IsSerializable();

		/// <summary>
		/// This method determines whether a child with the given name exists within this DesktopObject instance.
		/// </summary>
		bool IsInChildList(string name);
	}

}
