/*
 * Holds one composed audit record: an action type, a string argument dictionary and the account
 * that performed it. The dictionary is stored by reference, so copies made by the copying
 * constructors share it with their source.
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

		public AuditDataContainer(AuditActionType actionType, Dictionary<string, string> args)
		{
			if (actionType == null) throw new ArgumentNullException("actionType", "AuditDataContainer cannot be created with null argument.");
			if (args == null) throw new ArgumentNullException("args", "AuditDataContainer cannot be created with null argument.");

			this.actionType = actionType;
			this.args = args;

			// Without an explicit account the record is attributed to "SYSTEM".
			accountId = "SYSTEM";
		}

		/// <summary>
		/// Performs no argument checks: a null adc throws NullReferenceException, and newAccountID
		/// is taken as given, null included.
		/// </summary>
		public AuditDataContainer(AuditDataContainer adc, string newAccountID)
		{
			actionType = adc.ActionType;
			args = adc.Args;

			accountId = newAccountID;
		}

		public AuditDataContainer(AuditActionType actionType, Dictionary<string, string> args, string accountId)
		{
			if (actionType == null) throw new ArgumentNullException("actionType", "AuditDataContainer cannot be created with null argument.");
			if (args == null) throw new ArgumentNullException("args", "AuditDataContainer cannot be created with null argument.");
			// An empty account id is rejected with ArgumentNullException as well as a null one.
			if (string.IsNullOrEmpty(accountId)) throw new ArgumentNullException("accountId", "AuditDataContainer cannot be created with null argument.");

			this.actionType = actionType;
			this.args = args;

			this.accountId = accountId;
		}

		protected AuditDataContainer(AuditDataContainer adc)
		{
			actionType = adc.ActionType;
			args = adc.Args;

			accountId = adc.accountId;
		}

		public AuditActionType ActionType => actionType;

		public Dictionary<string, string> Args => args;

		public string GetArgValue(string key)
		{
			// A missing key yields null instead of an exception, so callers cannot tell it apart
			// from a stored null value.
			if (args.TryGetValue(key, out var theValue))
				return theValue;

			return null;
		}

		public string AccountID => accountId;
	}
}
