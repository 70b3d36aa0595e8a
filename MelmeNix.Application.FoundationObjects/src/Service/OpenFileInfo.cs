/*
 * Carries the user's choice for one file to open and decides with which access it may be opened,
 * asking the user through the message box service when the file is marked read-only or cannot be
 * written. GetFileAccessType combines the file's attributes, the requested read-only mode and the
 * open attempts of IoAccessChecker, and it may set ReadOnlyMode to true when the user chooses
 * read-only.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using MelmeNix.Application.FoundationObjects.Resources;
using MelmeNix.Application.Infrastructure;
using CommonServiceLocator;

namespace MelmeNix.Application.FoundationObjects.Service
{
    public class OpenFileInfo
    {
        private readonly IMessageBoxService _messageBoxService;

        public OpenFileInfo(string filename, bool cancel, bool readonlymode, IMessageBoxService messageBoxService, bool isFromOldProcess = false)
        {
            Canceled = cancel;
            FileName = filename;
            ReadOnlyMode = readonlymode;
            IsFromOldProcess = isFromOldProcess;
            _messageBoxService = messageBoxService;
        }

        public bool Canceled { get; private set; }

        public bool IsFromOldProcess { get; set; }

        public string FileName { get; set; }

        public bool ReadOnlyMode { get; set; }

        public override string ToString()
        {
            if (Canceled)
            {
                return " - - Canceled";
            }
            return FileName + " - " + (ReadOnlyMode ? "Read/Write" : "ReadOnly");
        }

        /// <summary>
        /// A missing file gives DoNothing with no message, and a requested ReadOnlyMode gives
        /// ReadOnly without any prompt or access check.
        /// </summary>
        public OpenFileAccessType GetFileAccessType()
        {
            if(!File.Exists(FileName))
            {
                return OpenFileAccessType.DoNothing;
            }

            if (ReadOnlyMode)
            {
                return OpenFileAccessType.ReadOnly;
            }
            FileAttributes attributes = File.GetAttributes(FileName);
            if ((attributes&FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
            {
                MessageBoxResult result = _messageBoxService.Show(TokenBundle.ApplicationResourceManager.GetString("MakeFileWriteable_Text_InOpen"), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                if (MessageBoxResult.Yes == result)
                {//If the file has a read-only attribute, ask the user if he wants to make it writeable.
                    try
                    {
                        //If the user wants to make it writeable, remove the read-only attribute.
                        File.SetAttributes(FileName, FileAttributes.Normal);
                        return OpenFileAccessType.ReadAndWrite;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        //If the user has not sufficient write access show message
                        ShowNoAccessMessage();

                        return OpenFileAccessType.DoNothing;
                    }
                }
                if (MessageBoxResult.No == result)
                {//If the user decides to not make the file writeable open it as read only
                    //controll if user has sufficient access else not open
                    if (OpenFileAccessType.DoNothing == IoAccessChecker.HasWriteAccessToFile(FileName))
                    {
                        ShowNoAccessMessage();
                        return OpenFileAccessType.DoNothing;
                    }
                    else
                    {
                        // ReadOnlyMode is updated only on this path; the read-only answer given
                        // later for a file without the attribute leaves it unchanged.
                        ReadOnlyMode = true;
                        return OpenFileAccessType.ReadOnly;
                    }
                }
                // Any other dialog result falls through to the general access check below.
                if (MessageBoxResult.Cancel == result)
                {
                    return OpenFileAccessType.DoNothing;
                }
            }

            OpenFileAccessType fileAccess = IoAccessChecker.HasWriteAccessToFile(FileName);
            if (OpenFileAccessType.DoNothing == fileAccess)
                ShowNoAccessMessage();
            // The file can be read but not written, so the user decides whether to open it
            // read-only; declining turns the result into DoNothing.
            if (OpenFileAccessType.ReadOnly == fileAccess && !AskForOpenReadonlyIfHaveNoWriteAccess())
                return OpenFileAccessType.DoNothing;
            return fileAccess;
        }

        protected bool AskForOpenReadonlyIfHaveNoWriteAccess()
        {
            var resourceManager = TokenBundle.ApplicationResourceManager;
            // The three resource strings are shown on separate lines in one Yes/No message box.
            string msg = resourceManager.GetString("OpenProject_Text_Error") + Environment.NewLine +
                         resourceManager.GetString("OpenProjectFile_Error_HaveNoAccess") + Environment.NewLine
                         + resourceManager.GetString("Open_Text_ReadOnly");
            MessageBoxResult result = _messageBoxService.Show(msg, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
            return result == MessageBoxResult.Yes;
        }

        private void ShowNoAccessMessage()
        {
            var _localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
            string msg = _localizeService.GetLocalizedStringByKey(ResourceCategory.Message, "OpenProject_HaveNoAccess_Message");
            _messageBoxService.Show(msg, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
