/*
 * Desktop start and shutdown notifications, plus a lookup from a template ID to the data needed to
 * create an item.
 */
namespace Callalor.DDP.DocumentManager
{
	using Callalor.DDP.DesktopObjects;
	using Callalor.DDP.FoundationObjects;

	/// <summary>
	/// Connection to external projects (.vbp)
	/// </summary>
	public interface IInternalDITM
	{
		void OnDesktopStarted() ;
		void OnDesktopShutDown() ;

		/// <summary>
		/// Returns all three values through out parameters in one call.
		/// </summary>
		void GetCreateItemInfo( string templateID , out string toolClassification , out string toolIdentification , out string attributes ) ;
	}
}
