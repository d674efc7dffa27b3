/*
 * Defines a string-backed, case-insensitive identifier for audit action kinds, with predefined
 * static instances that each wrap an "Orion."-prefixed name. The constructor rejects blank names,
 * interns the name and caches an OrdinalIgnoreCase hash, so equality and hashing agree: two
 * instances are equal when their names match ignoring case, whatever their references. The
 * equality operators, IEquatable Equals and the object Equals override all go through InnerEquals,
 * which tries a reference check before the case-insensitive comparison. The sealed overrides stop
 * subclasses from changing this, and both the explicit string cast and ToString return the stored
 * name.
 */
using System;
using System.Diagnostics;

namespace ValteMex.Orion.Core.Common.Indications
{
	/// <summary>
	/// The debugger shows the bare action name without quotes, read from the protected ActionType
	/// field.
	/// </summary>
	[DebuggerDisplay("{ActionType,nq}")]
	public class AuditActionType : IEquatable<AuditActionType>
	{
		/// <summary>
		/// Code can compare against these instances with == or use them as dictionary keys, because
		/// equality and hashing depend only on the name ignoring case; for example new
		/// AuditActionType("orion.userlogin") == UserLogin is true.
		/// </summary>
		public static readonly AuditActionType UserLogin = new AuditActionType("Orion.UserLogin");
		public static readonly AuditActionType UserLogout = new AuditActionType("Orion.UserLogout");
		public static readonly AuditActionType UserAdded = new AuditActionType("Orion.UserAdded");
		public static readonly AuditActionType UserDeleted = new AuditActionType("Orion.UserDeleted");
		public static readonly AuditActionType AccessDeniedLoadingView = new AuditActionType("Orion.AccessDeniedLoadingView");
		public static readonly AuditActionType UserEnabled = new AuditActionType("Orion.UserEnabled");
		public static readonly AuditActionType UserDisabled = new AuditActionType("Orion.UserDisabled");

		public static readonly AuditActionType AlertAcknowledged = new AuditActionType("Orion.AlertAcknowledged");
		public static readonly AuditActionType AlertNoteChanged = new AuditActionType("Orion.AlertNoteChanged");

		public static readonly AuditActionType ViewAdded = new AuditActionType("Orion.ViewAdded");
		public static readonly AuditActionType ViewDeleted = new AuditActionType("Orion.ViewDeleted");
		public static readonly AuditActionType ViewChanged = new AuditActionType("Orion.ViewChanged");

		public static readonly AuditActionType ResourceAdded = new AuditActionType("Orion.ResourceAdded");
		public static readonly AuditActionType ResourceDeleted = new AuditActionType("Orion.ResourceDeleted");
		public static readonly AuditActionType ResourceChanged = new AuditActionType("Orion.ResourceChanged");

		public static readonly AuditActionType CustomPropertyAdded = new AuditActionType("Orion.CustomPropertyAdded");
		public static readonly AuditActionType CustomPropertyDeleted = new AuditActionType("Orion.CustomPropertyDeleted");
		public static readonly AuditActionType CustomPropertyChanged = new AuditActionType("Orion.CustomPropertyChanged");

		public static readonly AuditActionType ListResourcesAdded = new AuditActionType("Orion.ListResourcesAdded");
		public static readonly AuditActionType ListResourcesDeleted = new AuditActionType("Orion.ListResourcesDeleted");
		public static readonly AuditActionType ListResourcesChanged = new AuditActionType("Orion.ListResourcesChanged");

		public static readonly AuditActionType SettingsChanged = new AuditActionType("Orion.SettingsChanged");
		public static readonly AuditActionType WebSettingsChanged = new AuditActionType("Orion.WebSettingsChanged");

		public static readonly AuditActionType GroupAdded = new AuditActionType("Orion.GroupAdded");
		public static readonly AuditActionType GroupDeleted = new AuditActionType("Orion.GroupDeleted");
		public static readonly AuditActionType GroupChanged = new AuditActionType("Orion.GroupChanged");

		public static readonly AuditActionType ThresholdChanged = new AuditActionType("Orion.ThresholdChanged");

		public static readonly AuditActionType ContainerMemberDefinitionAdded = new AuditActionType("Orion.ContainerMemberDefinitionAdded");
		public static readonly AuditActionType ContainerMemberDefinitionDeleted = new AuditActionType("Orion.ContainerMemberDefinitionDeleted");
		public static readonly AuditActionType ContainerMemberDefinitionChanged = new AuditActionType("Orion.ContainerMemberDefinitionChanged");

