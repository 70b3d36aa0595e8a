/*
 * Translates between the DTM dialog enums and the application's message-box enums. It maps icon
 * type, button set and default button in one direction, and maps the user's result back to a DTM
 * result code. ShowDialog in BaseAppEnvironmentGui uses all four overloads around a single message
 * box. Values that no case lists fall back to no icon, a lone Ok button, the first button as
 * default, and a Cancel result.
 */
using System.Windows;
using MelmeNix.Runtime.Callbacks;
using DefaultButton = MelmeNix.Application.DefaultButton;
using MessageBoxButton = System.Windows.MessageBoxButton;
using MessageBoxButtons = MelmeNix.Application.MessageBoxButtons;
using MessageBoxIcon = MelmeNix.Application.MessageBoxIcon;
using MessageBoxResult = MelmeNix.Application.MessageBoxResult;

namespace MelmeNix.Application.Services
{
    internal class BaseAppConverter
    {
        public static MessageBoxIcon Convert(DTMDialog.MessageTypeEnum icon)
        {
            switch (icon)
            {
                // An exclamation becomes Warning and a stop becomes Error. The other two keep
                // their meaning.
                case DTMDialog.MessageTypeEnum.MessageTypeExclamation:
                    return MessageBoxIcon.Warning;

                case DTMDialog.MessageTypeEnum.MessageTypeInformation:
                    return MessageBoxIcon.Information;

                case DTMDialog.MessageTypeEnum.MessageTypeQuestion:
                    return MessageBoxIcon.Question;

                case DTMDialog.MessageTypeEnum.MessageTypeStop:
                    return MessageBoxIcon.Error;

                default:
                    return MessageBoxIcon.None;
            }
        }

        public static MessageBoxButtons Convert(DTMDialog.MessageButtonsEnum buttons)
        {
            switch (buttons)
            {
                case DTMDialog.MessageButtonsEnum.MessageButtonsAbortRetryIgnore:
                    return MessageBoxButtons.AbortRetryIgnore;

                case DTMDialog.MessageButtonsEnum.MessageButtonsOK:
                    return MessageBoxButtons.Ok;

                case DTMDialog.MessageButtonsEnum.MessageButtonsOKCancel:
                    return MessageBoxButtons.OkCancel;

                case DTMDialog.MessageButtonsEnum.MessageButtonsRetryCancel:
                    return MessageBoxButtons.RetryCancel;

                case DTMDialog.MessageButtonsEnum.MessageButtonsYesNo:
                    return MessageBoxButtons.YesNo;

                case DTMDialog.MessageButtonsEnum.MessageButtonsYesNoCancel:
                    return MessageBoxButtons.YesNoCancel;

                // Unknown button sets collapse to a single Ok button, so the dialog always has at
                // least one button.
                default:
                    return MessageBoxButtons.Ok;
            }
        }

        /// <summary>
        /// The requested default is read against the button set, because the same "third button"
        /// request means different things for two- and three-button sets.
        /// </summary>
        public static DefaultButton Convert(DTMDialog.DefaultMessageButtonsEnum defaultButton,
            DTMDialog.MessageButtonsEnum buttons)
        {
            switch (defaultButton)
            {
                case DTMDialog.DefaultMessageButtonsEnum.DefaultMessageButton3:
                    // For a two-button set, a third default is clamped to the last button. For
                    // example, OKCancel with a third default selects Second (Cancel). A lone OK or
                    // an unknown set stays on the first button.
                    switch (buttons)
                    {
                        case DTMDialog.MessageButtonsEnum.MessageButtonsOKCancel:
                        case DTMDialog.MessageButtonsEnum.MessageButtonsRetryCancel:
                        case DTMDialog.MessageButtonsEnum.MessageButtonsYesNo:
                            return DefaultButton.Second;

                        case DTMDialog.MessageButtonsEnum.MessageButtonsYesNoCancel:
                        case DTMDialog.MessageButtonsEnum.MessageButtonsAbortRetryIgnore:
                            return DefaultButton.Third;

                        default:
                            return DefaultButton.First;
                    }
                // The help default maps to the third button regardless of how many buttons the set
                // has.
                case DTMDialog.DefaultMessageButtonsEnum.DefaultMessageButtonsMsgBoxHelp:
                    return DefaultButton.Third;

                // The set-foreground default is mapped to the second button.
                case DTMDialog.DefaultMessageButtonsEnum.DefaultMessageButtonsMsgBoxSetForeground:
                    return DefaultButton.Second;

                // A second default maps to the second button for every set, Retry/Cancel included.
                case DTMDialog.DefaultMessageButtonsEnum.DefaultMessageButton2:
                    return DefaultButton.Second;

                // Every other requested default, including the first, selects the first button.
                default:
                    return DefaultButton.First;
            }
        }

        /// <summary>
        /// Converts the button the user pressed back into the code returned to the DTM. Each listed
        /// result maps to its namesake.
        /// </summary>
        public static DTMDialog.ResultMessageEnum Convert(MessageBoxResult messageBoxResult)
        {
            switch (messageBoxResult)
            {
                case MessageBoxResult.Ignore:
                    return DTMDialog.ResultMessageEnum.ResultMessageIgnore;

                case MessageBoxResult.Retry:
                    return DTMDialog.ResultMessageEnum.ResultMessageRetry;

                case MessageBoxResult.TryAgain:
                    return DTMDialog.ResultMessageEnum.ResultMessageTryAgain;

                case MessageBoxResult.Continue:
                    return DTMDialog.ResultMessageEnum.ResultMessageContinue;

                case MessageBoxResult.OK:
                    return DTMDialog.ResultMessageEnum.ResultMessageOK;

                case MessageBoxResult.Yes:
                    return DTMDialog.ResultMessageEnum.ResultMessageYes;

                case MessageBoxResult.No:
                    return DTMDialog.ResultMessageEnum.ResultMessageNo;

                // Any result not listed above is reported to the DTM as a cancel.
                default:
                    return DTMDialog.ResultMessageEnum.ResultMessageCancel;
            }
        }
    }
}
