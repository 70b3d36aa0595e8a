using System.ComponentModel.Composition;
using System.Windows.Input;
using Cinch;
using MEFedMVVM.ViewModelLocator;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.WindowsManagement.ViewModel
{
    /// <summary>
    /// Represents the open other project by targets for Other projects view.
    /// implements the <see cref="Cinch.ViewModelBase" />
    /// </summary>
    /// <seealso cref="Cinch.ViewModelBase" />
    [ExportViewModel(nameof(OpenOtherProjectsViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class OpenOtherProjectsViewModel : ViewModelBase
    {
        /// <summary>
        /// Gets or sets the Click event command. This is an <c>automatic property</c>.
        /// </summary>
        /// <value>Click command.</value>
        public ICommand ClickCommand { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenOtherProjectsViewModel" /> class.
        /// </summary>
        [ImportingConstructor]
        public OpenOtherProjectsViewModel()
        {
            // No can-execute predicate, so the command is always enabled.
            ClickCommand = new SimpleCommand<object, object>(Click);
        }

        /// <summary>
        /// Clicks to open the specified param view.
        /// </summary>
        /// <param name="param">The parameter.</param>
        private void Click(object param)
        {
            // Resolved at click time, not imported, so the workflow is looked up only when the
            // user asks to return; the click parameter is ignored.
            var startupWorkflow = ServiceLocator.Current.GetInstance<IStartupWorkflow>();
            startupWorkflow.ShowMainView();
        }
    }
}
