namespace Callalor.DDP.DesktopObjects.Contexts
{
	/// <summary>
	/// Represents a context reference.
	/// </summary>
	public class ContextReference : References.DesktopObjectReference
	{
        protected internal ContextReference(DesktopObject parent) : base(parent, typeof(Context)) { }

        protected internal ContextReference(DesktopObject parent, string name) : base(parent, name, typeof(Context)) { }

		/// <summary>
		/// This Property returns the referenced Context object.
		/// This is the active Context instance.
		/// </summary>
		public Context Reference
        {
            get
            {
                //-- Make Sure that the Reference Object is Valid.
                //-- ReferenceInfo could be null if the GetProperty 
                //-- could not Resolve the value.
                if (ReferenceInfo == null)
                {
                    //-- There is No Reference Object . 
                    //-- So , Return NULL .
                    return null;
                }

                //-- Call Resolve to get the Reference Context Object.
                return (Context)(ReferenceInfo.Resolve());
            }
        }

      
		/// <summary>
		/// Returns the xml element
		/// </summary>
		/// <returns>XML element: ContextReference.</returns>
		protected internal override string GetXmlElement()
        {
            return "ContextReference";
        }
	}
}
