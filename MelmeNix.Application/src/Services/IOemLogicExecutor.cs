/*
 * Runs an OEM action, with a message meant for the error log.
 */
using System;

namespace MelmeNix.Application.Services
{
    public interface IOemLogicExecutor
    {
        void SafeRunOemLogic(Action omeLogic, string errorLogMessage);
    }
}
