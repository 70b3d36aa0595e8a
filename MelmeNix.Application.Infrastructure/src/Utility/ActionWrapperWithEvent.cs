/*
 * Generic variant of ActionWrapper, limited to EventArgs types. Both constructors only forward the
 * action and the optional success callback to the base class.
 */
using System;
using MelmeNix.Application.Services;

namespace MelmeNix.Application.Infrastructure.Utility
{
    public class ActionWrapperWithEvent<T> : ActionWrapper<T> where T : EventArgs
    {
        public ActionWrapperWithEvent(IAction action) : base(action)
        {
        }

        public ActionWrapperWithEvent(IAction action, Action succeedPostAction) : base(action, succeedPostAction)
        {
        }
    }
}
