/*
 * Opens the system's default mail client with a prefilled message by starting a mailto URI through
 * the shell. When no handler is available, it shows a localized warning instead. Process start,
 * localization and the warning box go through injected services.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Diagnostics;
using System.Globalization;
using MelmeNix.Resources;

namespace MelmeNix.Application.Infrastructure.Utility
{
    [Export(typeof(ISendEmailProvider))]
    public class SendEmailProvider : ISendEmailProvider
    {
        private const string MailTo = "mailto:";
        private const string NoEmailClientFoundErrorContentResourceKey = "MelmeNix.Application.Resources:Ui.ApplicationResource:Infrastructure_Text_NoEmailClientFoundErrorContent";

        private readonly ILocalizeService _localizeService;
        private readonly IDiagnosticsProcess _diagnosticsProcess;
        private readonly IMessageBoxService _messageBoxService;

        [ImportingConstructor]
        public SendEmailProvider(ILocalizeService localizeService, IDiagnosticsProcess diagnosticsProcess, IMessageBoxService messageBoxService)
        {
            _localizeService = localizeService;
            _diagnosticsProcess = diagnosticsProcess;
            _messageBoxService = messageBoxService;
        }

        public void SendEmailSystemProcess(string emailAddress, string subject, string body)
        {
            // A null or empty address is rejected before any process is started.
            Throws.IfNullOrEmpty(emailAddress, "emailAddress");
            try
            {
                // The URI is built as mailto:, then the address, then ?subject= and &body=. For
                // example, subject Hi and body Text end the URI with ?subject=Hi&body=Text;
                // subject and body are inserted as given.
                var processStartInfo = new ProcessStartInfo(string.Format(CultureInfo.InvariantCulture, "{0}{1}?subject={2}&body={3}", 
                                                                MailTo, emailAddress, subject, body))
                {
                    UseShellExecute = true
                };

                // Shell execution hands the URI to whatever handler is registered for mailto; when
                // none is registered, the start fails with a Win32Exception, caught below.
                _diagnosticsProcess.Start(processStartInfo);
            }
            catch(Win32Exception)
            {
                // Only Win32Exception is handled here; the user sees a warning box and the method
                // returns normally.
                var message = _localizeService.GetLocalizedStringByFullKey(NoEmailClientFoundErrorContentResourceKey);
                _messageBoxService.Show(message, MessageBoxButtons.Ok, MessageBoxIcon.Warning);
            }
        }
    }
}
