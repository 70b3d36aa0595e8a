/*
 * Carries the source that triggered a document window layout change; the property stays writable
 * after construction.
 */
using System;

namespace MelmeNix.Application.Infrastructure
{
    public class DocumentWindowLayoutChangedEventArgs : EventArgs
    {
        public DocumentWindowLayoutChangedEventArgs(ChangeWindowLayoutTriggerSource changeWindowLayoutTriggerSource)
        {
            ChangeWindowLayoutTriggerSource = changeWindowLayoutTriggerSource;
        }

        public ChangeWindowLayoutTriggerSource ChangeWindowLayoutTriggerSource { get; set; }
    }
}
