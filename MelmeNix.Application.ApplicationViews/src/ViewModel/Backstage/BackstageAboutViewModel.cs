using System;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using Cinch;
using Fdt.Dtm;
using MEFedMVVM.ViewModelLocator;
using MelmeNix.Application.ApplicationViews.Model;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Utility;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using CommonServiceLocator;

namespace MelmeNix.Application.ApplicationViews.ViewModel.Backstage
{
    /// <summary>
    /// Registered with MEFedMVVM under this name; the NonShared policy makes MEF create a new
    /// instance for every import rather than sharing one.
    /// </summary>
    [ExportViewModel("BackstageAboutModel")]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BackstageAboutViewModel : ViewModelBase
    {
        /// <summary>
        /// Full resource key, read with GetLocalizedStringByFullKey to title the dialog shown when
        /// sending an email fails.
        /// </summary>
        private const string EmailResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:Email";

        private readonly IClipboardService _clipboardService;
        private readonly IDialogService _dialogService;
        private readonly IInfoManagementActions _infoManagementActions;
        private readonly ILocalizeService _localizeService;
        private readonly IOEMSettings _oemSettings;
        private readonly IOEMResources _oemResources;
        private readonly ISendEmailProvider _sendEmailProvider;

        /// <summary>
        /// All values are read once here, so changes made later to the OEM settings or resources
        /// are not reflected until a new instance is created.
        /// </summary>
        [ImportingConstructor]
        public BackstageAboutViewModel(ISendEmailProvider sendEmailProvider,
            IDialogService dialogService,
            ILocalizeService localizeService, IOEMSettings oemSettings, IOEMResources oemResources, IInfoManagementActions infoManagementActions, IClipboardService clipboardService)
        {
            _infoManagementActions = infoManagementActions;
            _dialogService = dialogService;
            _localizeService = localizeService;
            _oemSettings = oemSettings;
            _oemResources = oemResources;
            _clipboardService = clipboardService;

            SendEmailCommand = new SimpleCommand<object, object>(SendEmail);
            // Dereferences _infoManagementActions, so that field must already be assigned above
            // this line.
            RegisterProductCommand = new ActionWrapper<object>(_infoManagementActions.RegisterProduct).Command;
            ProductWebpageCommand = new SimpleCommand<object, object>(OpenProductWebPage);

            _sendEmailProvider = sendEmailProvider;
            // GetDefaultApplicationVersion is passed as a delegate, so the entry-assembly version
            // is only computed when the "Application_Text_Version" resource has no usable value.
            ApplicationInfo = new ApplicationInfo
            {
                FdtContainerApplicationName = _oemSettings.ApplicationName_InAboutPageContent,
                FdtContainerApplicationVersion = GetOemResource("Application_Text_Version", GetDefaultApplicationVersion),
                Fdt2ComponentsVersion = Get2FdtComponentsVersion(),
                Fdt3ComponentsVersion = Get3FdtComponentsVersion(),
                RuntimeFrameVersion = GetRuntimeFrameVersion()
            };

            // The localized template gets oemSettings.ApplicationName as its first format
            // argument, so a "{0}" placeholder in the resource is replaced by the application
            // name.
            AboutTextStatement2 = string.Format(CultureInfo.CurrentCulture,
                localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "About_Text_Statement2"), oemSettings.ApplicationName);

            RegisterProductDescription = string.Format(CultureInfo.CurrentCulture,
                localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "BackstageTab_Discription_RegisterProduct"), oemSettings.ApplicationName);

            CompanyName = _oemSettings.CompanyName;
            CompanyEmail = _oemSettings.CompanyEmail;
            CopyrightText = _oemResources.GetString("CopyrightText");
        }

        /// <summary>
        /// Gets the company eMail address
        /// </summary>
        public string CompanyEmail { get; set; }

        /// <summary>
        /// Gets the company name
        /// </summary>
        public string CompanyName { get; set; }

        /// <summary>
        /// Gets the second statement of the about text
        /// </summary>
        public string AboutTextStatement2 { get; set; }

        /// <summary>
        /// Gets the register product description.
        /// </summary>
        public string RegisterProductDescription { get; set; }

        public string CopyrightText { get; set; }

        /// <summary>
        /// Gets the model which contains information about the application and references.
        /// </summary>
        public ApplicationInfo ApplicationInfo { get; private set; }

        public ICommand ProductWebpageCommand { get; set; }

        public ICommand RegisterProductCommand { get; set; }

        public ICommand SendEmailCommand { get; set; }

        private static string GetAssemblyVersion(Assembly assembly, int fieldCount = 4)
        {
            return assembly.GetName().Version.ToString(fieldCount);
        }

        private string GetRuntimeFrameVersion()
        {
            // Reads the file version resource of the assembly file on disk, which can differ from
            // the assembly version that GetAssemblyVersion reports.
            return FileVersionInfo.GetVersionInfo(typeof(MelmeNix.Runtime.BackwardCompatible.RuntimeFrameReflectionFactory).Assembly.Location).FileVersion;
        }

        private string GetDefaultApplicationVersion()
        {
            // Uses the process entry assembly, cut to the number of fields configured in the OEM
            // settings.
            return GetAssemblyVersion(Assembly.GetEntryAssembly(), _oemSettings.FieldCountOfApplicationVersion);
        }

        private string Get2FdtComponentsVersion()
        {
            // Four-field version of the assembly that defines Fdt.FdtDatatype<>.
            return GetAssemblyVersion(typeof(Fdt.FdtDatatype<>).Assembly);
        }

        private string Get3FdtComponentsVersion()
        {
            return GetAssemblyVersion(typeof(Fdt.FdtDatatype<>).Assembly);
        }

        private string GetOemResource(string key, Func<string> getDefaultValue)
        {
            var resourceString = _localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, key);
            // A lookup result that starts with "##" or is empty counts as no value, and the
            // fallback delegate supplies the text instead.
            if (resourceString.StartsWith("##", StringComparison.Ordinal) || string.IsNullOrEmpty(resourceString))
            {
                return getDefaultValue.Invoke();
            }

            return resourceString;
        }

        /// <summary>
        /// Opens the product web page.
        /// </summary>
        /// <param name="obj">Object parameter value.</param>
        private void OpenProductWebPage(object obj)
        {
            // UseShellExecute set to true hands the configured address to the operating system
            // shell, which opens it with its default handler.
            ProcessStartInfo ps = new ProcessStartInfo(_oemSettings.ProductWebSite)
            {
                UseShellExecute = true
            };
            Process.Start(ps);
        }

        /// <summary>
        /// The send email.
        /// </summary>
        /// <param name="commandArgs">
        /// The command args.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Review OK")]
        private void SendEmail(object commandArgs)
        {
            // Any exception from the email provider is caught, so a failed send never leaves this
            // command.
            try
            {
                var subject = _oemSettings.EmailSubject;
                _sendEmailProvider.SendEmailSystemProcess(commandArgs.ToString(), subject, string.Empty);
            }
            catch (Exception)
            {
                // The command argument's text goes to the clipboard before the failure dialog
                // opens, so the user can still paste it by hand.
                _clipboardService.SetText(commandArgs.ToString());
                // The dialog view model is resolved by the name "SendEmailFailing" through the
                // global service locator rather than through constructor injection.
                var dialogViewModel = ServiceLocator.Current.GetInstance<IDialogViewModel>("SendEmailFailing");
                dialogViewModel.Title = _localizeService.GetLocalizedStringByFullKey(EmailResourceKey);
                _dialogService.ShowDialog(dialogViewModel);
            }
        }
    }
}
