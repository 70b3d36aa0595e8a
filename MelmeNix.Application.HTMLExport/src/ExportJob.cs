using System;
using System.Collections;
using System.IO;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.HTMLExport
{
    /// <summary>
    /// export job
    /// </summary>
    public class ExportJob
    {
        /// <summary>
        /// page list to be exported
        /// </summary>
        private readonly IList _jobPages;

        /// <summary>
        /// htm file path
        /// </summary>
        private string _projectFile;

        /// <summary>
        /// logo image file path
        /// </summary>
        private string _logoImagePath;

        /// <summary>
        /// save path
        /// </summary>
        private string _saveLocation;

        /// <summary>
        /// save file
        /// </summary>
        private string _saveFile;

        /// <summary>
        /// relative save path
        /// </summary>
        private string _relativeSaveLocation;

        /// <summary>
        /// is pdf report
        /// </summary>
        private bool _isPdfReport;

        /// <summary>
        /// constructor with a flag to indicate if project info is required
        /// </summary>
        /// <param name="startNode">start node</param>
        /// <param name="functionId">function id</param>
        /// <param name="isPdfReport">is pdf report</param>
        public ExportJob(IProjectNode startNode, string functionId, bool isPdfReport)
        {
            StartingNode = startNode;
            FunctionID = functionId;
            _saveLocation = string.Empty;
            SaveFile = string.Empty;
            StartTime = DateTime.Now;
            UserRole = string.Empty;
            _projectFile = string.Empty;
            ApplicationName = string.Empty;
            ApplicationVersion = string.Empty;
            _logoImagePath = string.Empty;
            _isPdfReport = isPdfReport;

            MainPage = new DocumentationPage();
            _jobPages = new ArrayList();
            // A null start node marks a whole-project job; any given node makes it a device job.
            IsProject = startNode == null;
        }

        /// <summary>
        /// is pdf report
        /// </summary>
        public bool IsPdfReport => _isPdfReport;

        /// <summary>
        /// save file
        /// </summary>
        public string SaveFile
        {
            get => _saveFile;
            set
            {
                _saveFile = value;
                // Null or empty leaves the save location unchanged and creates no folder.
                if (!string.IsNullOrEmpty(_saveFile))
                {
                    var saveFileDirectory = Path.GetDirectoryName(_saveFile);
                    var saveFileName = Path.GetFileNameWithoutExtension(_saveFile);
                    var relativeName = PrintResourceBundle.Resources.GetString("Print_Text_DocumentationRelativePath");
                    var documentPath = saveFileName + " - " + relativeName;
                    // Example: "C:\Out\Plant.htm" with relative text "Docs" gives "C:\Out\Plant -
                    // Docs".
                    var fullSaveLocation = Path.Combine(saveFileDirectory, documentPath);

                    // An existing report folder is wiped entirely, so anything left in it from an
                    // earlier export is lost.
                    if (Directory.Exists(fullSaveLocation))
                    {
                        // clear out the content first
                        var dir = new DirectoryInfo(fullSaveLocation);

                        // Only top-level files are reset; read-only files in subfolders can still
                        // make the recursive delete throw.
                        var fileInfos = dir.GetFiles();
                        foreach (var fileInfo in fileInfos)
                        {
                            /* Due to exception in deleting readonly marked file from Device Description,
                              So set file attribute to normal. */                            
                            fileInfo.Attributes = FileAttributes.Normal;
                        }

                        Directory.Delete(fullSaveLocation, true);
                    }

                    // Recreated empty so every page of this job is written into a fresh folder.
                    Directory.CreateDirectory(fullSaveLocation);
                    SaveLocation = fullSaveLocation;
                    RelativeSaveLocation = documentPath;
                }
            }
        }

        /// <summary>
        /// relative save location
        /// </summary>
        public string RelativeSaveLocation
        {
            get
            {   
                // Undoes URL-style escaping of spaces; throws if the setter was never called with
                // a non-null value.
                var relativeSaveLocation = _relativeSaveLocation.Replace("%20", " ");
                return relativeSaveLocation;
            }
            set  =>  _relativeSaveLocation = value;
        }

        /// <summary>
        /// save location
        /// </summary>
        public string SaveLocation
        {
            get
            {
                var saveLocation = _saveLocation.Replace("%20", " ");
                return saveLocation;
            }
            set => _saveLocation = value;
        }

        /// <summary>
        /// start time
        /// </summary>
        public DateTime StartTime
        {
            get;
            private set;
        }

        /// <summary>
        /// user role
        /// </summary>
        public string UserRole
        {
            get;
            set;
        }

        /// <summary>
        /// project file
        /// </summary>
        public string ProjectFile
        {
            get
            {
                var projectFile = _projectFile.Replace("%20", " ");
                // Forward slashes become the platform separator, e.g. "My%20Proj/a.prj" gives "My
                // Proj\a.prj".
                return projectFile.Replace("/", Path.DirectorySeparatorChar.ToString());
            }
            set => _projectFile = value;
        }

        /// <summary>
        /// application name
        /// </summary>
        public string ApplicationName
        {
            get;
            set;
        }

        /// <summary>
        /// application version
        /// </summary>
        public string ApplicationVersion
        {
            get;
            set;
        }

        /// <summary>
        /// logo image path
        /// </summary>
        public string LogoImagePath
        {
            get
            {
                var logoImagePath = _logoImagePath.Replace("%20", " ");
                return logoImagePath;
            }
            set => _logoImagePath = value;
        }

        /// <summary>
        /// main page
        /// </summary>
        public DocumentationPage MainPage
        {
            get;
            set;
        }

        /// <summary>
        /// export page counts
        /// </summary>
        public int PageCount => _jobPages.Count;

        /// <summary>
        /// backup description
        /// </summary>
        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// is project
        /// </summary>
        public bool IsProject
        {
            get;
            private set;
        }

        /// <summary>
        /// start node
        /// </summary>
        public IProjectNode StartingNode
        {
            get;
            private set;
        }

        /// <summary>
        /// function id
        /// </summary>
        public string FunctionID
        {
            get;
            private set;
        }

        #region Public Member Methods

        /// <summary>
        /// Get designated export page
        /// </summary>
        /// <param name="index">index of the requested page</param>
        /// <returns>the page corresponding to the index</returns>
        public DocumentationPage GetPage(int index)
        {
            // Throws for an index outside 0 to PageCount - 1; the cast fails if a non-page was
            // stored.
            return (DocumentationPage)_jobPages[index];
        }

        /// <summary>
        /// add export page
        /// </summary>
        /// <param name="page">documentation page</param>
        public void AddPage(DocumentationPage page)
        {
            _jobPages.Add(page);
        }

        #endregion
    }
}
