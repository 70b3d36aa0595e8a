/*
 * Resolves the registration dialog's view model by name from the service locator and shows it
 * modally through the dialog service.
 */
using System;
using System.ComponentModel.Composition;
using CommonServiceLocator;
using MelmeNix.Application.Infrastructure;

namespace MelmeNix.Application.FoundationObjects.Actions
{
    /// <summary>
    /// Opens the product registration dialog.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RegisterProductAction : BaseAction
    {
        /// <summary>
        /// The event args and the dialog's result are both ignored.
        /// </summary>
        public override void Execute(EventArgs eventArgs)
        {
            var viewModel = ServiceLocator.Current.GetInstance<IDialogViewModel>(DialogNames.RegistrationDialog);
            ServiceLocator.Current.GetInstance<IDialogService>().ShowDialog(viewModel);
        }
    }
}
