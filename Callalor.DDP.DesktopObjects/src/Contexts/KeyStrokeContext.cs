using System;
using System.Windows.Forms;
using Callalor.DDP.DesktopObjects;
using Callalor.DDP.DesktopObjects.Collections;
using System.Runtime.CompilerServices;
using Callalor.DDP.DesktopObjects.Windows;
using System.Text;
using System.Collections.Generic;

namespace Callalor.DDP.DesktopObjects.Contexts
{
	/// <summary>
	/// Die Klasse KeyStrokeContext führt eine Liste registrierter Document-Windows.
	/// </summary>
	public class KeyStrokeContext : Context
	{
        /// <summary>
        /// Holds string keys of the form "poolGUID.accessPath" rather than window objects, so a
        /// window counts as registered by its identity in the pool.
        /// </summary>
        private readonly List<string> _documentWindows = new List<string>();

		/// <summary>
		/// Registriert ein DocumentWindow
		/// </summary>
        /// <param name="documentWindow"> documentWindow Objekt</param>
		public void RegisterDocumentWindow(DocumentWindow documentWindow)
		{
            string key = CreateObjectKey(documentWindow);
            // An empty key means the window is null or has no attached pool; such windows are
            // ignored. The Contains check keeps duplicates out.
            if (key.Length > 0 && false == _documentWindows.Contains(key))
            {
                _documentWindows.Add(key);
            }
		}
		/// <summary>
		/// entfernt einen Registrierten DocuementWindow aus der Liste der registrierten documentWindows
		/// </summary>
        /// <param name="documentWindow"> documentWindow Objekt</param>
		public void UnregisterDocumentWindow(DocumentWindow documentWindow)
		{
            string key = CreateObjectKey(documentWindow);
            // Unregistering an unknown or unattached window does nothing.
            if (key.Length > 0 && _documentWindows.Contains(key))
            {
                _documentWindows.Remove(key);
            }	
		}
		/// <summary>
		/// Abfrage, ob der gegebene documentWindow Registriert ist
		/// </summary>
        /// <param name="documentWindow"> documentWindow Objekt</param>
        /// <returns>Boolscher Wert, ob der gegebene DocuementWindow registriert ist.</returns>
		public bool IsDocumentWindowRegistered(DocumentWindow documentWindow)
		{
            string key = CreateObjectKey(documentWindow);
            // A window without a pool gives an empty key and therefore always counts as
            // unregistered.
            if (key.Length > 0 && _documentWindows.Contains(key))
            {
				return true;
			}
			return false;	
		}
		/// <summary>
		/// leeren der Liste mit den registrierten documentWindows
		/// </summary>
		public void UnregisterAllDocumentWindows()
		{
			_documentWindows.Clear();
		}
		/// <summary>
		/// gibt die Anzahl der registrierten DocumentWindows zurück
		/// </summary>
        /// <returns>Datentyp Integer, da Anzahl aus der List-Klasse ausgelesen wird.</returns>
		public int GetRegisteredDocumentWindowsCount()
		{
            return _documentWindows.Count;
		}
        /// <summary>
        /// Hilfmethode
        /// </summary>
        /// <param name="docWindow"> Desktop-Objekt</param>
        /// <returns>Schlüssel aus Pool-GUID und Zugriffspfad, oder leerer String.</returns>
        private static string CreateObjectKey(DesktopObject docWindow)
        {
            // Returns an empty string when the window or its pool is missing; callers treat this
            // as "no key".
            StringBuilder sb = new StringBuilder();
            if ((docWindow != null) && (docWindow.AttachedDesktopObjectPool != null))
            {
                sb.Append(docWindow.AttachedDesktopObjectPool.GUID);
                sb.Append(".");
                sb.Append(docWindow.AccessPath);
            }
            return sb.ToString();
        }
        
        /// <summary>
        /// Returns the xml element for the current class
        /// </summary>
        protected internal override string GetXmlElement() {
          return "KeyStrokeContext";
        }
	}
}
