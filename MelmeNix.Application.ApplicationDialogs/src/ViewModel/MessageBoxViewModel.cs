/*
 * Drives a generic message box whose three button slots are filled from a button set, with a
 * default button, an icon and optional DTM details. Initialize reads its inputs from fixed
 * parameter positions, lays out the buttons, and then picks the default among the visible ones. A
 * non-blank message id marks a DTM message: the title gets a prefix, the DTM panel is shown, and
 * tag, info and icon are looked up in the current project's DTM list. InitializeWithSuppressStyle
 * may follow to show a suppress check box. Each button sets DialogResult to true, false or null
 * and closes, and the copy command puts a text rendering of the box on the clipboard.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using MelmeNix.Runtime;
using MelmeNix.Application.ApplicationDialogs.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Interfaces;
using MelmeNix.Application.Model;
using MelmeNix.Application.Services;
using MelmeNix.Application.UiAutomation;
using CommonAid = MelmeNix.Application.UiAutomation.AutomationId.CommonAid;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// The view model for message box
    /// </summary>
    [Export(typeof(IMessageBoxViewModel))]
    [DialogViewModel(DialogType = typeof(View.MessageBoxWindow))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MessageBoxViewModel : DialogViewModelBase, IMessageBoxViewModel
    {
        /// <summary>
        /// Fallback message key given to DTM messages that arrive without one.
        /// </summary>
        private const string MessageKeyDtmMessage = "DTM_MESSAGE";
        private readonly ILocalizeService _localizeService;
        private MessageBoxButtons _messageBoxButtons;
        private DefaultButton _defaultButton;
        private readonly IProjectService _projectService;
        private readonly IDtmInfoService _dtmInfoService;
        private readonly IDtmIconProvider _dtmIconProvider;

        /// <summary>
        /// Gets or sets a value indicating whether CopyToClipboard button in closed state is visible or not
        /// </summary>
        public Visibility CopyToClipboardButtonVisibility { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the suppress checkbox is visible or not.
        /// </summary>
        public Visibility SuppressCheckBoxVisibility { get; set; }

        /// <summary>
        /// Gets or sets message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets message key. It can be used to figure out from where the dialog is generated.
        /// </summary>
        public string MessageKey { get; set; }

        /// <summary>
        /// Gets or sets first option message box button.
        /// </summary>
        public OptionMessageBoxButton FirstButton { get; set; }

        /// <summary>
        /// Gets or sets second option message box button.
        /// </summary>
        public OptionMessageBoxButton SecondButton { get; set; }

        /// <summary>
        /// Gets or sets third option message box button.
        /// </summary>
        public OptionMessageBoxButton ThirdButton { get; set; }

        /// <summary>
        /// Gets or sets indicator icon.
        /// </summary>
        public ImageSource IndicatorIcon { get; set; }

        /// <summary>
        /// Gets or sets Dtm info.
        /// </summary>
        public IDtmInfo DtmInfo { get; set; }

        /// <summary>
        /// Gets or sets tag name of a functional block.
        /// </summary>
        public string TagName { get; set; }

        /// <summary>
        /// gets or sets device icon.
        /// </summary>
        public ImageSource DeviceIcon { get; set; }

        /// <summary>
        /// gets or sets the visibility of dtm message content.
        /// </summary>
        public Visibility DtmInfoVisible { get; set; }

        /// <summary>
        /// gets or sets copy command.
        /// </summary>
        public ICommand CopyCommand { get; set; }

        /// <summary>
        /// Gets or sets suppress check box.
        /// </summary>
        public ICommand SuppressCheckBox { get; set; }

        /// <summary>
        /// Gets or sets content of the surpress check box.
        /// </summary>
        public string SuppressCheckBoxContent { get; set; }

        /// <summary>
        /// Initializes a new instance of the MessageBoxViewModel class
        /// </summary>
        /// <param name="dialogService">DialogService</param>
        /// <param name="localizeService">the localizeService</param>
        /// <param name="projectService"></param>
        /// <param name="dtmInfoService"></param>
        /// <param name="dtmIconProvider"></param>
        [ImportingConstructor]
        public MessageBoxViewModel(IDialogService dialogService, ILocalizeService localizeService, IProjectService projectService, IDtmInfoService dtmInfoService, IDtmIconProvider dtmIconProvider)
            : base(dialogService)
        {
            _localizeService = localizeService;
            _projectService = projectService;
            _dtmInfoService = dtmInfoService;
            _dtmIconProvider = dtmIconProvider;
            DialogPosition = DialogPosition.CenterScreen;
            CopyCommand = new DelegateCommand(OnCopy);
            // Starts hidden, and nothing in this class changes it.
            CopyToClipboardButtonVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// the dialog requires title, message and buttons information to initialize itself
        /// </summary>
        /// <param name="parameters"></param>
        public override void Initialize(params object[] parameters)
        {
            // Parameter layout: 0 is the message id (null or blank for a plain message), 1 the
            // text, 2 the MessageBoxButtons, 3 the DefaultButton, 4 the icon, and an optional 5
            // the message key. Indexes 2 and 3 are unboxing casts and throw on null or another
            // type; the others become null through "as" when the type does not match.
            var messageId = parameters[0] as string;
            Message = parameters[1] as string;
            _messageBoxButtons = (MessageBoxButtons)parameters[2];
            _defaultButton = (DefaultButton)parameters[3];
            IndicatorIcon = parameters[4] as ImageSource;
            // Whitespace-only ids count as absent, so an id of " " gives a plain message with no
            // DTM lookup.
            var isDtmMessage = !string.IsNullOrWhiteSpace(messageId);

            // The optional last parameter is the message key.
            if (parameters.Length > 5)
            {
                // Set only when supplied; otherwise MessageKey keeps its current value, which is
                // null on a fresh instance because the export is non-shared.
                MessageKey = parameters[5] as string;
            }

            // DTM messages without a message key get the default DTM key.
            if (isDtmMessage && string.IsNullOrWhiteSpace(MessageKey))
            {
                // Applied after the optional key, so an explicit key always wins over the default.
                MessageKey = MessageKeyDtmMessage;
            }

            // First starts at the type default for IsVisible while Second and Third start visible.
            // InitButtonsProperty then sets First explicitly in every case and hides Second only
            // in its default case. None of these properties raise change notification.
            FirstButton = new OptionMessageBoxButton();
            SecondButton = new OptionMessageBoxButton { IsVisible = true };
            ThirdButton = new OptionMessageBoxButton { IsVisible = true };
            SuppressCheckBoxVisibility = Visibility.Collapsed;
            // Order matters: InitButtonDefaultProperty reads IsVisible, which is only settled once
            // InitButtonsProperty has run.
            InitButtonsProperty();
            InitButtonDefaultProperty();

            DtmInfoVisible = Visibility.Collapsed;
            if (isDtmMessage)
            {
                // Title comes from the base class and may already be set by the caller. A null
                // Title formats as empty, leaving just the prefix.
                Title = string.Format(CultureInfo.InvariantCulture, "DTM Message - {0}", Title);
                DtmInfoVisible = Visibility.Visible;

                // The panel is made visible before the lookup, so it stays visible even when no
                // matching DTM is found.
                GetDtmInfoById(messageId);
            }
        }

        /// <summary>
        /// Initializes the dialog with surpress style as current message is dtm message and supported be the dtm.
        /// </summary>
        /// <param name="suppressAction">suppress action</param>
        /// <param name="suppressCheckBoxContent">suppress check box content</param>
        public void InitializeWithSuppressStyle(Action<bool?> suppressAction, string suppressCheckBoxContent)
        {
            // With a null action, SuppressCheckBox keeps its previous value (null on a fresh
            // instance), yet the check box is still shown.
            if (suppressAction != null)
            {
                SuppressCheckBox = new DelegateCommand<bool?>(suppressAction);
            }

            SuppressCheckBoxContent = suppressCheckBoxContent;
            // Call this after Initialize, because Initialize resets SuppressCheckBoxVisibility to
            // Collapsed and would undo this line.
            SuppressCheckBoxVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Copy the message to the clipboard
        /// </summary>
        private void OnCopy()
        {
            // Example for YesNo with title T and message M: dashes, T, dashes, M, dashes, the Yes
            // label, the No label, dashes, each followed by Environment.NewLine. Hidden slots are
            // skipped, so First never appears for two-button sets.
            var messageSource = new StringBuilder();
            messageSource.Append("---------------------------").Append(System.Environment.NewLine);
            messageSource.Append(Title).Append(System.Environment.NewLine);
            messageSource.Append("---------------------------").Append(System.Environment.NewLine);
            messageSource.Append(Message).Append(System.Environment.NewLine);
            messageSource.Append("---------------------------").Append(System.Environment.NewLine);
            if (FirstButton.IsVisible)
            {
                messageSource.Append(FirstButton.Text).Append(System.Environment.NewLine);
            }

            if (SecondButton.IsVisible)
            {
                messageSource.Append(SecondButton.Text).Append(System.Environment.NewLine);
            }

            if (ThirdButton.IsVisible)
            {
                messageSource.Append(ThirdButton.Text).Append(System.Environment.NewLine);
            }

            messageSource.Append("---------------------------").Append(System.Environment.NewLine);

            // The clipboard service is resolved from the global service locator when the command
            // runs, not injected, so the locator must be configured by then.
            var clipboardService = ServiceLocator.Current.GetInstance<IClipboardService>();
            clipboardService.SetText(messageSource.ToString());
        }

        /// <summary>
        /// Maps the button set onto the three slots, filling from the right. Two-button sets use
        /// Second and Third, three-button sets use all three, and any other value (including Ok)
        /// leaves only Third as a Close button. Each slot used gets localized text, a command and
        /// an automation id.
        /// </summary>
        private void InitButtonsProperty()
        {
            switch (_messageBoxButtons)
            {
                case MessageBoxButtons.YesNo:
                    SecondButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Yes");
                    ThirdButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_No");
                    SecondButton.ExecuteCommand = new DelegateCommand(YesExecute);
                    ThirdButton.ExecuteCommand = new DelegateCommand(NoExecute);
                    SecondButton.AutomationId = CommonAid.Yes;
                    ThirdButton.AutomationId = CommonAid.No;
                    FirstButton.IsVisible = false;
                    break;
                case MessageBoxButtons.OkCancel:
                    SecondButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Ok");
                    ThirdButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Cancel");
                    // OK and Retry reuse YesExecute, so they report true just like Yes.
                    SecondButton.ExecuteCommand = new DelegateCommand(YesExecute);
                    // Cancel reports null, which sets it apart from the false returned by No.
                    ThirdButton.ExecuteCommand = new DelegateCommand(CancelExecute);
                    SecondButton.AutomationId = CommonAid.Ok;
                    ThirdButton.AutomationId = CommonAid.Cancel;
                    FirstButton.IsVisible = false;
                    break;
                case MessageBoxButtons.RetryCancel:
                    SecondButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Retry");
                    ThirdButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Cancel");
                    SecondButton.ExecuteCommand = new DelegateCommand(YesExecute);
                    ThirdButton.ExecuteCommand = new DelegateCommand(CancelExecute);
                    SecondButton.AutomationId = CommonAid.Retry;
                    ThirdButton.AutomationId = CommonAid.Cancel;
                    FirstButton.IsVisible = false;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    FirstButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Yes");
                    SecondButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_No");
                    ThirdButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Cancel");
                    FirstButton.ExecuteCommand = new DelegateCommand(YesExecute);
                    SecondButton.ExecuteCommand = new DelegateCommand(NoExecute);
                    ThirdButton.ExecuteCommand = new DelegateCommand(CancelExecute);
                    FirstButton.AutomationId = CommonAid.Yes;
                    SecondButton.AutomationId = CommonAid.No;
                    ThirdButton.AutomationId = CommonAid.Cancel;
                    FirstButton.IsVisible = true;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    FirstButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Abort");
                    SecondButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Retry");
                    ThirdButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Ignore");
                    // These reuse the Yes, No and Cancel handlers, so Abort gives true, Retry
                    // false and Ignore null.
                    FirstButton.ExecuteCommand = new DelegateCommand(YesExecute);
                    SecondButton.ExecuteCommand = new DelegateCommand(NoExecute);
                    ThirdButton.ExecuteCommand = new DelegateCommand(CancelExecute);
                    FirstButton.AutomationId = CommonAid.Abort;
                    SecondButton.AutomationId = CommonAid.Retry;
                    ThirdButton.AutomationId = CommonAid.Ignore;
                    FirstButton.IsVisible = true;
                    break;
                default:
                    FirstButton.IsVisible = false;
                    SecondButton.IsVisible = false;
                    ThirdButton.Text = _localizeService.GetLocalizedStringByKey(ResourceCategory.Global, "MessageBox_Text_Close");
                    // The single Close button reports true through OkExecute.
                    ThirdButton.ExecuteCommand = new DelegateCommand(OkExecute);
                    ThirdButton.AutomationId = CommonAid.Close;
                    break;
            }
        }

        /// <summary>
        /// Moves the requested default rightward to the next visible slot. Example: YesNo with
        /// Button1 has First hidden, so Second (Yes) becomes the default. Button3 always picks
        /// Third, which every layout keeps visible. Any other DefaultButton value marks no button
        /// as default.
        /// </summary>
        private void InitButtonDefaultProperty()
        {
            switch (_defaultButton)
            {
                case DefaultButton.Button1:
                    if (FirstButton.IsVisible)
                    {
                        FirstButton.IsDefault = true;
                    }
                    else if (SecondButton.IsVisible)
                    {
                        SecondButton.IsDefault = true;
                    }
                    else
                    {
                        ThirdButton.IsDefault = true;
                    }

                    break;
                case DefaultButton.Button2:
                    if (SecondButton.IsVisible)
                    {
                        SecondButton.IsDefault = true;
                    }
                    else
                    {
                        ThirdButton.IsDefault = true;
                    }

                    break;
                case DefaultButton.Button3:
                    ThirdButton.IsDefault = true;
                    break;
            }
        }

        private void OkExecute()
        {
            // OkExecute and YesExecute behave the same; both close with a true result.
            DialogResult = true;
            CloseMessageBox();
        }

        private void YesExecute()
        {
            DialogResult = true;
            CloseMessageBox();
        }

        private void NoExecute()
        {
            DialogResult = false;
            CloseMessageBox();
        }

        private void CancelExecute()
        {
            // A null result lets callers tell Cancel (and Ignore) apart from No.
            DialogResult = null;
            CloseMessageBox();
        }

        /// <summary>
        /// Close message box.
        /// </summary>
        private void CloseMessageBox()
        {
            CloseDialog();
        }

        /// <summary>
        /// Finds the DTM by exact ordinal match on DTMID in the open project's list. With no
        /// project, no list or no match, DtmInfo, TagName and DeviceIcon stay unset.
        /// </summary>
        private void GetDtmInfoById(string dtmId)
        {
            if (!string.IsNullOrWhiteSpace(dtmId) && _projectService.FrameProject != null && _projectService.FrameProject.DTMs != null)
            {
                var dtmListItem = _projectService.FrameProject.DTMs.FirstOrDefault(dtm => dtm.DTMID == dtmId);
                if (dtmListItem != null)
                {
                    DtmInfo = _dtmInfoService.GetDtmInfo(dtmListItem);
                    TagName = dtmListItem.TAG;
                    // The icon is resolved only when the type info implements
                    // ITypeInfoProviderFdt1, because its DTMType feeds the lookup. Other kinds of
                    // type info leave DeviceIcon unset.
                    var fdt1TypeInfoProvider = DtmInfo.TypeInfo as ITypeInfoProviderFdt1;

                    if (fdt1TypeInfoProvider != null)
                    {
                        DeviceIcon = _dtmIconProvider.GetDtmIconFromResource(DtmInfo.DeviceIcon, fdt1TypeInfoProvider.DTMType, DtmIconSizes.Size32);
                    }
                }
            }
        }
    }
}