		public static readonly AuditActionType NodeAdded = new AuditActionType("Orion.NodeAdded");
		public static readonly AuditActionType NodeDeleted = new AuditActionType("Orion.NodeDeleted");
		public static readonly AuditActionType NodeManaged = new AuditActionType("Orion.NodeManaged");
		public static readonly AuditActionType NodeUnmanaged = new AuditActionType("Orion.NodeUnmanaged");
		public static readonly AuditActionType NodePollingEngineMoved = new AuditActionType("Orion.NodePollingEngineMoved");
		public static readonly AuditActionType NodeChanged = new AuditActionType("Orion.NodeChanged");
		public static readonly AuditActionType NodeChildStatusParticipationChanged = new AuditActionType("Orion.NodeChildStatusParticipationChanged");

		public static readonly AuditActionType AlertAdded = new AuditActionType("Orion.AlertAdded");
		public static readonly AuditActionType AlertChanged = new AuditActionType("Orion.AlertChanged");
		public static readonly AuditActionType AlertDeleted = new AuditActionType("Orion.AlertDeleted");
		public static readonly AuditActionType AlertEnabled = new AuditActionType("Orion.AlertEnabled");
		public static readonly AuditActionType AlertDisabled = new AuditActionType("Orion.AlertDisabled");
		public static readonly AuditActionType AlertCleared = new AuditActionType("Orion.AlertCleared");

		/// <summary> Orion.ReportJobEnabled </summary>
		public static readonly AuditActionType ReportJobEnabled = new AuditActionType("Orion.ReportJobEnabled");

		/// <summary> Orion.ReportJobDisabled </summary>
		public static readonly AuditActionType ReportJobDisabled = new AuditActionType("Orion.ReportJobDisabled");

		public static readonly AuditActionType SMTPServerAdded = new AuditActionType("Orion.SMTPServerAdded");
		public static readonly AuditActionType SMTPServerChanged = new AuditActionType("Orion.SMTPServerChanged");
		public static readonly AuditActionType SMTPServerDeleted = new AuditActionType("Orion.SMTPServerDeleted");

		public static readonly AuditActionType TechnologyPollingAssignmentChanged = new AuditActionType("Orion.TechnologyPollingAssignmentChanged");

		public static readonly AuditActionType DependencyAdded = new AuditActionType("Orion.DependencyAdded");
		public static readonly AuditActionType DependencyChanged = new AuditActionType("Orion.DependencyChanged");
		public static readonly AuditActionType DependencyDeleted = new AuditActionType("Orion.DependencyDeleted");

		public static readonly AuditActionType DeletedAutoDependenciesDeleted = new AuditActionType("Orion.DeletedAutoDependenciesDeleted");
		public static readonly AuditActionType DeletedAutoDependenciesAdded = new AuditActionType("Orion.DeletedAutoDependenciesAdded");

		/// <summary> Orion.SettingModified </summary>
		public static readonly AuditActionType SettingModified = new AuditActionType("Orion.SettingModified");

		/// <summary> Orion.SettingOverrideModified </summary>
		public static readonly AuditActionType SettingOverrideModified = new AuditActionType("Orion.SettingOverrideModified");

		/// <summary> Orion.SettingOverrideCreated </summary>
		public static readonly AuditActionType SettingOverrideCreated = new AuditActionType("Orion.SettingOverrideCreated");

		/// <summary> Orion.SettingOverrideDeleted </summary>
		public static readonly AuditActionType SettingOverrideDeleted = new AuditActionType("Orion.SettingOverrideDeleted");

		public static readonly AuditActionType AlertSuppressionAdded = new AuditActionType("Orion.AlertSuppressionAdded");
		public static readonly AuditActionType AlertSuppressionChanged = new AuditActionType("Orion.AlertSuppressionChanged");
		public static readonly AuditActionType AlertSuppressionDeleted = new AuditActionType("Orion.AlertSuppressionDeleted");

		/// <summary>
		/// The Orion prefix in these field names is not repeated in the stored strings:
		/// OrionServiceStarted wraps "Orion.ServiceStarted", not "Orion.OrionServiceStarted".
		/// </summary>
		public static readonly AuditActionType OrionServiceStarted = new AuditActionType("Orion.ServiceStarted");
		public static readonly AuditActionType OrionServiceRestarted = new AuditActionType("Orion.ServiceRestarted");
		public static readonly AuditActionType OrionServiceStopped = new AuditActionType("Orion.ServiceStopped");

