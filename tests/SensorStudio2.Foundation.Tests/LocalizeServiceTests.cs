/*
 * Switches the shared LocalizeService to German and checks three things: the thread's UI culture
 * follows, CultureChanged fires exactly once, and keys resolve against the application resource
 * set.
 */
using System.Globalization;
using System.Threading;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Service;
using Xunit;

namespace SensorStudio2.Foundation.Tests
{
    public class LocalizeServiceTests
    {
        [Fact]
        public void SwitchingLanguageChangesTheUiCultureAndTextsComeFromTheApplicationResources()
        {
            ILocalizeService localizeService = LocalizeService.Current;
            // The UI culture is saved so the finally block can put it back. SetCurrentLanguage
            // changes the culture of the running thread, and without the restore that change would
            // carry over to later tests on the same thread.
            CultureInfo uiCulture = Thread.CurrentThread.CurrentUICulture;
            int cultureChanges = 0;
            localizeService.CultureChanged += (sender, e) => cultureChanges++;
            try
            {
                // Null is passed as the OEM resource assembly name.
                localizeService.InitializeData(null);
                localizeService.SetCurrentLanguage("de");

                Assert.Equal("de", localizeService.CurrentLanguage.Name);
                Assert.Equal("de", Thread.CurrentThread.CurrentUICulture.Name);
                Assert.Equal(1, cultureChanges);
                // The full key is built from the resource assembly, the resource name for the Text
                // category and the short key, joined by colons.
                Assert.Equal("MelmeNix.Application.Resources:Ui.ApplicationResource:OK", ((LocalizeService)localizeService).GetFullResourceKey(ResourceCategory.Text, "OK"));
                Assert.Equal("Application_Text_AskBeforeExit", localizeService.GetLocalizedStringByKey(ResourceCategory.Ui, "Application_Text_AskBeforeExit"));
                // The launcher's message when .NET 2.0 or 3.5 is missing is read among the errors.
                Assert.Equal("Bootstrapper_Text_RequiredDotnetVersionMissing", localizeService.GetLocalizedStringByKey(ResourceCategory.Errors, "Bootstrapper_Text_RequiredDotnetVersionMissing"));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = uiCulture;
            }
        }
    }
}
