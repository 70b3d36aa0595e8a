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
        // The names the callers use, each an alias of the file that holds its keys: most texts the application resource, images the image resources.
        Ui = ApplicationResource,
        ButtonlessUi = ButtonLessUi,
        StringFormat = Format,
        Properties = Resources,
        Text = ApplicationResource,
        String = ApplicationResource,
        Message = ApplicationResource,
        Gui = ApplicationResource,
        GUI = ApplicationResource,
        UI = ApplicationResource,
        General = ApplicationResource,
        Global = ApplicationResource,
        Default = ApplicationResource,
        Label = ApplicationResource,
        Textblock = ApplicationResource,
        Window = ApplicationResource,
        ApplicationWindow = ApplicationResource,
        UserInterface = ApplicationResource,
        UiString = ApplicationResource,
        UiControlText = ApplicationResource,
        Ribbon = ApplicationResource,
        Menu = ApplicationResource,
        Control = ApplicationResource,
        Common = ApplicationResource,
        CrossApplication = ApplicationResource,
        ToolWindow = ApplicationResource,
        StringResource = ApplicationResource,
        Resource = ApplicationResource,
        LocalizeResources = ApplicationResource,
        LanguageResources = ApplicationResource,
        Language = ApplicationResource,
        TechnicalDialogString = ApplicationResource,
        DataManagementResource = ApplicationResource,
        StatusAreaLabels = ButtonLessUi,
        FdtPublic = ApplicationResource,
        OEM = ApplicationResource,
        Applications = ApplicationResource,
        Manual = ApplicationResource,
        Image = Resources,
        ImageResource = Resources,
        ExceptionMessage = ApplicationResource,
        Errors = Exception
    }
}
