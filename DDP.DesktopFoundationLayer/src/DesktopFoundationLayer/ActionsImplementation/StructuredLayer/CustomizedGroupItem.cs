using System;

using Callalor.DDP.DesktopObjects.Actions;
using Callalor.DDP.BarImplementation.APILayer;
using Callalor.DDP.FoundationObjects;
using Action = Callalor.DDP.DesktopObjects.Actions.Action;

namespace Callalor.DDP.DesktopFoundationLayer.ActionsImplementation.StructuredLayer
{
    /// <summary>
    /// This class is used as a placeholder for action group items that represent registered actions in the toolbar
    /// </summary>
    public class CustomizedGroupItem : ActionGroupItem, IActionGroupItemImpl
    {
        /// <summary>
        /// The action key that uniquely identifies the action to bind this action group item to.
        /// </summary>
        private readonly string _actionKey;

        public CustomizedGroupItem(string key)
        {
            _actionKey = key;
        }

        /// <summary>
        /// The unique key for the action group item, set by the developer
        /// </summary>
        public string ActionKey
        {
            get { return _actionKey; }
        }

        /// <summary>
        /// A helper function to get the underlying action
        /// </summary>
        /// <typeparam name="T">The type of the underlying action</typeparam>
        /// <returns>The action</returns>
        public T GetAction<T>() where T : Action
        {
            // Strips the "$guid" suffix added by GetUniqueKeyForCustomizedItem so the lookup uses
            // the registered action key.
            string key = GetOriginalKeyFromUniqueKey(_actionKey);

            if (RegisteredActions.GetInstance().Actions.ContainsKey(key))
            {
                return RegisteredActions.GetInstance().Actions[key] as T;
            }

            return null;
        }

        /// <summary>
        /// This function uses the base key for the action the generate a unique key
        /// </summary>
        /// <param name="key">Original key</param>
        /// <returns>A unique key for the action group item</returns>
        public static string GetUniqueKeyForCustomizedItem(string key)
        {
            // Format "B" wraps the GUID in braces, for example "Save" becomes "Save${...}". Each
            // call gives a different key, so the same action can be placed several times.
            string newKey = key + "$" + Guid.NewGuid().ToString("B");

            return newKey;
        }

        public static string GetOriginalKeyFromUniqueKey(string key)
        {
            // A "$" that comes before the last "]" is part of the original key and is left alone.
            // Keys with no "$" are returned unchanged.
            int lastOpenBrace = key.LastIndexOf("]");
            int lastDollarSign = key.LastIndexOf("$");
            if (lastDollarSign > lastOpenBrace)  // Protect the servo item add buttons with the dollar sign in the class name
                return key.Substring(0, lastDollarSign);
            else
                return key;
        }

        #region IActionGroupItemImpl Members

        /// <summary>
        /// Actions that are not registered read as hidden and disabled and have no icons, so
        /// placeholders for them do not show.
        /// </summary>
        bool IActionGroupItemImpl.Visible
        {
            get
            {
                Action action = GetAction<Action>();
                if (action == null)
                    return false;

                return action.Visible;
            }
        }

        bool IActionGroupItemImpl.Enabled
        {
            get 
            {
                Action action = GetAction<Action>();
                if (action == null)
                    return false;

                return action.Enabled;
            }
        }

        System.Drawing.Icon IActionGroupItemImpl.Icon
        {
            get
            {
                Action action = GetAction<Action>();
                if (action == null)
                    return null;

                if (action is Callalor.DDP.DesktopObjects.Actions.ToggleStateAction)
                {
                    ToggleStateAction act = action as ToggleStateAction;
                    // A toggled action shows its toggled icon only when it has one, and otherwise
                    // its normal icon.
                    if (act.CurrentState == true && act.ToggledIcon.Icon != null)
                    {
                        return act.ToggledIcon.Icon;
                    }
                }
                return action.Icon.Icon;
            }
        }

        System.Drawing.Icon IActionGroupItemImpl.DisabledIcon
        {
            get
            {
                Action action = GetAction<Action>();
                if (action == null)
                    return null;

                return action.DisabledIcon.Icon;
            }
        }

        #endregion
    }
}
