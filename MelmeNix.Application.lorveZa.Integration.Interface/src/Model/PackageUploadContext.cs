/*
 * Gathers what a package generator needs to build an upload package: main folder, setup
 * executable, name, notes, target repository id, extra files and the device type entries the
 * package covers.
 */
using MelmeNix.Runtime;
using System;
using System.Collections.Generic;
using System.IO;

namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class PackageUploadContext
    {
        #region Public Constructors

        public PackageUploadContext()
        {
            // Only this list is created here, and its setter is private, so callers add to it.
            // AdditionalFiles stays null until assigned.
            DeviceTypeInfoEntries = new List<IDeviceTypeInfoEntry>();
        }

        #endregion Public Constructors

        #region Public Properties

        public List<FileInfo> AdditionalFiles { get; set; }

        public List<IDeviceTypeInfoEntry> DeviceTypeInfoEntries { get; private set; }

        public string ExecutableSetupPath { get; set; }

        public string MainPackageDirectory { get; set; }

        public string PackageName { get; set; }

        public string PackageNotes { get; set; }

        public Guid RepositoryId { get; set; }

        #endregion Public Properties
    }
}
