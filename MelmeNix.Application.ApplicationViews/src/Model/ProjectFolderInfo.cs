/*
 * Describes one project folder for display, deriving a separator-styled path, the folder name and
 * its visibility from FolderPath through the injected format provider. Every derived property is
 * recomputed on each read, while AutomationId is fixed from the path given to the constructor.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Input;

using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.ApplicationViews.ServiceInterface;

namespace MelmeNix.Application.ApplicationViews.Model
{
    public class ProjectFolderInfo : IProjectFolderInfo
    {
        private const string BackSlash = @"\";
        private const string Slash = "/";
        private const string DoubleSlash = @"//";
        private const string SeparateCharacter = " » ";
        private const string DoubleSeparateCharacter = " »  » ";
        private IFilePathFormatProvider _filePathFormatProvider;

        public ProjectFolderInfo(IFilePathFormatProvider filePathFormatProvider,string folderPath)
        {
            _filePathFormatProvider = filePathFormatProvider;
            FolderPath = folderPath;
            // Copied once, so later changes to FolderPath do not update AutomationId.
            AutomationId = FolderPath;
        }

        public ICommand ProjectFolderCommand
        {
            get;
            set;
        }
        public string FolderPath
        {
            get;
            set;
        }

        public string AutomationId
        {
            get;
            private set;
        }

        public string DisplayFolderPath
        {
            get
            {
                // Both slash kinds become " » ", then a doubled separator is turned back into
                // "//". Example: C:\Projects\Plant shows as C: » Projects » Plant, and a leading
                // // stays //.
                return _filePathFormatProvider.GetFormattedFilePath(FolderPath).
                    Replace(BackSlash, SeparateCharacter).Replace(Slash, SeparateCharacter).Replace(DoubleSeparateCharacter, DoubleSlash);
            }
        }

        public string FolderName
        {
            get
            {
                // DirectoryInfo.Name gives the last path segment, e.g. Plant for
                // C:\Projects\Plant.
                var currentProjectDir = new DirectoryInfo(_filePathFormatProvider.GetFormattedFilePath(FolderPath));
                return currentProjectDir.Name;
            }
        }

        public Visibility CurrentFolderPathVisibility
        {
            get
            {
                return _filePathFormatProvider.GetFolderPathVisibility(FolderName);
            }
        }

        public Visibility FolderPathVisibility
        {
            get
            {
                // Computed exactly as CurrentFolderPathVisibility, so both properties always
                // agree.
                return _filePathFormatProvider.GetFolderPathVisibility(FolderName);
            }
        }

    }
}
