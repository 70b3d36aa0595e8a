/*
 * Wraps one file attached to a DTM setup package for display, with its full name, a hint text and
 * two commands. Open hands a path to Process.Start. Save asks the IOpenDialogService from the
 * service locator for a target and copies the file there. Both commands act on the string passed
 * as the command parameter, not on File, so the binding must pass the path.
 */
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Abstractions;
using System.Windows.Input;

namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class AdditionalFileDataEntry
    {
        #region Public Constructors

        public AdditionalFileDataEntry(FileInfoBase file)
        {
            this.File = file;
            this.OpenAdditionalFileCommand = new DelegateCommand<String>(OpenAdditionalFile);
            this.SaveAdditionalFileCommand = new DelegateCommand<String>(SaveAdditionalFile);
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Returns an empty string rather than null when no file is set.
        /// DtmSetupInformation.MatchAdditionalFiles calls Equals on this value, so it relies on
        /// getting a string.
        /// </summary>
        public string FullName
        {
            get
            {
                if (this.File == null)
                {
                    return string.Empty;
                }
                return this.File.FullName;
            }
        }

        public FileInfoBase File { get; set; }

        public string HintText { get; set; }

        public ICommand OpenAdditionalFileCommand { get; set; }

        public ICommand SaveAdditionalFileCommand { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Shows only the file name, so C:\docs\notes.pdf appears as notes.pdf; with no file it
        /// shows an empty string.
        /// </summary>
        public override string ToString()
        {
            if (this.File == null)
                return string.Empty;
            return this.File.Name;
        }

        #endregion Public Methods

        #region Private Methods

        private void SaveAdditionalFile(string fileFullName)
        {
            FileInfo fileInfo = new FileInfo(fileFullName);
            // The dialog's default extension and filter come from the source file, so for
            // manual.pdf it offers Documents|*.pdf.
            DialogParameters parameters = new DialogParameters
            {
                DefaultExt = fileInfo.Extension,
                Filter = String.Format(System.Globalization.CultureInfo.CurrentCulture, "Documents|*{0}", fileInfo.Extension)
            };

            string filePath = ServiceLocator.Current.GetInstance<IOpenDialogService>().GetSaveFileName(parameters);
            // Nothing is copied when the dialog returns no path. An existing target is
            // overwritten, as the dialog has already confirmed it.
            if (string.IsNullOrEmpty(filePath) == false)
            {
                fileInfo.CopyTo(filePath, true);
            }
        }

        private void OpenAdditionalFile(String fileFullName)
        {
            // Process.Start with a path opens it with whatever program the shell associates with
            // that file type.
            Process.Start(fileFullName);
        }

        #endregion Private Methods
    }
}
