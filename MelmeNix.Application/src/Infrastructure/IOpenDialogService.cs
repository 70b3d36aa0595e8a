/*
 * Gets file paths from open and save dialogs configured by DialogParameters, and gathers project
 * template saving data.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    public interface IOpenDialogService 
    {
        string GetSelectedFileName(DialogParameters dialogParameters);

        string GetSaveFileName(DialogParameters dialogParameters);
       
        /// <summary>
        /// Calls to an Obsolete member still compile but raise a warning, since the attribute sets
        /// no error flag.
        /// </summary>
        [Obsolete("This method will be removed in future version, please use 'GetProjectTemplateSavingData' method instead.")]
        ProjectTemplatePaths GetProjectTemplateSaveFileName(DialogParameters dialogParameters);

        ProjectTemplateSavingData GetProjectTemplateSavingData(DialogParameters dialogParameters);

    }
}
