namespace Callalor.DDP.DesktopObjects.MLSExceptions
{
	using System;

	/// <summary>
	/// Exception class for multilingual support
	/// </summary>
	public class MLSTranslationWrongTokenFormatException : MLSTranslationException
	{
		#region CONSTRUCTORS

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="token">Token</param>
		public MLSTranslationWrongTokenFormatException(string token) : 
			base("The given token has not a valid MLS format.", token, null)
		{
		}
		#endregion
	}
}
