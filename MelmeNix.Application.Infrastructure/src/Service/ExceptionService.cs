using System;
using System.ComponentModel.Composition;
using CommonServiceLocator;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Resources.Ui;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// Handles exceptions the services and actions do not handle themselves: writes them to the
    /// application log and shows them to the user in the exception dialog.
    /// </summary>
    [Export(typeof(IExceptionService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExceptionService : IExceptionService
    {
        private readonly IDialogService _dialogService;

        [ImportingConstructor]
        public ExceptionService(IDialogService dialogService)
        {
            _dialogService = dialogService;
        }

        public void HandleException(Exception exception)
        {
            Log4NetService.Instance.LogError(this, exception.ToString());
            var exceptionDialog = ServiceLocator.Current.GetInstance<IDialogViewModel>("ExceptionDialog");
            exceptionDialog.Initialize(ApplicationResource.ExceptionDialog_Text_Title, exception);
            _dialogService.ShowDialog(exceptionDialog);
        }
    }
}
