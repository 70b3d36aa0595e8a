/*
 * Holds the user's choices for one DTM setup package: main folder, package name, hints, target
 * repository, executable and additional files. Text properties are trimmed on set, and every
 * setter raises PropertyChanged. CompareTo works as an equality test against an
 * UploadDtmSetupInformation, returning 0 when every choice matches and -1 otherwise, so it gives
 * no ordering for sorting.
 */
using lorveZa.Model.Device;
using MelmeNix.Application.lorveZa.Integration.Interface.Model;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace MelmeNix.Application.lorveZa.Integration.Interface.Model
{
    public class DtmSetupInformation : INotifyPropertyChanged, IComparable
    {
        #region Private Fields

        private String _mainPackageFolder;
        private ExecutableFile _executableFile;
        private String _selectRepositoryName;
        private String _packageHints;
        private String _packageName;
        private RepositoryItem _selectRepository;

        #endregion Private Fields

        #region Public Events

        /// <summary>
        /// The empty default handler lets the setters call PropertyChanged directly with no null
        /// check, even before anyone subscribes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (g, h) =>
           {
           };

        #endregion Public Events

        #region Public Constructors

        public DtmSetupInformation()
        {
            // Collections start empty rather than null. MatchAdditionalFiles treats a null list as
            // a mismatch, so two fresh instances can still compare equal.
            this.AdditionalFiles = new ObservableCollection<AdditionalFileDataEntry>();
            this.DeviceTypes = new List<DeviceType>();
            this.ExecutableFiles = new ObservableCollection<ExecutableFile>();
        }

        #endregion Public Constructors

        #region Public Properties

        public ObservableCollection<AdditionalFileDataEntry> AdditionalFiles { get; set; }

        public List<DeviceType> DeviceTypes { get; set; }

        public ObservableCollection<ExecutableFile> ExecutableFiles { get; set; }

        /// <summary>
        /// Null is stored as null; any other value is trimmed, so " C:\pkg " is stored as "C:\pkg".
        /// CompareTo therefore compares trimmed text.
        /// </summary>
        public String MainPackageFolder
        {
            get
            {
                return this._mainPackageFolder;
            }
            set
            {
                if (value == null)
                {
                    this._mainPackageFolder = null;
                }
                else
                {
                    this._mainPackageFolder = value.Trim();
                }

                PropertyChanged(this, new PropertyChangedEventArgs("MainPackageFolder"));
            }
        }

        /// <summary>
        /// Trimmed the same way, so a value of only spaces becomes an empty string, not null.
        /// </summary>
        public String PackageHints
        {
            get
            {
                return this._packageHints;
            }
            set
            {
                if (value == null)
                {
                    this._packageHints = null;
                }
                else
                {
                    this._packageHints = value.Trim();
                }

                PropertyChanged(this, new PropertyChangedEventArgs("PackageHints"));
            }
        }

        /// <summary>
        /// Trimmed the same way; the event fires even when the new value equals the old one.
        /// </summary>
        public String PackageName
        {
            get
            {
                return this._packageName;
            }
            set
            {
                if (value == null)
                {
                    this._packageName = null;
                }
                else
                {
                    this._packageName = value.Trim();
                }

                PropertyChanged(this, new PropertyChangedEventArgs("PackageName"));
            }
        }

        /// <summary>
        /// Stored without checks; CompareTo compares this by reference, not by Id or Name.
        /// </summary>
        public RepositoryItem SelectedRepository
        {
            get
            {
                return this._selectRepository;
            }
            set
            {
                this._selectRepository = value;
                PropertyChanged(this, new PropertyChangedEventArgs("SelectedRepository"));
            }
        }

        /// <summary>
        /// CompareTo treats two different ExecutableFile objects as equal when their FullPath
        /// strings match.
        /// </summary>
        public ExecutableFile SelectedExecutableFile
        {
            get
            {
                return this._executableFile;
            }
            set
            {
                this._executableFile = value;
                PropertyChanged(this, new PropertyChangedEventArgs("SelectedExecutableFile"));
            }
        }

        public String SelectRepositoryName
        {
            get
            {
                return this._selectRepositoryName;
            }
            set
            {
                // An empty string is ignored and raises no event, but null is stored. Null is
                // therefore the only way to clear the name once it is set.
                if (value == string.Empty)
                    return;
                this._selectRepositoryName = (value);
                PropertyChanged(this, new PropertyChangedEventArgs("SelectRepositoryName"));
            }
        }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Any argument that is not an UploadDtmSetupInformation, including null or a
        /// DownloadDtmSetupInformation, yields -1. The result is never positive.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null)
            {
                return -1;
            }

            var uploadInformation = obj as UploadDtmSetupInformation;
            if (uploadInformation == null)
            {
                return -1;
            }

            // Folder and repository name compare as strings, the repository by reference, and
            // additional files pairwise in order.
            if (this.MainPackageFolder == uploadInformation.MainPackageFolder
                && this.SelectRepositoryName == uploadInformation.SelectRepositoryName
                && this.SelectedRepository == uploadInformation.SelectedRepository
                && this.MatchAdditionalFiles(this.AdditionalFiles, uploadInformation.AdditionalFiles))
            {
                // Executables match when they are the same reference, which includes both being
                // null, or when both are set with equal FullPath. One null and one set is a
                // mismatch.
                if (this.SelectedExecutableFile == uploadInformation.SelectedExecutableFile
                    || (this.SelectedExecutableFile != null && uploadInformation.SelectedExecutableFile != null
                        && this.SelectedExecutableFile.FullPath == uploadInformation.SelectedExecutableFile.FullPath))
                {
                    // Hints and name compare with ordinal, case-sensitive string equality after
                    // the trimming done in their setters.
                    if (this.PackageHints == uploadInformation.PackageHints && this.PackageName == uploadInformation.PackageName)
                    {
                        return 0;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Order matters: [a.txt, b.txt] against [b.txt, a.txt] fails at index 0. Two empty lists
        /// match.
        /// </summary>
        private bool MatchAdditionalFiles(IList<AdditionalFileDataEntry> first, IList<AdditionalFileDataEntry> second)
        {
            if (first == null || second == null)
            {
                return false;
            }

            if (first.Count != second.Count)
            {
                return false;
            }

            for (int i = 0; i < first.Count; i++)
            {
                // FullName returns an empty string rather than null for an entry without a file,
                // so Equals always has a string to call on. The comparison is ordinal and
                // case-sensitive.
                if (!first[i].FullName.Equals(second[i].FullName))
                {
                    return false;
                }
            }

            return true;
        }

        #endregion Public Methods
    }
}
