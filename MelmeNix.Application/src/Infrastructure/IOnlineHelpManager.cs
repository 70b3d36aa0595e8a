using System.Windows;

namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Interface to Online help managers.
    /// </summary>
    /// <remarks>Introduced for ERS OEM-480.</remarks>
    public interface IOnlineHelpManager
    {
        /// <summary>
        /// Gets a value indicating whether to help is available.
        /// </summary>
        /// <remarks>Introduced for OEM-480.</remarks>
        bool IsHelpAvailable { get; }

        /// <summary>
        /// Show help topic with specified ID.
        /// </summary>
        /// <param name="contextId">Context ID.</param>
        void ShowHelpTopic(string contextId);

        /// <summary>
        /// Show help topic in new process.
        /// </summary>
        /// <param name="contextId">Context ID.</param>
        void ShowHelpTopicInNewProcess(string contextId);

        /// <summary>
        /// Change help content by notifying focused element from UI.
        /// </summary>
        /// <param name="focusedElement">FeFrameworkElement.</param>
        void NotifyFocusedElement(FrameworkElement focusedElement);
    }
}
