/*
 * Declares the handler signature for log configuration change notifications.
 */
using System;

namespace MelmeNix.Application.FoundationObjects.Service
{
    public delegate void LogConfigurationChangedEventHandler(object sender, EventArgs e);
}
