/*
 * Shows localized message boxes through a dialog service and a message-box view model, both
 * resolved from the common service locator on each call. Every public Show overload narrows to one
 * of the private ShowMessageBoxDialog variants, filling in defaults: OK button, Information icon,
 * first default button, an icon-derived caption and an empty message key. Each call sets the view
 * model's title, copy-to-clipboard visibility and content, shows it with ShowDialog, and then maps
 * the view model's nullable DialogResult back to a MessageBoxResult according to the button set.
 * The ShowDtmMessage variants follow the same path but pass a DTM id and leave the dialog position
 * unset.
 */
using System;
using System.ComponentModel.Composition;
using System.Windows;
using MelmeNix.Application.Infrastructure.Utility;
namespace MelmeNix.Application.Infrastructure.Utility
{
    [Export(typeof(IMessageBoxService))]
    public class MessageBoxService : IMessageBoxService
    {
        /// <summary>
        /// Message length, in characters, above which the copy-to-clipboard button is shown even
        /// for icons that would not show it otherwise.
        /// </summary>
        private const int MessageIsLongEnoughToCopy = 245;
        /// <summary>
        /// Supplies the image source for the icon shown in the dialog.
        /// </summary>
        private readonly IMessageBoxIconProvider _messageBoxIconProvider;

        [ImportingConstructor]
        public MessageBoxService(IMessageBoxIconProvider messageBoxIconProvider)
        {
            _messageBoxIconProvider = messageBoxIconProvider;
        }

        /// <summary>
        /// Builds the window caption. The icon selects a localization key, the text is looked up in
        /// the Applications category, and the OEM application name is appended after " - ". For
        /// example, Warning maps to the key MessageBox_Caption_Warning, giving the localized
        /// warning caption followed by " - " and the application name.
        /// </summary>
        private static string GetCaption(MessageBoxIcon messageBoxIcon)
        {
            // Icons that the switch below does not match fall back to their enum name as the
            // lookup key.
            var caption = messageBoxIcon.ToString();
            switch (messageBoxIcon)
            {
                case MessageBoxIcon.Information:
                    caption = "MessageBox_Caption_Information";
                    break;
                case MessageBoxIcon.Error:
                // Hand and Stop share the error caption with Error.
                case MessageBoxIcon.Hand:
                case MessageBoxIcon.Stop:
                    caption = "MessageBox_Caption_Error";
                    break;
                case MessageBoxIcon.Exclamation:
                case MessageBoxIcon.Warning:
                    caption = "MessageBox_Caption_Warning";
                    break;
                case MessageBoxIcon.Question:
                    caption = "MessageBox_Caption_Question";
                    break;
            }
            // Both services are resolved from the global locator on every call rather than
            // injected, so a locator must be configured before any caption is built.
            var oemSettings = CommonServiceLocator.ServiceLocator.Current.GetInstance<IOEMSettings>();
            var localizeService = CommonServiceLocator.ServiceLocator.Current.GetInstance<ILocalizeService>();
            return localizeService.GetLocalizedStringByKey(ResourceCategory.Applications, caption) + " - " + oemSettings.ApplicationName;
        }

        /// <summary>
        /// Translates the view model's tri-state DialogResult into the result for the buttons that
        /// were shown. True selects the first button and false the second. Null selects the third
        /// button where one exists. With two-button sets, false and null both give the second
        /// button.
        /// </summary>
        private static MessageBoxResult ConvertDialogResultFromViewModel(IDialogViewModel viewModel, MessageBoxButtons boxButtons)
        {
            var viewModelResult = viewModel.DialogResult;
            // Starting value, returned whenever no case below assigns one, including a button set
            // not listed and an Ok box whose result is not true.
            var messageBoxResult = MessageBoxResult.Yes;
            switch (boxButtons)
            {
                case MessageBoxButtons.Ok:
                    if (viewModelResult.HasValue && viewModelResult.Value)
                    {
                        messageBoxResult = MessageBoxResult.Ok;
                    }
                    break;
                case MessageBoxButtons.OkCancel:
                    if (viewModelResult.HasValue && viewModelResult.Value) 
                    {
                        messageBoxResult = MessageBoxResult.Ok; 
                    }
                    else messageBoxResult = MessageBoxResult.Cancel;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    // For three-button sets, null is a real answer, so HasValue is tested on its
                    // own; for example, null gives Ignore and false gives Retry.
                    if (viewModelResult.HasValue)
                    {
                        messageBoxResult = viewModelResult.Value ? MessageBoxResult.Abort : MessageBoxResult.Retry;
                    }
                    else
                    {
                        messageBoxResult = MessageBoxResult.Ignore;
                    }
                    break;
                case MessageBoxButtons.RetryCancel:
                    if (viewModelResult.HasValue && viewModelResult.Value)
                    {
                        messageBoxResult = MessageBoxResult.Retry;
                    }
                    else
                    {
                        messageBoxResult = MessageBoxResult.Cancel;
                    }
                    break;
                case MessageBoxButtons.YesNo:
                    if (viewModelResult.HasValue && viewModelResult.Value)
                    {
                        messageBoxResult = MessageBoxResult.Yes;
                    }
                    else
                    {
                        messageBoxResult = MessageBoxResult.No;
                    }
                    break;
                case MessageBoxButtons.YesNoCancel:
                    // Example: true gives Yes, false gives No, and a dialog whose result has no
                    // value gives Cancel.
                    if (viewModelResult.HasValue)
                    {
                        messageBoxResult = viewModelResult.Value ? MessageBoxResult.Yes : MessageBoxResult.No;
                    }
                    else
                    {
                        messageBoxResult = MessageBoxResult.Cancel;
                    }
                    break;
            }

            return messageBoxResult;
        }

