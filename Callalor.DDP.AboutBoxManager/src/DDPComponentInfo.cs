using System;

namespace Callalor.DDP.AboutBoxManager
{
    /// <summary>
    /// Base of the component entries the about box lists (assemblies and COM components).
    /// </summary>
    public abstract class DDPComponentInfo
    {
        private bool _isValid = true;

        /// <summary>
        /// False when the component could not be loaded; the about box still lists it.
        /// </summary>
        public bool IsValid
        {
            get { return _isValid; }
            set { _isValid = value; }
        }

        /// <summary>
        /// The text the about box shows for the component; reduced leaves out the details.
        /// </summary>
        public abstract String GetFormattedInfo(bool reduced);
    }
}
