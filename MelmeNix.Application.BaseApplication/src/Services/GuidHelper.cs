namespace MelmeNix.Application.Services
{
    using System.Collections;
    using System.ComponentModel.Composition;
    
    /// <summary>
    /// Generates and stores Guids
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class GuidHelper
    {
        /// <summary>
        /// The guids list.
        /// </summary>
        private readonly IList _guids;

        /// <summary>
        /// Initializes a new instance of the <see cref="GuidHelper"/> class.
        /// </summary>
        internal GuidHelper()
        {
            // The list is never cleared, so it grows with every generated GUID for the lifetime of
            // the shared instance; ArrayList access is not synchronised.
            _guids = new ArrayList();
        }

        /// <summary>
        /// Gets a new Guid.
        /// </summary>
        public string NewGuid
        {
            get
            {
                // Each read of this property creates and records a new GUID, so reading it twice
                // yields two different values.
                string guid = System.Guid.NewGuid().ToString();
                _guids.Add(guid);
                return guid;
            }
        }

        /// <summary>
        /// Gets the guids.
        /// </summary>
        public string[] Guids
        {
            get
            {
                // Returns a copy, so callers cannot alter the recorded list through the array.
                string[] guids = new string[_guids.Count];
                _guids.CopyTo(guids, 0); 
                return guids;
            }
        }
    }
}
