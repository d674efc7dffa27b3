/*
 * Holds an audit action type, its string arguments and the account the action is attributed to,
 * all fixed once constructed. The public constructor attributes the action to the system account.
 * The internal constructors take an explicit account or copy another container with a new account.
 * The protected copy constructor lets derived types wrap an existing container. Every copy keeps a
 * reference to the same args dictionary, so entries changed through Args show in all copies.
 */
using System;
using System.Collections.Generic;

namespace ValteMex.Orion.Core.Common.Indications
{
    public class AuditDataContainer
    {
        protected readonly AuditActionType actionType;
        protected readonly string accountId;
        protected readonly Dictionary<string, string> args;

       /// <summary>
       /// For example, a container built here reports AccountID as
       /// IndicationConstants.SystemAccountId, which is "SYSTEM".
       /// </summary>
       public AuditDataContainer(AuditActionType actionType, Dictionary<string, string> args)
        {
            if (actionType == null)
                throw new ArgumentNullException("actionType", "AuditDataContainer cannot be created with null argument.");

            if (args == null)
                throw new ArgumentNullException("args", "AuditDataContainer cannot be created with null argument.");

            this.actionType = actionType;
            this.args = args;
            this.accountId = IndicationConstants.SystemAccountId;
        }

        /// <summary>
        /// No argument is checked here: a null adc throws NullReferenceException, and newAccountID
        /// is stored even if null or empty.
        /// </summary>
        internal AuditDataContainer(AuditDataContainer adc, string newAccountID)
        {
            this.actionType = adc.ActionType;
            this.args = adc.Args;
            this.accountId = newAccountID;
        }

        /// <summary>
        /// Commen creator for AuditDataContainer, with accountID.  Basic constructor to use.       
        /// </summary>
        /// <exception cref="ArgumentNullException">When any argument is null</exception>
        internal AuditDataContainer(AuditActionType actionType, Dictionary<string, string> args, string accountId)
        {
            if (actionType == null)
                throw new ArgumentNullException("actionType", "AuditDataContainer cannot be created with null argument.");

            if (args == null)
                throw new ArgumentNullException("args", "AuditDataContainer cannot be created with null argument.");

            // An empty string is rejected as well as null, and both are reported as
            // ArgumentNullException.
            if (string.IsNullOrEmpty(accountId))
                throw new ArgumentNullException("accountId", "AuditDataContainer cannot be created with null argument.");

            this.actionType = actionType;
            this.args = args;
            this.accountId = accountId;
        }

        /// <summary>
        /// Copy constructor primarily for use in derived class in, when it is needed to create type safe constructor, 
        /// which is then type recognized in more specialized implementations of AudiActionManagers.
        /// </summary>
        protected AuditDataContainer(AuditDataContainer adc)
        {
            this.actionType = adc.ActionType;
            this.args = adc.Args;
            this.accountId = adc.accountId;
        }

        public AuditActionType ActionType
        {
            get{ return actionType; }
        }

        public Dictionary<string, string> Args
        {
            get { return args; }
        }

        /// <summary>
        /// A missing key gives null instead of an exception; a null key still throws from
        /// Dictionary.TryGetValue.
        /// </summary>
        public string GetArgValue(string key)
        {
            string result;
            if (this.args.TryGetValue(key, out result))
                return result;
            
            return null;
        }

        public string AccountID
        {
            get{ return accountId; }
        }
    }
}