        /// <summary>
        /// The shorthand overloads chain downward, each adding one default: OK button, then
        /// Information icon, then Button1 as default button, then an icon-based caption.
        /// </summary>
        public MessageBoxResult Show(string message)
        {
            return Show(message, MessageBoxButtons.Ok);
        }

        public MessageBoxResult Show(string message, MessageBoxButtons messageBoxButtons)
        {
            return Show(message, messageBoxButtons, MessageBoxIcon.Information);
        }

        public MessageBoxResult Show(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            return Show(message, messageBoxButtons, messageBoxIcon, DefaultButton.Button1);
        }

        /// <summary>
        /// Passes the message key through with a caption chosen from the icon; the default button
        /// comes from ShowMessageBoxDialog's optional parameter, Button1.
        /// </summary>
        public MessageBoxResult Show(string message, string messageKey, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            var caption = GetCaption(messageBoxIcon);
            return ShowMessageBoxDialog(message, messageKey, caption, messageBoxButtons, messageBoxIcon);
        }

        /// <summary>
        /// Resolves the caption from the icon, then goes through the caption overload, which sends
        /// an empty message key.
        /// </summary>
        public MessageBoxResult Show(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton)
        {
            var caption = GetCaption(messageBoxIcon);
            return Show(message, caption, messageBoxButtons, messageBoxIcon, defaultButton);
        }

        /// <summary>
        /// Full overload: every value is supplied by the caller and passed straight through.
        /// </summary>
        public MessageBoxResult Show(string message, string messageKey, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton)
        {
            return ShowMessageBoxDialog(message, messageKey, caption, messageBoxButtons, messageBoxIcon, defaultButton);
        }

        public MessageBoxResult Show(string message, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton)
        {
            return ShowMessageBoxDialog(message, string.Empty, caption, messageBoxButtons, messageBoxIcon, defaultButton);
        }

        /// <summary>
        /// Decides whether the dialog offers copying its text. Error and Exclamation icons always
        /// do; other icons do only when the message is longer than MessageIsLongEnoughToCopy. For
        /// example, a 246-character Information message shows the button and a 245-character one
        /// does not.
        /// </summary>
        private static void ShowCopyToClipboardButtonOfMessageBoxWindow(MessageBoxIcon messageBoxIcon, string message, IMessageBoxViewModel viewModel)
        {
            if (messageBoxIcon == MessageBoxIcon.Error || messageBoxIcon == MessageBoxIcon.Exclamation)
            {
                viewModel.CopyToClipboardButtonVisibility = Visibility.Visible;

                // Returning here skips the length test, which could not change the outcome for
                // these icons.
                return;
            }

            // Visibility is only ever set to Visible here; otherwise the view model keeps whatever
            // value it already holds.
            if (!string.IsNullOrEmpty(message) && message.Length > MessageIsLongEnoughToCopy)
            {
                viewModel.CopyToClipboardButtonVisibility = Visibility.Visible;
            }
        }
    
