/*
 * Gives action factories a shared guard that rejects a null action with an ArgumentException
 * carrying a localized message.
 */
using System;

namespace MelmeNix.Application.FoundationObjects.Actions
{
    public abstract class BaseActionFactory
    {
        protected void VerifyAction(BaseAction action)
        {
            if (action == null)
            {
                throw new ArgumentException(Resources.TokenBundle.ResourceManager.GetString(Resources.TokenBundle.UnknownActionID));
            }
        }
    }
}
