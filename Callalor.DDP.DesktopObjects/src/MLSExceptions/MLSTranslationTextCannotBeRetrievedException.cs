namespace Callalor.DDP.DesktopObjects.MLSExceptions
{
	using System;

	/// <summary>
	/// Exception class for multilingual support. This exception is used when a translation text
	/// cannot be retrieved.
	///</summary>
	public class MLSTranslationTextCannotBeRetrievedException : MLSTranslationException
	{
		#region MEMBER_DATA

		/// <summary>
		/// Identifies the translation table being searched when retrieval failed.
		/// </summary>
		private readonly string _tableId;
		
		#endregion // MEMBER_DATA

		#region CONSTRUCTORS

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="innerException">The inner exception object which causes this exception</param>
		/// <param name="token">The token of the corresponding translity</param>
		/// <param name="tableId">Translity table id</param>
		public MLSTranslationTextCannotBeRetrievedException(System.Exception innerException, string token, string tableId) : 
			base("MLS text cannot be retrieved exception.", token, innerException)
		{
			// The message is fixed; the details travel only in Token, TableId and innerException.
			this._tableId = tableId;
		}

		#endregion // CONSTRUCTORS
		
		#region PROPERTIES

		/// <summary>
		/// Gets the translity table id
		/// </summary>
		public string TableId
		{
			get{ return _tableId; }
		}

		#endregion // PROPERTIES
	}
}
