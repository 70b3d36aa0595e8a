/*
 * Loads and saves one OEMOptions object as JSON in a file whose folder is built from the public
 * folder root, the ApplicationFolderUnderUserPublic setting and a fixed RuntimeOptions\OEMOptions
 * subfolder. Both Load and Save resolve the path through GetOemOptionsFile, which creates the
 * folder as a side effect. When the setting is empty there is no path: Load returns default
 * options and Save does nothing.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Windows;
using SensorStudio2.Interfaces.OemOptions;
using MelmeNix.Application.Infrastructure;
using System.ComponentModel.Composition;

namespace SensorStudio2.Services.Options
{
    /// <summary>
    /// MEF creates one shared instance, so every importer of IOemOptionsService reads and writes
    /// the same file.
    /// </summary>
    [Export(typeof(IOemOptionsService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OemOptionsService : IOemOptionsService
    {
        private readonly IOEMSettings _oemSettings;
        private const string OEMOptionsFolderName = @"RuntimeOptions\OEMOptions";
        private const string OEMOptionsFileName = @"OEMOptions.json";

        [ImportingConstructor]
        public OemOptionsService(IOEMSettings oemSettings)
        {
            _oemSettings = oemSettings;
        }

        /// <summary>
        /// Returns a new default OEMOptions when no path is configured or the content cannot be
        /// deserialized; other exceptions, such as IO errors, reach the caller.
        /// </summary>
        public OEMOptions Load()
        {
            var oemOptionsFile = GetOemOptionsFile();
            var serializerOemOptions = new DataContractJsonSerializer(typeof(OEMOptions));

            if (string.IsNullOrEmpty(oemOptionsFile))
            {
                return new OEMOptions();
            }

            try
            {
                // OpenOrCreate creates a missing file with no content before the read instead of
                // failing with FileNotFoundException.
                using (var stream = File.Open(oemOptionsFile, FileMode.OpenOrCreate))
                {
                    return serializerOemOptions.ReadObject(stream) as OEMOptions;
                }
            }
            catch (SerializationException)
            {
                return new OEMOptions();
            }
        }

        /// <summary>
        /// An empty string means no storage location, and both Load and Save test for it.
        /// </summary>
        private string GetOemOptionsFile()
        {
            string oemOptionsFile = string.Empty;
            if (!string.IsNullOrEmpty(_oemSettings.ApplicationFolderUnderUserPublic))
            {
                oemOptionsFile = Path.Combine(PrepareOemOptionsFolder(), OEMOptionsFileName);
            }
            return oemOptionsFile;
        }


        /// <summary>
        /// Creates the folder on every lookup, so a Load on a fresh machine leaves the directory
        /// tree behind.
        /// </summary>
        private string PrepareOemOptionsFolder()
        {
            var oemOptionsFolder = Path.Combine(GetAppDataRootPath(_oemSettings.ApplicationFolderUnderUserPublic),
                OEMOptionsFolderName);
            if (!Directory.Exists(oemOptionsFolder))
            {
                Directory.CreateDirectory(oemOptionsFolder);
            }
            return oemOptionsFolder;
        }

        /// <summary>
        /// Overwrites the whole file with File.Create; null options or an unset folder setting skip
        /// the write entirely.
        /// </summary>
        public void Save(OEMOptions options)
        {
            var oemOptionsFile = GetOemOptionsFile();
            if (options != null && !string.IsNullOrEmpty(oemOptionsFile))
            {
                var serializerOemOptions = new DataContractJsonSerializer(typeof(OEMOptions));
                using (var stream = File.Create(oemOptionsFile))
                {
                    serializerOemOptions.WriteObject(stream, options);
                }
            }
        }

        private string GetAppDataRootPath(string companyNameAndProductName)
        {
            return Path.Combine(GetSystemPublicFolderPath(), companyNameAndProductName);
        }

        /// <summary>
        /// For example, if CommonDocuments is C:\Users\Public\Documents, its parent C:\Users\Public
        /// becomes the root.
        /// </summary>
        private string GetSystemPublicFolderPath()
        {
            if (Environment.OSVersion.Version.Major > 5)
            {
                // Vista and later
                var publicFolderRoot = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
                // Falls back to the shared application data folder when the public documents
                // folder cannot be resolved.
                if (string.IsNullOrEmpty(publicFolderRoot))
                {
                    return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                }
                else
                {
                    var publicFolderPath = new DirectoryInfo(publicFolderRoot);
                    // With no parent the root is empty, and Path.Combine then yields a path that
                    // starts at the application folder name.
                    return publicFolderPath.Parent?.FullName ?? string.Empty;
                }
            }
            // Used when the OS major version is 5 or lower.
            return Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
        }
    }
}
