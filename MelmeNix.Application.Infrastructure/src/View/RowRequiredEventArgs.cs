/*
 * Event data carrying the automation id that an automation client set through the custom grid's
 * value pattern.
 */
using System;

namespace MelmeNix.Application.Infrastructure.View
{
    public class RowRequiredEventArgs : EventArgs
    {
        public RowRequiredEventArgs(string automationId)
        {
            AutomationId = automationId;
        }

        public string AutomationId { get; private set; }
    }
}
