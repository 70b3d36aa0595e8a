/*
 * Provides recent folders, the current folder and recent project entries, activates a folder by
 * file name, and raises change events.
 */
using System;
using System.Collections.Generic;

namespace MelmeNix.Application.Infrastructure
{
    public interface IRecentService
    {
        event EventHandler RecentProjectsFolderChanged;

        event EventHandler RecentProjectsChanged;

        void ActivateProjectFolder(string fileName);

        List<string> RecentFolders { get; }

        List<string> CurrentFolder { get; }

        IList<IRecentProjectInfo> GetRecentProjects();
    }
}
