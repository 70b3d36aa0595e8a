using System;
using System.ComponentModel.Composition;
using MelmeNix.Application.FoundationObjects.Service;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure.Service
{
    /// <summary>
    /// Handles exceptions the services and actions do not handle themselves: writes them to the
    /// application log and shows their message to the user.
    /// </summary>
    [Export(typeof(IExceptionService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExceptionService : IExceptionService
    {
        private readonly IMessageBoxService _messageBoxService;

        [ImportingConstructor]
        public ExceptionService(IMessageBoxService messageBoxService)
        {
            _messageBoxService = messageBoxService;
        }

        public void HandleException(Exception exception)
        {
            Log4NetService.Instance.LogError(this, exception.ToString());
            _messageBoxService.Show(exception.Message, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
