/*
 * Exception for using the control before it is created or after it is destroyed. The constructor
 * calls FormatException, which runs the base formatting and then sets a fixed messageText.
 */
using System;
using Callalor.DDP.FoundationObjects.Exceptions;

namespace Callalor.DDP.ProgressBar
{
    public class ControlDestroyedException : DDPApplicationException
    {
        public ControlDestroyedException() : base("ControlDestroyedException")
        {
            FormatException();
        }

        protected override void FormatException()
        {
            base.FormatException();

            messageText = "The control is not created or it is already destroyed and can not be used anymore.";
        }
    }

}