		public static readonly AuditActionType OrionSessionEnd = new AuditActionType("Orion.SessionEnd");

		public static readonly AuditActionType DashboardAdded = new AuditActionType("Orion.DashboardAdded");
		public static readonly AuditActionType DashboardDeleted = new AuditActionType("Orion.DashboardDeleted");
		public static readonly AuditActionType DashboardChanged = new AuditActionType("Orion.DashboardChanged");
		public static readonly AuditActionType WidgetAdded = new AuditActionType("Orion.WidgetAdded");
		public static readonly AuditActionType WidgetDeleted = new AuditActionType("Orion.WidgetDeleted");
		public static readonly AuditActionType WidgetChanged = new AuditActionType("Orion.WidgetChanged");

		/// <summary>
		/// Readonly, so an instance's name never changes after construction, which keeps the cached
		/// hash valid.
		/// </summary>
		protected readonly string ActionType;
		/// <summary>
		/// Computed once in the constructor because the name cannot change; GetHashCode returns it
		/// directly.
		/// </summary>
		protected readonly int HashCode;
		
		/// <summary>
		/// Null, empty or whitespace-only names throw ArgumentException, so every instance has a
		/// usable name.
		/// </summary>
		public AuditActionType(string actionType)
		{
			if (IsNullOrWhiteSpace(actionType)) throw new ArgumentException("IsNullOrWhiteSpace", nameof(actionType));

			// Interning makes names with the same spelling and case share one string object, so
			// InnerEquals usually succeeds on its reference check; two instances built from
			// "Orion.NodeAdded" hold the same string reference.
			ActionType = string.Intern(actionType);
			// Hashing with the same OrdinalIgnoreCase comparer used for equality keeps the two
			// consistent: "Orion.NodeAdded" and "orion.nodeadded" are equal and also get the same
			// hash.
			HashCode = StringComparer.OrdinalIgnoreCase.GetHashCode(ActionType);
		}

		/// <summary>
		/// Scans character by character for any non-whitespace character; returns true for null,
		/// for empty, and for strings such as "  \t" made only of whitespace.
		/// </summary>
		protected static bool IsNullOrWhiteSpace(string value)
		{
			if (string.IsNullOrEmpty(value)) return true;

			for (var i = 0; i < value.Length; ++i)
				if (!char.IsWhiteSpace(value[i]))
					return false;

			return true;
		}

		/// <summary>
		/// The reference check is a fast path; otherwise OrdinalIgnoreCase compares characters
		/// without culture rules. Two nulls are equal through the reference check, while null
		/// against a non-null string is unequal.
		/// </summary>
		protected static bool InnerEquals(string left, string right) => ReferenceEquals(left, right) || StringComparer.OrdinalIgnoreCase.Equals(left, right);

		/// <summary>
		/// Defined as the negation of !=, so both operators share one set of null rules: null ==
		/// null is true, and null == UserLogin is false.
		/// </summary>
		public static bool operator ==(AuditActionType left, AuditActionType right) => !(left != right);

		/// <summary>
		/// Order matters: the reference check first covers both-null and the same instance, then a
		/// single null means unequal, so the field access on the last line never sees null.
		/// </summary>
		public static bool operator !=(AuditActionType left, AuditActionType right)
		{
			if (ReferenceEquals(left, right)) return false;
			if (left is null || right is null) return true;
			return !InnerEquals(left.ActionType, right.ActionType);
		}

		/// <summary>
		/// A null instance casts to a null string instead of throwing.
		/// </summary>
		public static explicit operator string(AuditActionType a) => a is null ? null : a.ActionType;
		
		/// <summary>
		/// A null argument gives false; otherwise the same rules as the operators apply.
		/// </summary>
		public bool Equals(AuditActionType other) => other is object && (ReferenceEquals(this, other) || InnerEquals(ActionType, other.ActionType));

		public sealed override bool Equals(object obj)
		{
			if (obj is null) return false;
			if (ReferenceEquals(this, obj)) return true;
			// Besides another AuditActionType, a plain string is accepted and compared by name
			// ignoring case, so UserLogin.Equals("ORION.USERLOGIN") is true; any other object type
			// becomes null through the as cast and compares unequal.
			return obj is AuditActionType other ? InnerEquals(ActionType, other.ActionType) : InnerEquals(ActionType, obj as string);
		}

		public sealed override int GetHashCode() => HashCode;
		public sealed override string ToString() => ActionType;
	}
}
