using System;

namespace Callalor.DDP.ToolWindowMenuService
{
	/// <summary>
	/// Summary description for IDHelper.
	/// </summary>
	internal class IDHelper
	{
		/// <summary>
		/// Determines whether [is valid ID] [the specified id].
		/// </summary>
		/// <param name="id">The id.</param>
		/// <returns>
		/// 	<c>true</c> if [is valid ID] [the specified id]; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsValidID(string id)
		{
			// An ID counts as grouped when it holds at least one dot; the text before the first
			// dot is the group. Null input throws.
			return id.IndexOf(".") != -1;
		}
		/// <summary>
		/// Gets the group.
		/// </summary>
		/// <param name="id">The id.</param>
		public static string GetGroup(string id)
		{
			if(! IsValidID(id))
			{
				// Ungrouped IDs share the single-space group, matching the space prefix the
				// manager puts on such IDs.
				return " ";
			}
			int indexOfSeparator = id.IndexOf(".");
			if(indexOfSeparator > -1)
			{
				return id.Substring(0, indexOfSeparator);
			}	
			return string.Empty;
		}
		/// <summary>
		/// Gets the ID part.
		/// </summary>
		/// <param name="id">The id.</param>
		public static string GetID(string id)
		{
			if (!IsValidID(id))
			{
				return string.Empty;
			}
			int indexOfSeparator = id.IndexOf(".");
			if (indexOfSeparator > -1)
			{
				// Everything after the first dot is kept, so "A.B.C" gives group "A" and ID "B.C".
				return id.Substring(indexOfSeparator + 1);
			}	
			return string.Empty;
		}	

	}
}
