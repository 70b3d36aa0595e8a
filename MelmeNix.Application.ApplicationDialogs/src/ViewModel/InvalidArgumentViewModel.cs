using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

using Microsoft.Practices.Prism.Commands;
using CommonServiceLocator;

using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// Exported as a shared part, so one instance serves every request for this dialog and each
    /// Initialize call overwrites the previous values.
    /// </summary>
    [Export("InvalidArgumentDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(InvalidArgumentDialog))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class InvalidArgumentViewModel : DialogViewModelBase
    {
        [ImportingConstructor]
        public InvalidArgumentViewModel(IDialogService dialogService)
            :base(dialogService)
        {
            OkCommand = new DelegateCommand(() => dialogService.Close(this));
        }
        //============================================================
        // Binding Properties
        //============================================================
        public string FullCommandLineArgs { get; set; }
        public string InvalidArguments { get; set; }
        public ICommand OkCommand { get; set; }

        /// <inheritdoc cref="IDialogViewModel.Initialize"/>
        public override void Initialize(params object[] parameters)
        {
            //parameters[0] -> InvalidArguments
            //parameters[1] - > FullCommandLineArgs
            if (parameters == null || parameters[0] == null || parameters[1] == null)
            {
                throw new ArgumentNullException("parameters");
            }
            // Both setters return quietly when the value has the wrong type, so only the null
            // check below raises.
            SetInvalidArguments(parameters[0]);
            SetFullCommandLineArgs(parameters[1]);

            var localizeService = ServiceLocator.Current.GetInstance<ILocalizeService>();
            var oemSettings = ServiceLocator.Current.GetInstance<IOEMSettings>();
            string titleText = localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "InvalidArgumentDialog_Text_Title");
            // Produces "<localized title> - <application name>".
            Title = string.Format(CultureInfo.CurrentCulture, "{0} - {1}", titleText,  oemSettings.ApplicationName);
        }

        /// <summary>
        /// Sets the full command line args depending on whether the application has been launched
        /// through clicking on the executable or via the command prompt.
        /// </summary>
        /// <param name="argumentArray">The full command line arguments.</param>
        private void SetFullCommandLineArgs(object argumentArray)
        {
            // Only a string array is accepted; any other type leaves FullCommandLineArgs
            // unchanged.
            var argumentString = argumentArray as string[];
            if (argumentString == null)
            {
                return;
            }
            var joinedArgs = string.Join(" ", argumentString);
            var entryAssembly = Assembly.GetEntryAssembly();
            /* This is needed because GetEntryAssembly return null if the Executable has been started 
             * by clicking on it and not via the command prompt.
             * See  http://msdn.microsoft.com/en-us/library/system.reflection.assembly.getentryassembly.aspx
             * (Section Remarks for further information.)
             */
            string executableName = entryAssembly != null ? entryAssembly.ManifestModule.Name : AppDomain.CurrentDomain.FriendlyName;
            // For example, an executable named "app.exe" with arguments ["-a", "b"] gives "app.exe
            // -a b".
            FullCommandLineArgs = string.Format(CultureInfo.CurrentCulture, "{0} {1}", executableName, joinedArgs);
        }

        /// <summary>
        /// Sets the invalid arguments.
        /// </summary>
        /// <param name="argumentArray">The invalid arguments.</param>
        private void SetInvalidArguments(object argumentArray)
        {
            // Only a List<string> is accepted; any other collection type leaves InvalidArguments
            // unchanged without an error.
            var argumentStrings = argumentArray as System.Collections.Generic.List<string>;
            if (argumentStrings == null)
            {
                return;
            }
            for (int i = 0; i < argumentStrings.Count(); i++)
            {
                // Wraps each entry in single quotes in place, so the caller's list itself is
                // changed; for example ["-x", "y"] becomes "'-x', 'y'".
                argumentStrings[i] = string.Format(CultureInfo.CurrentCulture, "'{0}'", argumentStrings[i]);
            }
            var joinedArgs = string.Join(", ", argumentStrings);
            InvalidArguments = joinedArgs;
        }
    }
}
