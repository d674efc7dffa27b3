/*
 * Routes each syslog message to an action handler chosen by a numeric action type and by that
 * handler's settings. Register maps a short code to a handler class. PerformAction looks that
 * class up, builds a key from the class and the actionInfo settings, and either reuses the handler
 * stored under that key or creates and initializes a new one, then passes it the message. Handlers
 * live as long as the manager, and Dispose disposes each stored handler.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.SyslogServer.SyslogAction
{
    public class ActionManager : IDisposable
    {
        private Dictionary<short, Type> actionTypeToSystemType = new Dictionary<short, Type>();

        private Dictionary<ActionKey, IPerformAction> settingSpecificActions = new Dictionary<ActionKey, IPerformAction>();

        /// <summary>
        /// Dictionary.Add throws ArgumentException when the code is already registered.
        /// </summary>
        public void Register(short actionType, Type systemType)
        {
            this.actionTypeToSystemType.Add(actionType, systemType);
        }

        public bool PerformAction(short actionType, string[] actionInfo, SyslogMessage syslogMessage)
        {
            Type actionType2 = this.GetActionType(actionType);
            if (actionType2 == null)
            {
                return false;
            }

            ActionKey actionKey = this.GetActionKey(actionType2, actionInfo);
            // Reuse depends on ActionKey equality as the dictionary sees it, so equal settings for
            // the same class share one handler.
            if (!this.settingSpecificActions.TryGetValue(actionKey, out var value))
            {
                // Activator.CreateInstance needs a public parameterless constructor and throws
                // without one; a type that does not implement IPerformAction yields null here, and
                // the call returns false.
                value = Activator.CreateInstance(actionType2) as IPerformAction;
                if (value == null)
                {
                    return false;
                }

                value.Initialize(actionInfo);
                this.settingSpecificActions.Add(actionKey, value);
            }

            value.Add(syslogMessage);

            return true;
        }

        private Type GetActionType(short actionType)
        {
            this.actionTypeToSystemType.TryGetValue(actionType, out var value);
            return value;
        }

        private ActionKey GetActionKey(Type actionSystemType, string[] actionInfo)
        {
            ActionIdentifier actionIdentifier = new ActionIdentifier(actionInfo);
            return new ActionKey
            {
                ActionIdentifier = actionIdentifier,
                ActionSystemType = actionSystemType
            };
        }

        public void Dispose()
        {
            foreach (KeyValuePair<ActionKey, IPerformAction> settingSpecificAction in this.settingSpecificActions)
            {
                settingSpecificAction.Value.Dispose();
            }
        }
    }
}
