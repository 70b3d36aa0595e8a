using MelmeNix.Runtime.Callbacks;
using System;

namespace MelmeNix.Application.HTMLExport.Callbacks
{
    /// <summary>
    /// Interface for persiting project data.
    /// </summary>
    public interface IFDTProjectPersistence
    {
        ///<summary>
        /// Gets the adapter that allows access to the currently selected project.
        /// </summary>
        IDBAdapter2 DBAdapter { get; }

        /// <summary />
        Uri SaveLocation { get; }

        /// <summary />
        void SaveProject(string projectId);

        /// <summary />
        void SaveProject(string projectId, string projectName);
    }
}
