namespace MelmeNix.Application.Infrastructure
{
    using System;

    /// <summary>
    /// Project template settings. The filter indexes are strings, so callers convert them to the
    /// number a file dialog wants.
    /// </summary>
    public interface IProjectTemplateSetting
    {
        /// <summary>
        /// Gets a value indicating whether project template is supported.
        /// </summary>
        bool SupportProjectTemplate { get; }

        /// <summary>
        /// Gets the file extension of project template.
        /// </summary>
        string ProjectTemplateFileExtension { get; }

        /// <summary>
        /// Gets the filter index of project template in the file dialog filter.
        /// </summary>
        string ProjectTemplateFilterIndex { get; }

        /// <summary>
        /// Gets the filter index of project template images in the file dialog filter.
        /// </summary>
        string ProjectTemplateImageFilterIndex { get; }

        /// <summary>
        /// Gets the uri value IProjectTemplateSetting.DefaultProjectTemplateIconUri
        /// </summary>
        System.Uri DefaultProjectTemplateIconUri { get; }

        /// <summary>
        /// Gets the ProjectTemplatesLocation
        /// This value will be used by HasProjectTemplateChanged
        ///If a FdtContainer dont override this Property, it will return null;
        /// </summary>
        string ProjectTemplatesLocation { get; }

        /// <summary>
        /// Gets a value indicating whether to include current opened DTM UIs already when save project template.
        /// </summary>
        bool IncludeOpenedDtmUIsIntoProjectTemplate { get; }
    }
}
