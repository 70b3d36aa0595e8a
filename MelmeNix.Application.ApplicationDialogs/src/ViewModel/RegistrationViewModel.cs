using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Web;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;
using MelmeNix.Application.ApplicationDialogs.ServiceInterface;
using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// Diese Klasse definiert das ViewModel für die Registrierung
    /// </summary>
    [Export("RegistrationWindow", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(RegistrationWindow))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class RegistrationViewModel : DialogViewModelBase
    {
        /// <summary>
        /// Resource key of Email address.
        /// </summary>
        private const string EmailResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:Email";

        /// <summary>
        /// Dient der Verwendung von Zwischenablagefunktionen.
        /// </summary>
        private readonly IClipboardService _clipboardService;

        /// <summary>
        /// Dient der Verwendung von Dialogfunktionen.
        /// </summary>
        private readonly IDialogService _dialogService;

        /// <summary>
        /// Dient dem Lokalisieren von Inhalten.
        /// </summary>
        private readonly ILocalizeService _localizeService;

        /// <summary>
        /// OEM spezieller Wert.
        /// </summary>
        private readonly IOEMSettings _oemResourceManager;

        /// <summary>
        /// Dient dem Drucken von Dokumenten.
        /// </summary>
        private readonly IPrintDocument _printDocument;

        /// <summary>
        /// Dient dem Versand von EMail
        /// </summary>
        private readonly ISendEmailProvider _sendEmailProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="RegistrationViewModel"/> class.
        /// </summary>
        /// <param name="clipboardService">Zwischenablage</param>
        /// <param name="sendEmailProvider">Sendet Emails</param>
        /// <param name="dialogService">Benötigt zum Anzeigen von Dialogen</param>
        /// <param name="oemResourceManager">OEM spezieller Wert</param>
        /// <param name="localizeService">Lokalisierung</param>
        /// <param name="printDocument">Drucken</param>
        [ImportingConstructor]
        public RegistrationViewModel(IClipboardService clipboardService, ISendEmailProvider sendEmailProvider, IDialogService dialogService, IOEMSettings oemResourceManager, ILocalizeService localizeService, IPrintDocument printDocument) : base(dialogService)
        {
            _clipboardService = clipboardService;
            _dialogService = dialogService;
            _sendEmailProvider = sendEmailProvider;
            _oemResourceManager = oemResourceManager;
            _localizeService = localizeService;
            _printDocument = printDocument;
            CancelCommand = new DelegateCommand(CloseExecute);
            // Send and Print are Cinch commands whose can-execute checks read
            // RegistrationInformation on every re-query, so the buttons enable themselves once the
            // required fields are filled; RegistrationInformation is a property import and is set
            // after this constructor has run.
            SendCommand = new Cinch.SimpleCommand<object, object>(CanSendMail, SendMailExecute);
            PrintCommand = new Cinch.SimpleCommand<object, object>(CanPrint, PrintExecute);
        }

        /// <summary>
        /// Property holding the hint containing the OEM settings.
        /// </summary>
        public string AboutUpdate { get; set; }

        /// <summary>
        /// Property holding reference to an command.
        /// </summary>
        public ICommand AxMessageLoadedCommand { get; set; }

        /// <summary>
        /// Property holding reference to command which called in the case the view is going to be closed.
        /// </summary>
        public ICommand CancelCommand { get; set; }

        /// <summary>
        /// Property holding the header containing the OEM setting.
        /// </summary>
        public string Header { get; set; }

        /// <summary>
        /// Property holding the hint containing the OEM setting.
        /// </summary>
        public string Hint { get; set; }

        /// <summary>
        /// Property holding reference to command which called in the case the print button is pressed.
        /// </summary>
        public ICommand PrintCommand { get; set; }

        /// <summary>
        /// Property holding registration information.
        /// </summary>
        [Import]
        public IRegistrationInfo RegistrationInformation { get; set; }

        /// <summary>
        /// Property holding reference to command which called in the case the send button is pressed.
        /// </summary>
        public ICommand SendCommand { get; set; }

        /// <summary>
        /// Initializes the view model.
        /// </summary>
        /// <param name="parameters">List of parameter</param>
        public override void Initialize(params object[] parameters)
        {
            // Title and the OEM-specific labels are set here rather than in the constructor so
            // that the localize service and OEM settings are only read when the dialog is actually
            // opened.
            Title = _localizeService.GetLocalizedStringByKey(ResourceCategory.General, "RegistrationWindow_Text_Title");
            UpdateLabelsWithCompanyAndApplicationName();
        }

        /// <summary>
        /// Method to check if a print is allowed.
        /// </summary>
        /// <param name="obj">Parameter</param>
        /// <returns>Flag indicating if print is allowed</returns>
        private bool CanPrint(object obj)
        {
            // Print needs the required fields, an available printer and OEM support for print or
            // fax; any one of these being false keeps the Print button disabled.
            return IsRequiredFilledIn() && _printDocument.IsPrinterAvailable && _oemResourceManager.SupportPrintOrFax;
        }

        /// <summary>
        /// Method to check if a sending of emails is allowed.
        /// </summary>
        /// <param name="obj">Parameter</param>
        /// <returns>Flag indicating if send is allowed</returns>
        private bool CanSendMail(object obj)
        {
            // Sending by mail only needs the required fields, with no check on the mail program,
            // because a failure is handled inside SendMailExecute.
            return IsRequiredFilledIn();
        }

        /// <summary>
        /// Called if the user presses the cancel or close button.
        /// </summary>
        private void CloseExecute()
        {
            CloseDialog();
        }

        /// <summary>
        /// Gets the content of the body.
        /// </summary>
        /// <returns>Content</returns>
        private string GetContentBody()
        {
            // The localized body is a composite format string whose placeholders run from {0} to
            // {12} in the argument order below, so reordering these arguments changes which field
            // lands in which slot of the mail.
            string content = _localizeService.GetLocalizedStringByKey(ResourceCategory.General, "ProductRegistration_Text_MailBody");
            return string.Format(
                CultureInfo.InvariantCulture, 
                content, 
                EncodeUri(RegistrationInformation.Appellation.Trim()), 
                EncodeUri(RegistrationInformation.FirstName.Trim()), 
                EncodeUri(RegistrationInformation.Surname.Trim()), 
                EncodeUri(RegistrationInformation.Company.Trim()), 
                EncodeUri(RegistrationInformation.Address.Trim()), 
                EncodeUri(RegistrationInformation.ZipCode.Trim()), 
                EncodeUri(RegistrationInformation.City.Trim()), 
                EncodeUri(RegistrationInformation.Country.Trim()), 
                EncodeUri(RegistrationInformation.Phone.Trim()), 
                EncodeUri(RegistrationInformation.Fax.Trim()), 
                EncodeUri(RegistrationInformation.Mail.Trim()), 
                EncodeUri(RegistrationInformation.IsInformedAboutUpdate ? "X" : " "), 
                _oemResourceManager.ApplicationName);
        }

        /// <summary>
        /// Translate a string into an encoded uri
        /// </summary>
        /// <param name="text">Text to encode.</param>
        /// <returns>Encoded text.</returns>
        private string EncodeUri(string text)
        {
            // UrlEncode turns spaces into "+", for example "New York" becomes "New+York"; the
            // replace below changes that into "New%20York" so mail programs that do not decode "+"
            // still show a space. A literal "+" typed by the user is already encoded as "%2B", so
            // it is not affected.
            string escaped = HttpUtility.UrlEncode(text);
            // UrlEncode returns null for null input and an empty string for empty input; either
            // one is returned unchanged.
            if (!string.IsNullOrEmpty(escaped))
            {
                // AS based applications don't convert white spaces to white spaces.
                escaped = escaped.Replace("+", "%20");
            }

            return escaped;
        }

        /// <summary>
        /// Determine if registration information is fulfilling the minimum requirements.
        /// </summary>
        /// <returns>Flag indicating if mail can be send.</returns>
        private bool IsRequiredFilledIn()
        {
            // Appellation, Company and Fax are optional. A value made only of spaces still counts
            // as filled in here, even though the mail and fax bodies trim it down to nothing.
            return !string.IsNullOrEmpty(RegistrationInformation.FirstName) && !string.IsNullOrEmpty(RegistrationInformation.Surname) && !string.IsNullOrEmpty(RegistrationInformation.Address) && !string.IsNullOrEmpty(RegistrationInformation.ZipCode) && !string.IsNullOrEmpty(RegistrationInformation.City) && !string.IsNullOrEmpty(RegistrationInformation.Country) && !string.IsNullOrEmpty(RegistrationInformation.Phone) && !string.IsNullOrEmpty(RegistrationInformation.Mail);
        }

        /// <summary>
        /// Called if the user presses the print button.
        /// </summary>
        /// <param name="obj">Have to be null to bind it to cinch</param>
        private void PrintExecute(object obj)
        {
            // This repeats the CanPrint support check so that a direct Execute call, which
            // bypasses can-execute, still does nothing when the OEM has disabled print or fax.
            if (!_oemResourceManager.SupportPrintOrFax)
            {
                return;
            }

            string bodyText = GetContentBodyForFax();
            // The dialog closes only when PrintDoc reports success, so after a cancelled or failed
            // print the user keeps the entered data and can try again.
            if (_printDocument.PrintDoc(bodyText, _oemResourceManager.ProductRegistrationFaxNumber))
            {
                CloseExecute();
            }
        }

        /// <summary>
        /// Returns the Body Content for the Fax.
        /// </summary>
        /// <returns>An String filled with the Content of the Body</returns>
        private string GetContentBodyForFax()
        {
            // This uses the same argument order as GetContentBody, but without URL encoding,
            // because the text is printed on paper instead of being passed as part of a mail link.
            string content = _localizeService.GetLocalizedStringByKey(ResourceCategory.General, "ProductRegistration_Text_MailBodyForFax");
            return string.Format(
                CultureInfo.InvariantCulture, 
                content, 
                RegistrationInformation.Appellation.Trim(), 
                RegistrationInformation.FirstName.Trim(), 
                RegistrationInformation.Surname.Trim(), 
                RegistrationInformation.Company.Trim(), 
                RegistrationInformation.Address.Trim(), 
                RegistrationInformation.ZipCode.Trim(), 
                RegistrationInformation.City.Trim(), 
                RegistrationInformation.Country.Trim(), 
                RegistrationInformation.Phone.Trim(), 
                RegistrationInformation.Fax.Trim(), 
                RegistrationInformation.Mail.Trim(), 
                RegistrationInformation.IsInformedAboutUpdate ? "X" : " ", 
                _oemResourceManager.ApplicationName);
        }

        /// <summary>
        /// Called if the user presses the send button.
        /// </summary>
        /// <param name="obj">Have to be null to bind it to cinch</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "It's OK.")]
        private void SendMailExecute(object obj)
        {
            string receiver = _oemResourceManager.RegistrationEmail;
            // The subject is formatted with the UI culture while the body uses the invariant
            // culture; the only argument here is the application name.
            string subject = string.Format(
                CultureInfo.CurrentUICulture, 
                _localizeService.GetLocalizedStringByKey(ResourceCategory.General, "ProductRegistration_Text_MailSubject"), 
                _oemResourceManager.ApplicationName);
            string body = GetContentBody();

            try
            {
                // Any exception from starting the mail program is caught, so a missing or broken
                // default mail client never crashes the dialog.
                _sendEmailProvider.SendEmailSystemProcess(receiver, subject, body);
            }
            catch
            {
                // The receiver address goes to the clipboard before the error dialog opens, so the
                // user can paste it into a mail client by hand.
                _clipboardService.SetText(receiver);
                // The error dialog is resolved by its export name through the service locator
                // rather than imported, so it is only created when sending fails.
                IDialogViewModel errorDialog = ServiceLocator.Current.GetInstance<IDialogViewModel>("SendEmailFailing");
                errorDialog.Title = _localizeService.GetLocalizedStringByFullKey(EmailResourceKey);
                _dialogService.ShowDialog(errorDialog);
            }
        }

        /// <summary>
        /// Updates the dialog texts with Global Resource Properties.
        /// </summary>
        private void UpdateLabelsWithCompanyAndApplicationName()
        {
            string applicationName = _oemResourceManager.ApplicationName;
            string companyName = _oemResourceManager.CompanyName;

            string strHeader = _localizeService.GetLocalizedStringByKey(ResourceCategory.General, "RegistrationWindow_Header_Text");
            string strHint = _localizeService.GetLocalizedStringByKey(ResourceCategory.General, "RegistrationWindow_Hint_Text");
            string updateText = _localizeService.GetLocalizedStringByKey(ResourceCategory.General, "RegistrationWindow_Additional_Update");
            // The header format takes {0} as the company name; the hint takes {0} as the company
            // name and {1} as the application name; the update text takes {0} as the application
            // name.
            Header = string.Format(CultureInfo.InvariantCulture, strHeader, companyName);
            Hint = string.Format(CultureInfo.InvariantCulture, strHint, companyName, applicationName);
            AboutUpdate = string.Format(CultureInfo.InvariantCulture, updateText, applicationName);
        }
    }
}
