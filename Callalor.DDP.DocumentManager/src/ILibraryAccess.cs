namespace Callalor.DDP.DocumentManager
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// Interface for accessing the library.
	/// </summary>
	public interface ILibraryAccess
	{
		/// <summary>
		/// Returns an untyped IList of installed library items.
		/// </summary>
		IList GetInstalledLibraryItems();

		/// <summary>
		/// Loads the strings for all categories.
		/// </summary>
		Dictionary<string, string> TranslateCategories();
	}
}
