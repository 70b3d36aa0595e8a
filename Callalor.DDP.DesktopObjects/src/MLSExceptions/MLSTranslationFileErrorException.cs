namespace Callalor.DDP.DesktopObjects.MLSExceptions
{
	using System;

	/// <summary>
	/// Exception class for multilingual support
	/// </summary>
	public class MLSTranslationFileErrorException : System.Exception
	{

		#region CONSTRUCTORS

		/// <summary>
		/// The constructor
		/// </summary>
		/// <param name="innerException">Inner exception</param>
		/// <param name="fileName">File name of the mls resource file</param>
		public MLSTranslationFileErrorException(System.Exception innerException, string fileName) : base("MLS file error exception.", innerException)
		{
			// The message is fixed; the file name is available only through FileName.
			this._fileName = fileName;
		}

		#endregion 

		#region MEMBER_DATA

		private readonly string _fileName;

		#endregion

		#region PROPERTIES

		/// <summary>
		/// Property which determines the file name of the corresponding mls resource file
		/// </summary>
		public string FileName
		{
			get{ return _fileName; }
		}

		#endregion
	}
}
