using System.ComponentModel.Composition;
using System.Windows.Input;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// Cursor exporter class
    /// </summary>
    [Export(typeof(ICursor))]
    public class Cursor : ICursor
    {
        /// <summary>
        /// Gets or sets the application cursor.
        /// </summary>
        public System.Windows.Input.Cursor ApplicationCursor
        {
            get
            {
                // Mouse.OverrideCursor applies to the whole application.
                return Mouse.OverrideCursor;
            }
          
            set
            {
                // Setting null removes the override, so each element shows its own cursor again.
                Mouse.OverrideCursor = value;
            }
        }
    }
}
