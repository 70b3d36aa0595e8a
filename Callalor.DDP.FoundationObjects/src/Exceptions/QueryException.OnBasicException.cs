using System;
using System.Text;

namespace Callalor.DDP.FoundationObjects.Exceptions
{
    /// <summary>
    /// Query exception from the QueryManager
    /// </summary>
    public class QueryException : BasicException
    {
        #region Internal Enums

        /// <summary>
        /// This enum hold all IDs, which will used by the QueryManager
        /// </summary>
        public enum IDType
        {
            /// <summary>Query an form for an setting ID</summary>
            Settings,
            /// <summary>Query an form for an ControlPanelPageObject ID</summary>
            ControlPanelPageObject,
            /// <summary>Query an form for a service ID</summary>
            Service,
            /// <summary>Query an form for an ImageCollection Index ID</summary>
            ImageCollection,
            /// <summary>Query an form for a Task guid</summary>
            Task,
            /// <summary>Query an form for a plugin ID</summary>
            Plugin,
            /// <summary>Query an form for a command ID</summary>
            Command,
            /// <summary>Query an form for an image list Index ID</summary>
            ImageList,
            /// <summary>Query an form for an semaphore ID</summary>
            SemaphoreID
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates an new exception
        /// </summary>
        /// <param name="type">ID type to query</param>
        /// <param name="id">The ID as string</param>
        public QueryException(IDType type, String id)
            : base(String.Format(StringUtils.GetString(Strings.UnregisterException), type.ToString(), id))
        {

        }

        /// <summary>
        /// Creates an new exception with a additional exception
        /// </summary>
        /// <param name="type">ID type to query</param>
        /// <param name="id">The ID as string</param>
        /// <param name="ex">additional Exception</param>
        public QueryException(IDType type, String id, Exception ex)
            : base(String.Format(StringUtils.GetString(Strings.UnregisterException), type.ToString(), id), ex)
        {

        }

        #endregion
    }
}
