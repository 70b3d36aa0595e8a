namespace MelmeNix.Application.Infrastructure
{
    /// <summary>
    /// Categories used to group resource lookups; the order of members fixes their numeric values.
    /// </summary>
    public enum ResourceCategory
    {
        /// <summary>
        /// application messages
        /// </summary>
        ApplicationResource,
        /// <summary>
        /// buttons
        /// </summary>
        Buttons,
        /// <summary>
        /// Members without their own comment keep the same naming style as the rest.
        /// </summary>
        ButtonLessUi,
        /// <summary>
        /// Exception
        /// </summary>
        Exception,
        /// <summary>
        /// Format
        /// </summary>
        Format,
        /// <summary>
        /// IconResources for zugeteilte DDP's, ColorResources, XmlResources
        /// </summary>
        DDPResources,
        Resources,
    }
}
