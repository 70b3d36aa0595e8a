/*
 * Pairs an environment window with its caption; the constructor sets both without checking for
 * null, and the private setters keep code outside the class from replacing either one.
 */
namespace MelmeNix.Application.Services
{
    using Presentations;
    using Runtime.Callbacks;

    internal class OpenedWindowItem
    {
        /// <summary>
        /// Initializes a new instance of the OpenedWindowItem class.
        /// </summary>
        internal OpenedWindowItem(EnvironmentWindow environmentWindow,WindowCaption windowCaption)
        {
            this.EnvironmentWindow = environmentWindow;
            this.WindowCaption = windowCaption;
        }

        internal EnvironmentWindow EnvironmentWindow { get; private set; }

        internal WindowCaption WindowCaption { get; private set; }
    }
}
