namespace Callalor.DDP.DocumentManager
{
	using System;

	/// <summary>
	/// Delegate for HasBeenChanged Event.
	/// </summary>
	public delegate void HasBeenChanged(ISaveable saveableObject);

	/// <summary>
	/// Interface for saving. Gets called before document group closed under different conditions.
	/// </summary>
	public interface ISaveable
	{
		/// <summary>
		/// Checks if the opened document hast been changed
		/// </summary>
		/// <returns>True if document changed, otherwise false.</returns>
		bool IsDirty();

		/// <summary>
		/// Called to save the window with a given document.
		/// </summary>
		/// <param name="acceptChanges">A value indicating whether to write changes to the file.</param>
		bool Save(bool acceptChanges);

		/// <summary>
		/// Event for HasBeenChanged
		/// </summary>
		event HasBeenChanged HasBeenChanged;
	}
}
