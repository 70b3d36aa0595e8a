namespace Callalor.DDP.DesktopObjects.HostedControls {
	using System;
	using System.Windows.Forms;
	using Microsoft.Win32;
	using DDP = Callalor.DDP.DesktopObjects;

	/// <summary>
	/// Die Klasse HostedControlDescriptionReference ist eine Referenz
	/// auf ein Objekt der Klasse HostedControlDescription.
	/// Mit der Eigenschaft <see cref="Callalor.DDP.DesktopObjects.HostedControls.HostedControlDescriptionReference.Reference">Reference</see> erfolgt ein Zugriff auf das aktuell
	/// in der Referenz angehängte Objekt.
	/// </summary>
    public class HostedControlDescriptionReference : Callalor.DDP.DesktopObjects.References.DesktopObjectReference
    {
        #region CONSTRUCTORs
        /// <summary>
        /// Initialisiert eine Referenz auf eine HostedControlDescription.
        /// </summary>
        /// <param name="parent"> Objekt vom Typ DesktopObject</param>
		protected internal HostedControlDescriptionReference(DDP.DesktopObject parent) : base(parent, typeof(HostedControlDescription) )
		{
		}
        /// <summary>
        /// Die Methode ist eine Überladung der Methode protected internal HostedControlDescriptionReference(DDP.DesktopObject parent).
        /// </summary>
        /// <param name="parent">Objekt vom Typ DesktopObject</param>
        /// <param name="name">String für den Namen</param>
		protected internal HostedControlDescriptionReference( DDP.DesktopObject parent, string name) : base(parent, name, typeof(HostedControlDescription))
		{
		}
        #endregion
        /// <summary>
        /// Liefert das referenzierte Objekt oder null.
        /// </summary>
        public HostedControlDescription Reference
        {
            // Resolves on every read, so the result follows whatever the reference currently
            // points to.
            get
            {
                if (this.ReferenceInfo == null)
                    return null;

                // A direct cast; a resolved object of another type throws InvalidCastException.
                return (HostedControlDescription)ReferenceInfo.Resolve();
            }
        }
        /// <summary>
        /// Die Methode gibt den für diese Klasse kennzeichnende Element Namen zurück.
        /// </summary>
        /// <returns></returns>
        protected internal override string GetXmlElement()
		{
			return "HostedControlDescriptionReference";
		}
	}
}
