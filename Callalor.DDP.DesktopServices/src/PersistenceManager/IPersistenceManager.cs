/*
 * Declares persistence of XML sections and typed parameters, keyed by section guid and parameter
 * id, with save notifications per section or per parameter and an explicit Flush.
 */
using Callalor.DDP.DesktopObjects.Events;

namespace Callalor.DDP.DesktopServices.PersistenceManager
{
	/// <summary>
	/// This interface defines the methods available for the persistence
	/// manager service.
	/// </summary>
	public interface IPersistenceManager
	{
		void SaveXMLInfo(string guid, string xmlInfo);
		void EraseInfo(string guid);
		string RestoreXMLInfo(string guid);

		void AddEventHandler(string guid, LayoutSavedEventHandler handler);
		void RemoveEventHandler(string guid, LayoutSavedEventHandler handler);

		/// <summary>
		/// These overloads add a parameter guid, so the handler is tied to one parameter within the
		/// section rather than the section as a whole.
		/// </summary>
		void AddEventHandler(string guid, string paramGuid, LayoutParamSavedEventHandler handler);
		void RemoveEventHandler(string guid, string paramGuid, LayoutParamSavedEventHandler handler);

		void EraseXMLInfo(string sectionID);
		void EraseParameterInfo(string sectionID, string paramID);

		void SaveParameterInfo(string sectionID, string paramID, string paramValue);
		void SaveParameterInfo(string sectionID, string paramID, int paramValue);
		void SaveParameterInfo(string sectionID, string paramID, long paramValue);
		void SaveParameterInfo(string sectionID, string paramID, double paramValue);
		void SaveParameterInfo(string sectionID, string paramID, char[] paramValue);

		/// <summary>
		/// Each Restore overload mirrors a Save overload; the defaultValue type chooses it, so
		/// passing 0 picks the int version and 0L the long one.
		/// </summary>
		string RestoreParameterInfo(string sectionID, string paramID, string defaultValue);
		int RestoreParameterInfo(string sectionID, string paramID, int defaultValue);
		long RestoreParameterInfo(string sectionID, string paramID, long defaultValue);
		double RestoreParameterInfo(string sectionID, string paramID, double defaultValue);
		char[] RestoreParameterInfo(string sectionID, string paramID, char[] defaultValue);

		void Flush();
	}
}
