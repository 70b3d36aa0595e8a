using System;

using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;

namespace MelmeNix.Application.Services
{
    /// <summary>
    /// Stores projects and reports the state of the device catalogue.
    /// </summary>
    public interface IProjectPersistence
    {
        /// <summary>
        /// Returns the database adapter of FDT Container.
        /// </summary>
        IDBAdapter2 DbAdapter { get; }

        /// <summary>
        /// Returns the SaveLocation of Project
        /// </summary>
        Uri SaveLocation { get; }
        
        /// <summary>
        /// Returns the status indicator of device catalog.
        /// </summary>
        bool ExistsDeviceCatalogue { get; }

        /// <summary>
        /// Returns the indication of device catalog updating.
        /// </summary>
        bool DeviceCatalogUpdateRequired { get; }

        /// <summary>
        /// Read-Only status checking
        /// </summary>
        bool ReadOnly { get; }

        /// <summary>
        /// Opens the project file in the given access mode and returns whether it succeeded.
        /// </summary>
        bool OpenProjectFile(string projectFileName, DataAccessModeEnum accessMode);

        /// <summary>
        /// The overload with a file name saves to that file; this one saves to the current
        /// location.
        /// </summary>
        void SaveProject(string projectId);

        void SaveProject(string projectId, string projectFileName);

        /// <summary>
        /// project persistence service report when current project
        /// is close.
        /// </summary>
        void Close();

        /// <summary>
        /// Updates the catalog update required file in data file folder.
        /// </summary>
        void UpdateDeviceCatalogUpdateRequiredFile();

        /// <summary>
        /// Evaluate Project File Version
        /// </summary>
        /// <param name="projectFileName">
        /// The project file name.
        /// </param>
        /// <param name="isSqlCeNotInstalledExceptionThrown">
        /// The is Sql Ce Not Installed Exception Thrown.
        /// </param>
        /// <returns>
        /// Return  ProjectFileVersion.
        /// </returns>
        ProjectFileVersion EvaluateProjectFileVersion(string projectFileName, out bool isSqlCeNotInstalledExceptionThrown);

        /// <summary>
        /// Converts a project from the given file version into a new file and returns whether it
        /// succeeded.
        /// </summary>
        bool ConvertProject(ProjectFileVersion projectFileVersion, string projectFileName, string convertedProjectFileName);

        /// <summary>
        /// Loads template data; ReleaseProjectTemplateFile lets the template file go afterwards.
        /// </summary>
        bool LoadProjectTemplateData(string projectTemplateFileName, DataAccessModeEnum accessMode);

        void ReleaseProjectTemplateFile();
    }
}
