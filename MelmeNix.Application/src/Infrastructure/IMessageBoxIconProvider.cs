using System.Windows.Media;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Custom icon for message box's icon.
    /// </summary>
    /// <remarks>Introduced for ERS OEM-480.</remarks>
    public interface IMessageBoxIconProvider
    {
        /// <summary>
        /// Gets <see cref="ImageSource"/> of custom icon of Messsag-Box.
        /// </summary>
        /// <param name="messageBoxIcon">Icons of message-box.</param>
        /// <returns>Icon of message-box.</returns>
        ImageSource GetMessageBoxImageSource(MessageBoxIcon messageBoxIcon);
    }
}
