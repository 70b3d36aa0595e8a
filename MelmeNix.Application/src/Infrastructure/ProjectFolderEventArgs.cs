/*
 * Event arguments carrying a project folder; the property stays null until it is set.
 */
using System;
using MelmeNix.Application.Model;

namespace MelmeNix.Application.Infrastructure
{
    public class ProjectFolderEventArgs : EventArgs
    {
        public IProjectFolderInfo ProjectFolderInfo { get; set; }
    }
}
