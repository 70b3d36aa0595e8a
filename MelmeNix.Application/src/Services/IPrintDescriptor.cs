using System;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// Describes what to print, where, and with which style.
    /// </summary>
    public interface IPrintDescriptor
    {
        /// <summary>
        /// Gets the ProjectNode
        /// </summary>
        IProjectNode Node { get; }

        /// <summary>
        /// Gets the FunctionId.
        /// </summary>
        string FunctionId { get; }

        /// <summary>
        /// Gets a Boolean value indicating whether all sub tree should be printed.
        /// </summary>
        bool IncludeSubNodes { get; }

        /// <summary>
        /// Gets the Uri of the top right logo image.
        /// </summary>
        Uri Logo { get; }

        /// <summary>
        /// Gets the Uri of the directory into which the result of the printing process should be placed.
        /// </summary>
        Uri PrintLocation { get; }

        /// <summary>
        /// Gets the Uri of the StyleSheet for printing
        /// </summary>
        string StyleSheet { get; }

        /// <summary>
        /// Gets the Uri of the StyleSheet for PdfReport
        /// </summary>
        string StyleSheetForPdfReport { get; }

        /// <summary>
        /// Product name and version shown in the output.
        /// </summary>
        string ProductName { get; }

        string ProductVersion { get; }
    }
}
