using System;
using System.Collections;

namespace MelmeNix.Application.CopyPaste
{
	/// <summary>
	/// Collection containing copy nodes.
	/// </summary>
	[System.Serializable]
	public class CopyNodeCollection : ArrayList
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CopyNodeCollection"/> class.
		/// </summary>
		public CopyNodeCollection()
		{
		}
		#endregion Constructors
	}
}
