/*
 * Finds a dependencies folder from a configured path resolved against the bin folder, reads each
 * matching manifest file in it, and pairs each deserialized manifest with the type it names.
 * LoadManifests is the entry point: it returns null when the folder is missing, otherwise the list
 * built by ValidateDependencies, which hands each file to ValidateDependency. A file that throws
 * while being read, deserialized or loaded is logged and left out of the list.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using MelmeNix.DtmInterop;
using MelmeNix.Runtime;
using MelmeNix.Runtime.Utilities;

internal sealed class ManifestLoader : ServiceBase
{
    internal ManifestLoader(IBaseAspects baseAspects)
        : base(baseAspects)
    {
    }

    internal List<Tuple<DtmInteropManifest, Type>> LoadManifests()
    {
        DirectoryInfo dependenciesDirectory = this.GetDependenciesDirectory();
        if (!dependenciesDirectory.Exists)
        {
            // A missing folder gives null rather than an empty list, so callers must check for
            // null; an existing folder with no matching files gives an empty list.
            return null;
        }

        return this.ValidateDependencies(dependenciesDirectory);
    }

    private DirectoryInfo GetDependenciesDirectory()
    {
        DirectoryInfo dependenciesDirInfo = new(this.GetDependenciesDir());
        string message = string.Format(StringResources.LocalizedString14(), dependenciesDirInfo.FullName);
        LogEvent(LogEventTypeEnum.InformationDiagnostic, message);
        return dependenciesDirInfo;
    }

    private List<Tuple<DtmInteropManifest, Type>> ValidateDependencies(DirectoryInfo dependenciesDirInfo)
    {
        List<Tuple<DtmInteropManifest, Type>> types = [];

        foreach (FileInfo file in dependenciesDirInfo.GetFiles(ResourceStrings.bk(-1209110555)))
        {
            this.ValidateDependency(file, types);
        }

        return types;
    }

    private void ValidateDependency(FileInfo file, List<Tuple<DtmInteropManifest, Type>> types)
    {
        try
        {
            string message = string.Format(CultureInfo.InvariantCulture, StringResources.LocalizedString13(), file.Name);
            LogEvent(LogEventTypeEnum.InformationDiagnostic, message);

            DtmInteropManifest manifest = this.DeserializeInteropManifest(file);
            // The type is null when the assembly has no class by that name, because
            // Assembly.GetType without throwOnError returns null; such pairs are still added.
            Type type = this.LoadTypeFromManifest(manifest);

            types.Add(Tuple.Create(manifest, type));
        }
        catch (Exception exception)
        {
            // Catching every exception here lets one bad file be skipped while the loop goes on
            // with the rest.
            string message = string.Format(CultureInfo.InvariantCulture, StringResources.LocalizedString12(), file.FullName);
            LogEvent(LogEventTypeEnum.Error, message);
            LogEvent(LogEventTypeEnum.Exception, exception.Message, exception);
        }
    }

    private DtmInteropManifest DeserializeInteropManifest(FileInfo file)
    {
        using StreamReader reader = new(file.FullName);
        return DataContractHelper.Deserialize<DtmInteropManifest>(reader.ReadToEnd());
    }

    private Type LoadTypeFromManifest(DtmInteropManifest manifest)
    {
        Assembly dependencyAssembly = Assembly.Load(manifest.AssemblyName);
        if (dependencyAssembly == null)
        {
            return null;
        }

        return dependencyAssembly.GetType(manifest.ClassName);
    }

    private string GetDependenciesDir()
    {
        // The configured path is made absolute against the bin folder before a fixed subfolder
        // name is appended.
        return Path.Combine(GetDependenciesRelativeDir(), ResourceStrings.bk(-1209110583));
    }

    private string GetDependenciesRelativeDir()
    {
        return PathService.ToAbsolute(
            Settings.GetSetting(ResourceStrings.bk(-1209110568), ResourceStrings.bk(-1209110765)),
            BaseFolder.Bin);
    }
}
