using System;
using System.Collections.Generic;
using MelmeNix.Application.Services;

namespace SensorStudio2.Application.Tests
{
    /// <summary>
    /// Keeps the exceptions the services hand to the application's exception service.
    /// </summary>
    internal sealed class RecordingExceptionService : IExceptionService
    {
        private readonly List<Exception> _exceptions;

        public RecordingExceptionService(List<Exception> exceptions)
        {
            _exceptions = exceptions;
        }

        public void HandleException(Exception exception)
        {
            _exceptions.Add(exception);
        }
    }
}
