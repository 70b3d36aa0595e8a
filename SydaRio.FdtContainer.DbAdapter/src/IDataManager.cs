/*
 * Describes the store that ProjectManager and ProjectItem drive: connection handling, listing
 * projects, and creating, loading, saving and deleting them either by ProjectIdentity or through a
 * project record.
 */
using System;
using System.Collections.Generic;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Callbacks;

namespace SydaRio.FdtContainer.DbAdapter
{
    interface IDataManager : IDisposable
    {
        DataAccessModeEnum AccessMode { get; }
        string ProjectFileName { get; }
        IEnumerable<ProjectIdentity> Projects { get; }

        void CreateNewProjectFile();
        bool OpenConnection();
        void CloseConnection();
        void CreateProject(ProjectIdentity projectIdentity);
        /// <summary>
        /// ProjectItem passes true for temporary save-as records with no user and false for records
        /// opened by a user.
        /// </summary>
        void LoadProject(IProjectRecord2 projectRecord2, bool loadForSaveAs);
        void LoadAllProjectData(IProjectRecord2 projectRecord2);
        void SaveProject(IProjectRecord2 projectRecord2, bool saveAs);
        void DeleteProject(ProjectIdentity projectIdentity);
    }
}
