/*
 * Answers whether the current Windows user may write to a directory or open a file for writing.
 * For directories it reads the ACL, lets any Deny rule that covers the user or one of the user's
 * groups win over Allow rules, and for UNC paths it also proves access by creating and deleting a
 * file. For files it does not read ACLs at all; it tries to open the file, first for reading and
 * then for reading and writing, and reports the strongest mode that succeeded. All the checks are
 * static, so the singleton Instance holds no state of its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace MelmeNix.Application.FoundationObjects.Service
{
    public class IoAccessChecker
    {
        #region Fields

        private static IoAccessChecker _ioAccessChecker;


        #endregion

        #region Properties

        /// <summary>
        /// Created lazily on first access with no locking.
        /// </summary>
        public static IoAccessChecker Instance
        {
            get
            {

                if (_ioAccessChecker == null)
                {
                    _ioAccessChecker = new IoAccessChecker();
                }
                return _ioAccessChecker;
            }
        }

        #endregion

        #region public static methods

        /// <summary>
        /// Returns false when the ACL cannot be read at all, for example because the directory is
        /// missing or access is denied, since any exception from GetAccessControl ends the check.
        /// </summary>
        public static bool HasWriteAccessToDirectory(string directory)
        {
            var directoryInfo = new DirectoryInfo(directory);
            DirectorySecurity directoryAccessControl;
            try
            {
                directoryAccessControl = directoryInfo.GetAccessControl();
            }
            catch (Exception)
            {
                /* exceptions indicates that access is denied.*/
                return false;
            }

            // Both explicit and inherited rules are included, and identities are returned as SIDs
            // so they can be compared with the SIDs of the user and the user's groups.
            AuthorizationRuleCollection rules = directoryAccessControl.GetAccessRules(true, true, typeof (SecurityIdentifier));

            bool result = CheckWriteAccessForUser(rules);

            // The prefix is two backslashes, so only UNC paths such as \\server\share get the
            // extra probe; a local path is judged by its ACL alone.
            if (result && directory.StartsWith("\\\\"))
            {
                /*
				 * Microsoft recommends always trying the action instead of checking for ACCESS_DENIED errors.
				 * This should catch also common network errors. */
                try
                {
                    // A GUID file name avoids clashing with existing files; the stream is disposed
                    // before File.Delete so the handle is released and the delete can succeed.
                    FileStream fs = File.Create(directory + "\\" + Guid.NewGuid() + ".txt");
                    string fileName = fs.Name;
                    fs.Dispose();
                    File.Delete(fileName);
                }

                catch (SystemException)
                {
                    return false;
                }
            }

            return result;
        }

        public static OpenFileAccessType HasWriteAccessToFile(string fileName)
        {
            return GetFileAccessByOpenProjectFile(fileName);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Works in two passes over the rules: a matching Deny rule that covers every Write bit
        /// returns false straight away, and only then is a matching Allow rule with every Write bit
        /// required. A rule matches when its SID is the user's own SID or appears in the user's
        /// group list.
        /// </summary>
        private static bool CheckWriteAccessForUser(AuthorizationRuleCollection rules)
        {
            WindowsIdentity currentWindowsIndenty = WindowsIdentity.GetCurrent();
            if (currentWindowsIndenty == null)
            {
                return false;
            }

            IdentityReferenceCollection groups = currentWindowsIndenty.Groups;
            if (currentWindowsIndenty.User == null || groups == null)
            {
                return false;
            }

            string sidCurrentUser = currentWindowsIndenty.User.Value;


            if (rules.OfType<FileSystemAccessRule>().Any(r =>
                                                                {
                                                                    if (groups.Contains(r.IdentityReference) ||
                                                                        r.IdentityReference.Value == sidCurrentUser)
                                                                    {
                                                                        if (r.AccessControlType ==
                                                                            AccessControlType.Deny)
                                                                        {
                                                                            // FileSystemRights.Write combines several bits, so a
                                                                            // rule granting or denying only WriteData does not
                                                                            // count: (WriteData & Write) differs from Write, and
                                                                            // the rule is skipped.
                                                                            if ((r.FileSystemRights &
                                                                                 FileSystemRights.Write) ==
                                                                                FileSystemRights.Write)
                                                                            {
                                                                                return true;
                                                                            }
                                                                        }
                                                                    }
                                                                    return false;
                                                                })
                )
            {
                return false;
            }

            return rules.OfType<FileSystemAccessRule>().Any(r =>
                                                                {
                                                                    if (groups.Contains(r.IdentityReference) ||
                                                                        r.IdentityReference.Value == sidCurrentUser)
                                                                    {
                                                                        if (r.AccessControlType ==
                                                                            AccessControlType.Allow)
                                                                        {
                                                                            return
                                                                                (r.FileSystemRights &
                                                                                 FileSystemRights.Write) ==
                                                                                FileSystemRights.Write;
                                                                        }
                                                                    }
                                                                    return false;
                                                                });
        }

        /// <summary>
        /// Both opens are attempts and not ACL reads, so the result also reflects locks held by
        /// other processes.
        /// </summary>
        private static OpenFileAccessType GetFileAccessByOpenProjectFile(string fileName)
        {
            OpenFileAccessType openFileAccessType;
            try
            {
                // FileShare.ReadWrite lets this read-only open succeed even while another process
                // has the file open for writing; any failure leaves DoNothing.
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    openFileAccessType = fs.CanRead ? OpenFileAccessType.ReadOnly : OpenFileAccessType.DoNothing;
                }
            }
            catch (Exception)
            {
                openFileAccessType = OpenFileAccessType.DoNothing;
            }
            try
            {
                // With FileShare.Read this open fails if another process already holds the file
                // open for writing, in which case the result from the first attempt (ReadOnly or
                // DoNothing) is kept.
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.ReadWrite, FileShare.Read))
                {
                    if (fs.CanWrite)
                        openFileAccessType = OpenFileAccessType.ReadAndWrite;
                }
            }
            catch (Exception)
            {
            }
            return openFileAccessType;
        }
        #endregion
    }
}
