using System;

namespace Callalor.DDP.DesktopObjects
{
	/// <summary>
	/// Event used to indicate a property value changed.
	/// </summary>
	public class PropertyChangedEventArgs : EventArgs
    {
        private readonly string _propertyName;

		/// <summary>
		/// Constructor.
		/// </summary>
		public PropertyChangedEventArgs(string propertyName)
        {
            // The name is stored as given, including null.
            _propertyName =  propertyName;
        }

		/// <summary>
		/// Provides the property name.
		/// </summary>
		public string PropertyName
        {
            get
            {
                return _propertyName;
            }
        }
    }
}
