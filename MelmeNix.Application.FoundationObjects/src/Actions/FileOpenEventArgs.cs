/*
 * Carries the options for a file-open request: the path, where the request came from, and the
 * temporary, read-only and template-editing flags.
 */
using System;

namespace MelmeNix.Application.FoundationObjects.Actions
{
    public class FileOpenEventArgs : EventArgs
    {
        public string FileName
        {
            get { return m_fileName; }
            set { m_fileName = value; }
        }

        /// <summary>
        /// Indicating whether the open file is called by open with command line
        /// </summary>
        public bool OpenByCommandLine { get; set; }

        public bool IsFromOldProcess { get; set; }

        public bool Temporary
        {
            get { return m_temporary; }
            set { m_temporary = value; }
        }

        public bool ReadOnly
        {
            get { return m_readonly; }
            set { m_readonly = value; }
        }

        public bool IsEditingProjectTemplate { get; set; }

        /// <summary>
        /// A new instance holds an empty string rather than null until a name is set.
        /// </summary>
        private string m_fileName = string.Empty;

        /// <summary>
        /// Both of these flags start as true, so a caller that sets only FileName gets a temporary,
        /// read-only open.
        /// </summary>
        private bool m_temporary = true;

        private bool m_readonly = true;

    }
}
