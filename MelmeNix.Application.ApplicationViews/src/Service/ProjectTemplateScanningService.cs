/*
 * Finds project template files in the configured templates folder and reports each one, as a
 * ProjectTemplateInfo, to a callback supplied by the caller. ScanProjectTemplates compares the
 * newest write time of the folder and its templates with the time stored after the last full scan.
 * When something is newer, it rebuilds the cache in file-name order and extracts any embedded
 * image to a temp file. Otherwise it replays the cached entries. The cached infos, the temp image
 * paths and the last-update time are instance state shared across calls, and temp images are
 * deleted before each rebuild and in the finalizer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using DevExpress.Xpf.Editors.Helpers;
using CommonServiceLocator;
using MelmeNix.Application.ApplicationViews.Model;
using MelmeNix.Application.FoundationObjects.Actions;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using System.Windows.Input;

namespace MelmeNix.Application.ApplicationViews.Service
{
    [Export(typeof(IProjectTemplateScanningService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProjectTemplateScanningService : IProjectTemplateScanningService
    {
        /// <summary>
        /// Starts at MinValue so that the first scan which finds templates takes the rebuild
        /// branch, since any real write time is later.
        /// </summary>
        private DateTime _templateFolderLastUpdateTime = DateTime.MinValue;
        private readonly List<ProjectTemplateInfo> _cachedProjectTemplateInfos = new List<ProjectTemplateInfo>();
        /// <summary>
        /// Paths of temp files holding decoded template images; this instance owns them and
        /// DeleteTempImageFiles removes them.
        /// </summary>
        private readonly List<string> _cachedTemplateImageFiles = new List<string>();

        /// <summary>
        /// Calls the callback once per template, from a fresh build or from cache. It returns
        /// without calling it if the callback is null, templates are unsupported, or no file has
        /// the template extension; in that last case the old cache is left as it is.
        /// </summary>
        public void ScanProjectTemplates(ProjectTemplateFoundHandler projectTemplateFoundCallback)
        {
            if (projectTemplateFoundCallback == null)
            {
                return;
            }

            var projectTemplateService = ServiceLocator.Current.GetInstance<IProjectTemplateService>();
            if (!projectTemplateService.SupportProjectTemplate())
            {
                return;
            }

            FileInfo[] allTemplates = GetAllTemplateFiles(projectTemplateService);
            if (allTemplates.Length == 0)
            {
                return;
            }

            // Example: if the stored time is 10:00 and a template was saved at 10:05, then 10:00 <
            // 10:05, so the templates are rebuilt and 10:05 is stored; a later call with no newer
            // write replays the cache.
            var lastUpdateTime = GetLastUpdateTime(allTemplates);
            if (_templateFolderLastUpdateTime < lastUpdateTime)
            {
                GenerateProjectTemplateInfo(allTemplates, projectTemplateFoundCallback);
                // Stored only after the rebuild has completed, so if a callback throws, the old
                // time stays and the next call rescans.
                _templateFolderLastUpdateTime = lastUpdateTime;
            }
            else
            {
                // ProjectTemplate folder has no need to rescan and only view cached templates
                EmulateScan(projectTemplateFoundCallback);
            }
        }

        /// <summary>
        /// Finalizer cleanup of temp images; it runs whenever the garbage collector finalizes the
        /// instance, not at a fixed point.
        /// </summary>
        ~ProjectTemplateScanningService()
        {
            DeleteTempImageFiles();
        }

        /// <summary>
        /// Takes the maximum of the folder's own write time and every template's write time, so
        /// that changes to the folder's entries, not only edits inside a file, can trigger a
        /// rescan.
        /// </summary>
        private DateTime GetLastUpdateTime(FileInfo[] allTemplates)
        {
            string folder = GetTemplateFolder();
            var templateFolderInfo = new DirectoryInfo(folder);
            var lastUpdateTime = templateFolderInfo.LastWriteTime;
            allTemplates.ForEach(t =>
                {
                    if (t.LastWriteTime > lastUpdateTime)
                    {
                        lastUpdateTime = t.LastWriteTime;
                    }
                });
            return lastUpdateTime;
        }

        private static FileInfo[] GetAllTemplateFiles(IProjectTemplateService projectTemplateService)
        {
            string folder = GetTemplateFolder();

            var templateFolderInfo = new DirectoryInfo(folder);
            // The extension is turned into a wildcard, e.g. ".ext" becomes "*.ext"; only the top
            // level of the folder is searched.
            return templateFolderInfo.GetFiles("*" + projectTemplateService.GetProjectTemplateExtension());
        }

        /// <summary>
        /// Creates the configured folder when it is missing, so the DirectoryInfo calls that follow
        /// find an existing directory.
        /// </summary>
        private static string GetTemplateFolder()
        {
            string templateFolder = ServiceLocator.Current.GetInstance<IProjectTemplateSetting>().ProjectTemplatesLocation;
            // create directory if necessary
            if (!Directory.Exists(templateFolder))
            {
                Directory.CreateDirectory(templateFolder);
            }
            return templateFolder;
        }

        private void GenerateProjectTemplateInfo(FileInfo[] allTemplates, ProjectTemplateFoundHandler projectTemplateFoundCallback)
        {
            // Old entries and their temp images are discarded first, so repeated rebuilds do not
            // pile up stale infos or files.
            _cachedProjectTemplateInfos.Clear();

            DeleteTempImageFiles();

            // sorted by templateName, base on Title requirement
            var sortedTemplateFiles = new SortedList<string, FileInfo>();
            foreach (var fileInfo in allTemplates)
            {
                // Keys are file names without extension, so entries come out in sorted name order;
                // SortedList.Add throws if a key is already present.
                sortedTemplateFiles.Add(Path.GetFileNameWithoutExtension(fileInfo.FullName), fileInfo);
            }

            foreach (var templateFile in sortedTemplateFiles)
            {
                FileInfo fileInfo = templateFile.Value;
                string filePath = fileInfo.FullName;
                string templateName = Path.GetFileNameWithoutExtension(filePath);

                // The command is bound to OpenTemplateProjectExecute, which expects the
                // ProjectTemplateInfo itself as its parameter.
                var templateInfo = new ProjectTemplateInfo
                {
                    TemplateName = templateName,
                    TemplateFullPath = filePath,
                    TemplateIconPath = GetTemplateIcon(filePath),
                    TemplateDisplayName = GetTemplateDisplayName(filePath, templateName),
                    OpenProjectTemplateCommand = new Cinch.SimpleCommand<object, object>(OpenTemplateProjectExecute)
                };

                // Reported before it is cached, so listeners receive entries in sorted order as
                // they are built.
                projectTemplateFoundCallback(templateInfo);
                _cachedProjectTemplateInfos.Add(templateInfo);
            }
        }

        /// <summary>
        /// Asks the template service for a base64 image, decodes it and writes it to a randomly
        /// named temp file, returning that path. No image, an empty string, bad base64 or an IO
        /// error all end at the default icon URI.
        /// </summary>
        private string GetTemplateIcon(string templatePath)
        {
            string icon = string.Empty;
            if (ServiceLocator.Current.GetInstance<IProjectTemplateService>().ReadProjectTemplateImage(templatePath, out icon))
            {
                if (icon.Length > 0)
                {
                    try
                    {
                        string tempFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                        // Malformed base64 throws FormatException, which falls back to the default icon.
                        byte[] data = Convert.FromBase64String(icon);
                        File.WriteAllBytes(tempFile, data);

                        // Recorded so the next rebuild or the finalizer deletes it.
                        _cachedTemplateImageFiles.Add(tempFile);

                        return tempFile;
                    }
                    catch (IOException)
                    {
                    }
                    catch (FormatException)
                    {
                    }
                }
            }
            return ServiceLocator.Current.GetInstance<IProjectTemplateSetting>().DefaultProjectTemplateIconUri.AbsoluteUri;
        }

        /// <summary>
        /// Uses the display name read from the template, or the file name without extension when
        /// none can be read.
        /// </summary>
        private string GetTemplateDisplayName(string templatePath, string fallbackDisplayName)
        {
            string displayName;
            if (!ServiceLocator.Current.GetInstance<IProjectTemplateService>().ReadProjectTemplateDisplayName(templatePath, out displayName))
            {
                return fallbackDisplayName;
            }
            return displayName;
        }

        /// <summary>
        /// Replays the cached objects in their stored sorted order, including the temp icon paths
        /// written by the last rebuild.
        /// </summary>
        private void EmulateScan(ProjectTemplateFoundHandler projectTemplateFoundCallback)
        {
            _cachedProjectTemplateInfos.ForEach(t =>
            {
                projectTemplateFoundCallback(t);
            });
        }

        /// <summary>
        /// Builds an entry not backed by a template file: the display name equals the name, the
        /// caller supplies the icon and command, and nothing is cached or given a full path.
        /// </summary>
        public IProjectTemplateInfo CreateConstantProjectTemplate(string templateName, ICommand command, string uriIcon, bool isDefault = false)
        {
            return new ProjectTemplateInfo
                       {
                           TemplateName = templateName,
                           TemplateDisplayName = templateName,
                           TemplateIconPath = uriIcon,
                           IsDefault = isDefault,
                           OpenProjectTemplateCommand = command
                       };
        }

        /// <summary>
        /// Ignores any parameter that is not a ProjectTemplateInfo; otherwise it opens the template
        /// file through the project Open action as a normal open, not as template editing.
        /// </summary>
        private void OpenTemplateProjectExecute(object obj)
        {
            var projectTemplateInfo = obj as ProjectTemplateInfo;
            if (projectTemplateInfo == null)
            {
                return;
            }

            var fileOpenEventArgs = new FileOpenEventArgs
            {
                FileName = projectTemplateInfo.TemplateFullPath,
                IsEditingProjectTemplate = false,
                IsFromOldProcess = false
            };

            var projectActions = ServiceLocator.Current.GetInstance<IProjectManagementActions>();
            projectActions.Open.ExecuteAction(fileOpenEventArgs);
        }

        /// <summary>
        /// Deletes every recorded temp file, skipping IOExceptions, then forgets all paths whether
        /// or not each delete succeeded.
        /// </summary>
        private void DeleteTempImageFiles()
        {
            _cachedTemplateImageFiles.ForEach(f =>
            {
                try
                {
                    File.Delete(f);
                }
                catch (IOException)
                {
                }
            });
            _cachedTemplateImageFiles.Clear();
        }
    }
}
