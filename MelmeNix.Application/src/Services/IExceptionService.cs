/*
 * Single entry point that receives an exception to handle.
 */
using System;

namespace MelmeNix.Application.Services
{
    public interface IExceptionService
    {
        void HandleException(Exception exception);
    }
}
