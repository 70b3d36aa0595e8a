namespace Callalor.DDP.DesktopObjects.MLSExceptions
{
	using System;

	/// <summary>
	/// Exception class for multilingual support
	/// </summary>
	public class MLSTranslationProjectMasterLanguageException : System.Exception
	{
		#region CONSTRUCTORS

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="innerException">Inner exception</param>
		public MLSTranslationProjectMasterLanguageException(System.Exception innerException) : 
			base("MLS project master language exception", innerException)
		{
		}
		#endregion
	}
}
