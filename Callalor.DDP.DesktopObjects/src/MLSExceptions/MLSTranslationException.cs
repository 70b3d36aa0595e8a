namespace Callalor.DDP.DesktopObjects.MLSExceptions
{
	using System;

	/// <summary>
	/// Exception class for multilingual support
	/// </summary>
	public class MLSTranslationException : System.Exception
	{

		#region CONSTRUCTORS

		/// <summary>
		/// Constructor which is used by inherited exception classes
		/// </summary>
		/// <param name="message">Error message</param>
		/// <param name="token">Token</param>
		/// <param name="innerException">Inner exception</param>
		public MLSTranslationException(string message, string token, System.Exception innerException) : base(message, innerException)
		{
			// The token of the failed translation; it may be null.
			this._token = token;
		}

		#endregion 

		#region MEMBER_DATA

		private readonly string _token;

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Property which determines the token of a failed translation
		/// </summary>
		public string Token
		{
			get{ return _token; }
		}

		#endregion
	}

}
