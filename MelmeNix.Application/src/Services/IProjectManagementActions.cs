/*
 * Project commands from creating a new project to recent files and template browsing, plus the
 * recent file list and an event for its changes.
 */
using System;

namespace MelmeNix.Application.Services
{
    public interface IProjectManagementActions
    {
        IAction CreateNew { get; }

        IAction Open { get; }

        IAction Save { get; }

        IAction SaveAs { get; }

        IAction CloseProject { get; }

        IAction Recent { get; }

        IAction BrowseProjectTemplate { get; }

        IRecentFile[] RecentFiles { get; }

        event EventHandler RecentProjectsChanged;
    }
}
