/*
 * Serializes an action across processes with a named system mutex. The caller waits up to ten
 * seconds to own the mutex, runs the action, and releases the mutex. If the mutex cannot be
 * obtained in time, or was abandoned by a previous owner, an error box is shown and the process
 * exits, so the action does not run.
 */
using System;
using MelmeNix.Application.Infrastructure.Utility;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public static class SynchronizationHelper
    {
        public static void SynchronizingOperationByMutex(Action action, string mutexName)
        {
            // NOTE: after switch i18n, the mutex name contains '\', which separates different namespace,
            // the following codes replace '\' to '-' to avoid the mutex error
           mutexName = mutexName.Replace(@"\", "-");
            // Not initially owned; ownership is taken by WaitOne below. Disposing closes this
            // process's handle when the block ends.
            using (var mutex = new System.Threading.Mutex(false, mutexName))
            {
                try
                {
                    try
                    {
                        const double WaitTimeSpan = 10;
                        // Waits up to 10 seconds; passing false for exitContext means the wait
                        // does not leave the synchronization context.
                        if (!mutex.WaitOne(TimeSpan.FromSeconds(WaitTimeSpan), false))
                        {
                            QuitApplicationAndShowMessage();
                        }
                    }
                    catch (System.Threading.AbandonedMutexException )
                    { 
                        // AbandonedMutexException means the previous owner ended without releasing
                        // the mutex; the process still shows the message and exits here.
                        QuitApplicationAndShowMessage();
                    }

                    action();
                }
                finally
                {
                    // Runs after the action, including when it throws, so other processes waiting
                    // on the same name can proceed.
                    mutex.ReleaseMutex();
                }
            }       
            
        }

        /// <summary>
        /// Resolves its services from the locator, shows a localized error box, and then terminates
        /// the process with exit code 0, so nothing after the call site runs.
        /// </summary>
        private static void QuitApplicationAndShowMessage()
        {
            var messageBoxService = CommonServiceLocator.ServiceLocator.Current.GetInstance<IMessageBoxService>();
            var localizeService = CommonServiceLocator.ServiceLocator.Current.GetInstance<ILocalizeService>();
            messageBoxService.Show(localizeService.GetLocalizedStringByKey(ResourceCategory.Applications, "Launch_AnotherIsUpdating_Message"),
                                                                            MessageBoxButtons.Ok,
                                                                            MessageBoxIcon.Error);
            Environment.Exit(0);
        }
    }
}
