using System;
using System.IO;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ProjectManagement.Data
{
    internal class ProjectConvertHelper
    {
        private static ProjectConvertHelper _projectConvertHelper;

        public static ProjectConvertHelper GetInstance()
        {
            // Lazy and without locking; the helper keeps no state, so a second instance would
            // behave the same.
            return _projectConvertHelper ?? (_projectConvertHelper = new ProjectConvertHelper());
        }

        /// <summary>
        /// Converts project file to new project file version.
        /// It could call dialog to get the path for converted project file.
        /// </summary>
        /// <param name="projectService">The project service.</param>
        /// <param name="projectFileVersion">The old version of project file.</param>
        /// <param name="projectFileName">Name of the old version of project file.</param>
        /// <param name="newProjectFileName">The path of the converted project file.</param>
        /// <returns>Result of project convert</returns>
        public ProjectConvertResult ConvertFile(MelmeNix.Application.Services.IProjectPersistence projectService, ProjectFileVersion projectFileVersion, string projectFileName, out string newProjectFileName)
        {
            var extension = Path.GetExtension(projectFileName);

            var oldNameLength = projectFileName.Length;
            if (!string.IsNullOrEmpty(extension))
            {
                // LastIndexOf keeps dots inside the base name: "a.b.old" becomes "a.b" plus the
                // new extension.
                oldNameLength = projectFileName.LastIndexOf(extension, StringComparison.CurrentCultureIgnoreCase);
            }
            newProjectFileName = projectFileName.Substring(0, oldNameLength) + "." + ServiceLocator.Current.GetInstance<IOEMSettings>().ProjectFileExtension;

            // The proposed name gets a three-digit counter if the file already exists, before the
            // user sees it.
            newProjectFileName = ValidateForUniqueProjectFileName(newProjectFileName, newProjectFileName, 0);
            try
            {
                IDialogService dialogService = ServiceLocator.Current.GetInstance<IDialogService>();
                IDialogViewModel viewModel = ServiceLocator.Current.GetInstance<IDialogViewModel>("AskConvertWindow");
                viewModel.Initialize(new object[]{newProjectFileName});
                dialogService.ShowDialog(viewModel);

                IAskConvertViewModel convertModel = viewModel as IAskConvertViewModel;
                if (convertModel != null)
                {
                    // The user may change the target path in the dialog, so that path replaces the
                    // proposal.
                    newProjectFileName = convertModel.ConvertedProjectPath;
                }

                // Only a null DialogResult counts as canceled; false still goes on to convert.
                if (!viewModel.DialogResult.HasValue)
                {
                    return ProjectConvertResult.Canceled;
                }

                bool result = projectService.ConvertProject(projectFileVersion, projectFileName, newProjectFileName);
                // Any exception on this path is also reported as Failed.
                return result ? ProjectConvertResult.Succeed : ProjectConvertResult.Failed;
            }
            catch (Exception)
            {
                //we should not get the exception here, just in case.
                return ProjectConvertResult.Failed;
            }
        }

        /// <summary>
        /// Recurses until a free name is found: "p.ext" then "p001.ext", "p002.ext", and so on.
        /// Beyond 999 the counter simply widens.
        /// </summary>
        private string ValidateForUniqueProjectFileName(string newProjectFileName, string originProjectName, int fileIndex)
        {
            if (File.Exists(newProjectFileName))
            {
                var extension = Path.GetExtension(originProjectName);
                var oldNameLength = originProjectName.Length;
                if (!string.IsNullOrEmpty(extension))
                {
                    oldNameLength = originProjectName.LastIndexOf(extension, StringComparison.CurrentCultureIgnoreCase);
                }
                else
                {
                    // With no extension on the original name, the configured project extension is
                    // appended to numbered names.
                    extension = "." + ServiceLocator.Current.GetInstance<IOEMSettings>().ProjectFileExtension;
                }

                fileIndex++;

                newProjectFileName = string.Format("{0}{1:D3}{2}", originProjectName.Substring(0, oldNameLength),
                    fileIndex, extension);

                //recursion to check the file name
                newProjectFileName = ValidateForUniqueProjectFileName(newProjectFileName, originProjectName, fileIndex);
            }
            return newProjectFileName;
        }
    }
}