        /// <summary>
        /// Shared body of the Show overloads: it resolves the dialog service and a view model,
        /// configures the view model, shows the dialog and converts its result. The DTM id passed
        /// to Initialize is empty on this path.
        /// </summary>
        private MessageBoxResult ShowMessageBoxDialog(string message, string messageKey, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton = DefaultButton.Button1)
        {
            var dialogService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDialogService>();
            var passedViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMessageBoxViewModel>();
            // Applied to the same view model instance that ShowDialog displays below.
            ShowCopyToClipboardButtonOfMessageBoxWindow(messageBoxIcon, message, passedViewModel);
            var messageBoxIconImageSource = _messageBoxIconProvider.GetMessageBoxImageSource(messageBoxIcon);

            passedViewModel.Title = caption;
            // Centers the dialog on its owner; the ShowDtmMessage variants do not set this
            // property.
            passedViewModel.DialogPosition = DialogPosition.CenterOwner;
            passedViewModel.Initialize(string.Empty, message, messageBoxButtons, defaultButton, messageBoxIconImageSource, messageKey);
            // DialogResult is read only after this call returns, so the conversion relies on the
            // view model holding the user's choice at that point.
            dialogService.ShowDialog(passedViewModel);

            return ConvertDialogResultFromViewModel(passedViewModel, messageBoxButtons);
        }

        /// <summary>
        /// Same steps as ShowMessageBoxDialog, plus InitializeWithSuppressStyle, which hands the
        /// view model the suppress callback and its label text.
        /// </summary>
        private MessageBoxResult ShowMessageBoxDialogWithWithSuppressMessage(string message, string messageKey, string caption, Action<bool?> suppressAction, string suppressMessage, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton = DefaultButton.Button1)
        {
            var dialogService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDialogService>();
            var passedViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMessageBoxViewModel>();
            ShowCopyToClipboardButtonOfMessageBoxWindow(messageBoxIcon, message, passedViewModel);
            var messageBoxIconImageSource = _messageBoxIconProvider.GetMessageBoxImageSource(messageBoxIcon);

            passedViewModel.Title = caption;
            passedViewModel.DialogPosition = DialogPosition.CenterOwner;
            passedViewModel.Initialize(string.Empty, message, messageBoxButtons, defaultButton, messageBoxIconImageSource, messageKey);
            // Called after Initialize, so the suppress settings are applied to the view model that
            // is already initialized.
            passedViewModel.InitializeWithSuppressStyle(suppressAction, suppressMessage);
            dialogService.ShowDialog(passedViewModel);

            return ConvertDialogResultFromViewModel(passedViewModel, messageBoxButtons);
        }

        /// <summary>
        /// The caption comes from the icon, the message key is empty, and the default button is
        /// Button1 through the optional parameter.
        /// </summary>
        public MessageBoxResult ShowMessageWithSuppressFunction(string message, Action<bool?> suppressAction, string suppressMessage, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            var caption = GetCaption(messageBoxIcon);
            return ShowMessageBoxDialogWithWithSuppressMessage(message, string.Empty, caption, suppressAction, suppressMessage, messageBoxButtons, messageBoxIcon);
        }

        /// <summary>
        /// Like ShowMessageBoxDialog, but it passes the caller's DTM id to Initialize and does not
        /// set DialogPosition.
        /// </summary>
        public MessageBoxResult ShowDtmMessage(string dtmId, string message, string messageKey, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton)
        {
            var dialogService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IDialogService>();
            var passedViewModel = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMessageBoxViewModel>();
            ShowCopyToClipboardButtonOfMessageBoxWindow(messageBoxIcon, message, passedViewModel);
            var messageBoxIconImageSource = _messageBoxIconProvider.GetMessageBoxImageSource(messageBoxIcon);

            passedViewModel.Title = caption;
            passedViewModel.Initialize(dtmId, message, messageBoxButtons, defaultButton, messageBoxIconImageSource, messageKey);
            dialogService.ShowDialog(passedViewModel);

            return ConvertDialogResultFromViewModel(passedViewModel, messageBoxButtons);
        }

        /// <summary>
        /// The caption is derived from the icon, the message key is empty, and the first button is
        /// the default.
        /// </summary>
        public MessageBoxResult ShowDtmMessage(string dtmId, string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            var caption = GetCaption(messageBoxIcon);
            var result = ShowDtmMessage(dtmId, message, string.Empty, caption, messageBoxButtons, messageBoxIcon, DefaultButton.Button1);
            return result;
        }

        /// <summary>
        /// Forwards to the full overload with an empty message key and DefaultButton.Button1.
        /// </summary>
        public MessageBoxResult ShowDtmMessage(string dtmId, string message, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton)
        {
            return ShowDtmMessage(dtmId, message, string.Empty, caption, messageBoxButtons, messageBoxIcon, DefaultButton.Button1);
        }
    }
}
