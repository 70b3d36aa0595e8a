using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.ApplicationViews.Service;

namespace MelmeNix.Application.ApplicationViews.Model
{
    public class RecentProjectInfo : IRecentProjectInfo
    {
        #region Constants
        private const string BackSlash = @"\";
        private const string Slash = "/";
        private const string DoubleSlash = @"//";
        private const string SeparateCharacter = " » ";
        private const string DoubleSeparateCharacter = @"»»";
        #endregion

        #region Properties

        public string ProjectName
        {
            get;
            set;
        }

        public string ProjectFilePath
        {
            get;
            set;
        }

        public string ProjectFullPath
        {
            get
            {
                // ProjectFilePath holds the folder and ProjectName holds the file name. Combining
                // them gives the full file path.
                return Path.Combine(ProjectFilePath, ProjectName);
            }
        }

        public string AutomationId
        {
            get
            {
                return Path.Combine(ProjectFilePath, ProjectName);
            }
        }

        public ICommand Command
        {
            get;
            set;
        }

        /// <summary>
        /// Functionality available to apply the File path separators based on the provider value.
        /// default value is " » " and can be applied its properties to correct value by points to the providers for Windows and Linux.
        /// </summary>
        public string DisplayProjectFilePath
        {
            get
            {
                // Here the doubled marker is "»»" without spaces, so a doubled " » " produced by
                // the earlier replacements does not match it.
                return _provider.GetFormattedFilePath(ProjectFilePath).
                    Replace(BackSlash, SeparateCharacter).Replace(Slash, SeparateCharacter).Replace(DoubleSeparateCharacter, DoubleSlash);
            }
        }
        #endregion

        #region Ctor
        private readonly FilePathFormatProvider _provider;
        /// <summary>
        /// Constructor
        /// </summary>
        public RecentProjectInfo()
        {
            _provider = new FilePathFormatProvider();
        }
        #endregion

        #region ProjectIcon
        /// <summary>
        /// Gets a project icon to display beside the project in the start menu
        /// </summary>
        public ImageSource ProjectIcon
        {
            get
            {
                // ExtractAssociatedIcon throws if the project file no longer exists. The icon is
                // extracted again on every read.
                using (var icon = Icon.ExtractAssociatedIcon(ProjectFullPath))
                {
                    using (var bitmap = icon.ToBitmap())
                    {
                        // The stream is left open because BitmapFrame.Create decodes from it
                        // lazily. Disposing it here could leave an empty image.
                        var memStream = new MemoryStream();
                        bitmap.Save(memStream, ImageFormat.Png);
                        memStream.Position = 0;
                        return BitmapFrame.Create(memStream);
                    }
                }
            }
        }
        #endregion
    }
}
