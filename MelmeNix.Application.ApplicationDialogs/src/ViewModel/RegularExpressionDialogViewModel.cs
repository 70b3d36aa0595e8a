/*
 * Shows a read-only dialog listing regular-expression lines, with a title and a single close
 * command. Initialize takes the lines as a string array in parameters[0] and the title in
 * parameters[1]. It joins the lines with newlines into RegexLines.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;

using Cinch;

using MelmeNix.Application.ApplicationDialogs.View;
using MelmeNix.Application.Infrastructure;
using MelmeNix.Application.Infrastructure.Dialog;

namespace MelmeNix.Application.ApplicationDialogs.ViewModel
{
    /// <summary>
    /// A view model for the RegularExpressionDialog.
    /// </summary>
    [Export("RegularExpressionDialog", typeof(IDialogViewModel))]
    [DialogViewModel(DialogType = typeof(RegularExpressionDialog))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RegularExpressionDialogViewModel : DialogViewModelBase
    {
        [ImportingConstructor]
        public RegularExpressionDialogViewModel(IDialogService dialogService, ILocalizeService localizeService)
            :base(dialogService)
        {
            ViewTextBlockInfo = localizeService.GetLocalizedStringByKey(ResourceCategory.LocalizeResources, "Regular_Expression_Text");
            CloseCommand = new SimpleCommand<object, object>(CloseExecute);
        }
        #region binding properties
        /// <summary>
        /// The Command to close the dialog
        /// </summary>
        public ICommand CloseCommand { get; set; }

        /// <summary>
        /// The text for the label of the regex selection
        /// </summary>
        public string ViewTextBlockInfo { get; set; }

        /// <summary>
        /// the label text
        /// </summary>
        public string RegexLines { get; set; }

        #endregion

        /// <inheritdoc cref="IDialogViewModel.Initialize"/>
        public override void Initialize(params object[] parameters)
        {
            // The title comes from the second parameter. The first holds the lines.
            Title = parameters[1].ToString();
            InitializeRegexLines(parameters);
            base.Initialize(parameters);
        }

        /// <summary>
        /// Joins the array with "\n" and adds no trailing newline, so ["a","b","c"] gives
        /// "a\nb\nc". An empty array or a value of another type leaves RegexLines unchanged. On
        /// first use RegexLines is null, and concatenating null gives an empty start.
        /// </summary>
        private void InitializeRegexLines(object[] parameters)
        {
            var regexLineArray = parameters[0] as string[];
            if (regexLineArray != null && regexLineArray.Length > 0)
            {
                for (var i = 0; i < regexLineArray.Length - 1; i++)
                {
                    RegexLines = RegexLines + regexLineArray[i] + "\n";
                }
                // The last line is added on its own so it gets no newline after it.
                RegexLines += regexLineArray[regexLineArray.Length - 1];
            }
        }

        private void CloseExecute(object obj)
        {
            CloseDialog();
        }
    }
}
