using System.Drawing;

namespace Callalor.DDP.BarImplementation.APILayer
{
    /// <summary>
    /// The state an action group item shows on the bars.
    /// </summary>
    public interface IActionGroupItemImpl
    {
        /// <summary>Gets whether the item is visible.</summary>
        bool Visible { get; }

        /// <summary>Gets whether the item is enabled.</summary>
        bool Enabled { get; }

        /// <summary>Gets the icon of the item.</summary>
        Icon Icon { get; }

        /// <summary>Gets the icon of the disabled item.</summary>
        Icon DisabledIcon { get; }
    }
}
