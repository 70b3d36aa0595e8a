namespace MelmeNix.Runtime.BackwardCompatible
{
	/// <summary>
	/// Supported Engineering Data History Versions.
	/// </summary>
	public enum EngineeringDataVersions
	{
		/// <summary>
		/// Version 2.0, 2.1 and 2.2.
		/// </summary>
		V2X = 200,

		/// <summary>
		/// Version 3.0.
		/// </summary>
		V300 = 300,

		/// <summary>
		/// Version 3.1.
		/// </summary>
		V310 = 310,

		/// <summary>
		/// Version 3.2.
		/// </summary>
		V320 = 320,

		/// <summary>
		/// Version 4.0, 4.1 and 4.2
		/// </summary>
		V400 = 400,
	}
}
