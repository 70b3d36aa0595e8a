/*
 * Composes the real LoginService with the account services from UserAccountManager's assembly in a
 * MEF container. Recording or inert test classes stand in for the command line, dialogs, texts,
 * message boxes and the OS administrator check. Role data is redirected to a registry key under
 * the local machine's SOFTWARE key, named with a fresh GUID; Dispose deletes that key along with
 * the container. The single test logs in twice. Without administrator rights the absent role data
 * is reported as corrupt and login fails. With them the data is restored, a notice is shown and
 * login succeeds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MelmeNix.Application;
using MelmeNix.Application.AccountManagement.Services;
using MelmeNix.Application.ApplicationDialogs.Service;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Services;
using MelmeNix.Runtime;
using Microsoft.Win32;
using Xunit;

namespace SensorStudio2.ProtocolsAndAccounts.Tests
{
    /// <summary>
    /// The start-up login (076's LoginService) composed with 056's account services, as the application's
    /// container joins them; the command line, message boxes and the Windows administrator check are the
    /// host's and are replaced here. The OEM settings (their interface names WPF types) are not handed in.
    /// Under Mono only the check of the stored role data runs: every later path reads the command line,
    /// whose CommandLineArgs holds a WPF type.
    /// </summary>
    public class LoginServiceTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID keeps each test's registry key apart, so no role data exists at the start
        /// and Dispose removes only this test's tree.
        /// </summary>
        private readonly string _registerKeyPath = "SensorStudio2Tests-" + Guid.NewGuid().ToString("N");
        private readonly CompositionContainer _container;
        private readonly CommandLineArgsManager _commandLine = new CommandLineArgsManager();
        private readonly MessageBoxRecorder _messageBoxes = new MessageBoxRecorder();
        private readonly OsUserRole _osUserRole = new OsUserRole();

        public LoginServiceTests()
        {
            // The OS administrator check is the host's: 056's own export is replaced by the test's.
            string osUserRoleContract = AttributedModelServices.GetContractName(typeof(IOsUserRoleService));
            // The filter drops a whole part if any of its exports has the OS role contract, which
            // leaves the test's OsUserRole as the only export for it. Two exports for one contract
            // would make a single-value import fail.
            _container = new CompositionContainer(new AggregateCatalog(
                new AssemblyCatalog(typeof(UserAccountManager).Assembly).Filter(part => part.ExportDefinitions.All(export => export.ContractName != osUserRoleContract)),
                new TypeCatalog(typeof(LoginService))));
            _container.ComposeExportedValue<IOsUserRoleService>(_osUserRole);
            _container.ComposeExportedValue<ICommandLineArgsManager>(_commandLine);
            _container.ComposeExportedValue<IMessageBoxService>(_messageBoxes);
            _container.ComposeExportedValue<IDialogService>(new NoDialogs());
            _container.ComposeExportedValue<ILocalizeService>(new KeyTexts());
            // Null is exported so that imports of IOEMSettings are satisfied without a settings
            // object.
            _container.ComposeExportedValue<IOEMSettings>(null);
            // The private key path is changed on the instance the container hands out now. The
            // login must receive that same instance for the redirect to apply.
            typeof(UserAccountPersistService).GetField("_fdtUserRoleKeyPath", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(_container.GetExportedValue<IUserAccountPersistService>(), @"SOFTWARE\" + _registerKeyPath + @"\FdtUserRole");
        }

        public void Dispose()
        {
            _container.Dispose();
            // The false argument keeps Dispose from throwing when the key was never created.
            Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\" + _registerKeyPath, false);
        }

        /// <summary>
        /// These fetch the services from the container each time they are used.
        /// </summary>
        private IUserAccountService Service => _container.GetExportedValue<IUserAccountService>();

        private IUserAccountServiceAdministration Administration => _container.GetExportedValue<IUserAccountServiceAdministration>();

        private bool DoLogin() => _container.GetExportedValue<ILoginService>().DoLogin();

        [Fact]
        public void MissingRoleDataIsRestoredForAnAdministratorOnly()
        {
            // First login: no role data exists under the fresh key and the user is not an
            // administrator, so login fails after a single error message.
            Assert.False(DoLogin());
            Assert.Equal(new[] { "Error: AccountManagement_Text_UserRoleDataCorrupt" }, _messageBoxes.Messages);
            // The data stays invalid because the failed login did not restore it.
            Assert.False(Service.VerifyUserAccountData());

            // The second login runs as administrator and restores the data. Its notice is the
            // second recorded message, after the earlier error.
            _osUserRole.IsAdministrator = true;
            Assert.True(DoLogin());
            Assert.Equal("Exclamation: AccountManagement_Text_RestoreUserRoleData", _messageBoxes.Messages[1]);
            Assert.True(Service.VerifyUserAccountData());
        }

        /// <summary>
        /// Every member that takes or returns CommandLineArgs throws, and so does
        /// ConvertToCommandLine. InvalidArguments is an empty list, and the two setup methods do
        /// nothing.
        /// </summary>
        private sealed class CommandLineArgsManager : ICommandLineArgsManager
        {
            // CommandLineArgs carries a WPF window state, so the type does not load under Mono: the
            // login paths that read the command line are not run here.
            public CommandLineArgs CommandLineArgs => throw new NotSupportedException();

            public List<string> InvalidArguments { get; } = new List<string>();

            public void SetCommandLineArgs(CommandLineArgs args) => throw new NotSupportedException();

            public string BuildCommandLine(CommandLineArgs commandLineArgs) => throw new NotSupportedException();

            public string ConvertToCommandLine(UserRoleEnum userRole) => throw new NotSupportedException();

            public void IgnoreParsingProjectFile()
            {
            }

            public void SetEditingProjectTemplate()
            {
            }
        }

        /// <summary>
        /// IsAdministrator is settable so the test can switch administrator rights on between the
        /// two logins; IsAdminRole only reports it.
        /// </summary>
        private sealed class OsUserRole : IOsUserRoleService
        {
            public bool IsAdministrator { get; set; }

            public bool IsAdminRole() => IsAdministrator;
        }

        /// <summary>
        /// Close does nothing and ShowDialog throws, so any dialog the login opens fails the test.
        /// </summary>
        private sealed class NoDialogs : IDialogService
        {
            public void Close(IDialogViewModel viewModel)
            {
            }

            public bool? ShowDialog(IDialogViewModel viewModel) => throw new InvalidOperationException("No dialog is expected.");
        }

        /// <summary>Every text is its key.</summary>
        private sealed class KeyTexts : ILocalizeService
        {
            public event EventHandler CultureChanged;

            /// <summary>
            /// No languages are offered, the current language stays null unless assigned directly,
            /// and SetCurrentLanguage leaves it unchanged.
            /// </summary>
            public Dictionary<CultureInfo, string> AvailableLanguages { get; } = new Dictionary<CultureInfo, string>();

            public CultureInfo CurrentLanguage { get; set; }

            public void InitializeData(string oemResourceAssemblyName)
            {
            }

            public void SetCurrentLanguage(string cultureCode)
            {
            }

            public string GetLocalizedStringByFullKey(string resourceKey) => resourceKey;

            public string GetLocalizedStringByKey(ResourceCategory resourceCategory, string shortenResourceKey) => shortenResourceKey;

            /// <summary>
            /// Both image lookups return null.
            /// </summary>
            public Bitmap GetLocalizedImageByKey(ResourceCategory resourceCategory, string shortenResourceKey) => null;

            public Bitmap GetLocalizedImageByFullKey(string resourceKey) => null;

            public object GetLocalizedObjectByKey(ResourceCategory resourceCategory, string shortenResourceKey) => shortenResourceKey;
        }

        /// <summary>Records each message as "icon: text" and answers OK.</summary>
        private sealed class MessageBoxRecorder : IMessageBoxService
        {
            /// <summary>
            /// Messages keeps every shown message in order, which lets the test index the second
            /// one.
            /// </summary>
            public List<string> Messages { get; } = new List<string>();

            private MessageBoxResult Record(string message, MessageBoxIcon icon)
            {
                // The icon is written by its enum name, so an Error icon yields "Error: " followed
                // by the text, the form the test expects.
                Messages.Add(icon + ": " + message);
                return MessageBoxResult.OK;
            }

            /// <summary>
            /// Overloads without an icon record it as None. Buttons, captions, message keys and DTM
            /// ids are ignored, and the suppress action is never called.
            /// </summary>
            public MessageBoxResult Show(string message) => Record(message, MessageBoxIcon.None);

            public MessageBoxResult Show(string message, MessageBoxButtons messageBoxButtons) => Record(message, MessageBoxIcon.None);

            public MessageBoxResult Show(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon) => Record(message, messageBoxIcon);

            public MessageBoxResult Show(string message, string messageKey, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon) => Record(message, messageBoxIcon);

            public MessageBoxResult Show(string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton) => Record(message, messageBoxIcon);

            public MessageBoxResult Show(string message, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton) => Record(message, messageBoxIcon);

            public MessageBoxResult Show(string message, string messageKey, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton) => Record(message, messageBoxIcon);

            public MessageBoxResult ShowDtmMessage(string dtmId, string message, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon) => Record(message, messageBoxIcon);

            public MessageBoxResult ShowDtmMessage(string dtmId, string message, string caption, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon, DefaultButton defaultButton) => Record(message, messageBoxIcon);

            public MessageBoxResult ShowMessageWithSuppressFunction(string message, Action<bool?> suppressAction, string suppressMessage, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon) => Record(message, messageBoxIcon);
        }
    }
}
