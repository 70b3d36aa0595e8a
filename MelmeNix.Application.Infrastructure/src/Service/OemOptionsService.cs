/*
 * Reads and writes OEM options as JSON in OEMOptions.json, under an OEMOptions folder inside the
 * RuntimeOptions application-data path of the OEM settings' application folder. Load and Save both
 * resolve that path first, and resolving it creates the folder if absent. An empty application
 * folder turns persistence off: Load returns new defaults and Save does nothing.
 */
namespace MelmeNix.Application.Infrastructure.Service
{
    using System.ComponentModel.Composition;
    using SensorStudio2.Interfaces.OemOptions;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using FoundationObjects.Service;
    using MelmeNix.Application.PersistencyControl;
    using MelmeNix.Application.Services;

    [Export(typeof(IOemOptionsService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class OemOptionsService : IOemOptionsService
    {
        private readonly IOEMSettings _oemSettings;
        private const string OEMOptionsFileName = "OEMOptions.json";

        [ImportingConstructor]
        public OemOptionsService(IOEMSettings oemSettings)
        {                        
            _oemSettings = oemSettings;
        }

        public OEMOptions Load()
        {
            var oemOptionsFile = GetOemOptionsFile();

            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(OEMOptions));

            if (string.IsNullOrEmpty(oemOptionsFile))
            {
                return new OEMOptions();
            }

            try
            {
                // OpenOrCreate creates an empty file when none exists instead of throwing.
                using (var fs = File.Open(oemOptionsFile, FileMode.OpenOrCreate))
                {
                    // The as-cast yields null rather than throwing if the read object is not an
                    // OEMOptions.
                    return serializer.ReadObject(fs) as OEMOptions;
                }
            }
            catch (SerializationException)
            {
                // Only serialization failures fall back to defaults; I/O errors such as a locked
                // file reach the caller.
                return new OEMOptions();
            }
        }

        private string GetOemOptionsFile()
        {
            var file = string.Empty;

            if (!string.IsNullOrEmpty(_oemSettings.ApplicationFolderUnderUserPublic))
            {
                file = Path.Combine(PrepareOemOptionsFolder(), OEMOptionsFileName);
            }

            return file;
        }

        private string PrepareOemOptionsFolder()
        {
            var oemOptionsFolder = Path.Combine(PathHelper.Instance.GetAppDataPath(_oemSettings.ApplicationFolderUnderUserPublic, "RuntimeOptions"), "OEMOptions");

            if (!Directory.Exists(oemOptionsFolder))
            {
                Directory.CreateDirectory(oemOptionsFolder);
            }

            return oemOptionsFolder;
        }

        public void Save(OEMOptions options)
        {
            var oemOptionsFile = GetOemOptionsFile();

            // A null options object is ignored, leaving any existing file untouched.
            if (options != null && !string.IsNullOrEmpty(oemOptionsFile))
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(OEMOptions));
                // File.Create truncates an existing file, so the written JSON fully replaces the
                // previous options.
                using (var fs = File.Create(oemOptionsFile))
                {
                    serializer.WriteObject(fs, options);
                }
            }
        }
    }
}
