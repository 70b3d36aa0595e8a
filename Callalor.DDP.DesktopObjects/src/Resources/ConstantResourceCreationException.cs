using System;

namespace Callalor.DDP.DesktopObjects.Resources
{
   
   

    /// <summary>
    /// This class represents the exception during the constant
    /// resource description (ResouceImage and ResourceIcon)
    /// deserializing process.
    /// </summary>
    public class ConstantResourceCreationException : Exception
    {
        /// <summary>
        /// Constructor to initialize the exception.
        /// </summary>
        /// <param name="innerException"> The inner exception.</param>
        public ConstantResourceCreationException(Exception innerException) :
            base("ConstantResourceCreationException", innerException)
        {
        }
    }
}
