/*
 * Turns raw interface status numbers into the node status enum, aliased NodeStatus here, and gives
 * a LED icon file name for a status. The FromInt and FromString wrappers cast or parse their
 * inputs, call the typed method and cast the result back to int. CalculateInterfaceStatus combines
 * admin and oper values already in NodeStatus terms; CalculateAdminStatus lets an Up or
 * Unreachable oper status win over the IF-MIB admin code; CalculateOperStatus maps IF-MIB oper
 * codes, reporting down links as Unplugged when the interface is unpluggable.
 */
using ValteMex.Orion.Common;
using NodeStatus = ValteMex.Orion.Core.Common.OrionObjectStatus;
using ValteMex.Interfaces.Common.Enums;

namespace ValteMex.Interfaces.Common.Helpers
{
	public class StatusHelper
	{
		public static int CalculateInterfaceStatusFromInt(int adminStatus, int operStatus)
		{
			return (int)StatusHelper.CalculateInterfaceStatus((NodeStatus) adminStatus, (NodeStatus) operStatus);
		}

		/// <summary>
		/// Calculate interface status from AdminStatus and OperStatus
		/// </summary>
		public static NodeStatus CalculateInterfaceStatus(NodeStatus adminStatus, NodeStatus operStatus)
		{
			switch (operStatus)
			{
				case NodeStatus.Up:
				case NodeStatus.Dormant:
					return NodeStatus.Up;

				case NodeStatus.Down:
				case NodeStatus.LowerLayerDown:
					// A down link counts as Shutdown only when admin status is Shutdown; any other
					// admin value gives Down.
					return (adminStatus == NodeStatus.Shutdown ? NodeStatus.Shutdown : NodeStatus.Down);

				case NodeStatus.Unknown:
				case NodeStatus.Unmanaged:
				case NodeStatus.Unplugged:
				case NodeStatus.Unreachable:
					return operStatus;
			}

			// Any oper value not listed, such as Testing or Warning itself, ends here as Warning.
			return NodeStatus.Warning;
		}
		public static int CalculateAdminStatusFromInt(int operStatus, int adminStatus)
		{
			return (int)StatusHelper.CalculateAdminStatus((NodeStatus) operStatus, adminStatus);
		}

		public static NodeStatus CalculateAdminStatus(NodeStatus operStatus, int adminStatus)
		{
			// Example: oper Up with admin 2 stays Up; oper Down with admin 2, IfAdminStatus.Down,
			// becomes Shutdown.
			if (operStatus == NodeStatus.Up || operStatus == NodeStatus.Unreachable)
				return operStatus;

			switch (adminStatus)
			{
				case (int)IfAdminStatus.Up:
					return NodeStatus.Up;

				case (int)IfAdminStatus.Down:
					return NodeStatus.Shutdown;

				case (int)IfAdminStatus.Testing:
					return NodeStatus.Testing;

				default:
					return NodeStatus.Unknown;
			}
		}

		public static int CalculateOperStatusFromString(bool unpluggable, int operStatus, string parentStatusString)
		{
			if (!string.IsNullOrEmpty(parentStatusString))
			{
				// Enum.Parse is case-sensitive and throws on a name that is no NodeStatus member;
				// a null or empty string instead returns 0 without any mapping.
				var parentStatus = (NodeStatus)System.Enum.Parse(typeof(NodeStatus), parentStatusString);
				return (int)StatusHelper.CalculateOperStatus(unpluggable, operStatus, parentStatus);
			}
			else
				return 0;
		}
		public static NodeStatus CalculateOperStatus(bool unpluggable, int operStatus, NodeStatus parentStatus)
		{
			switch (operStatus)
			{
				case (int)IfOperStatus.Up://oidEntityUp
				case (int)IfOperStatus.Dormant://oidEntityDormant
					return NodeStatus.Up;
				case (int)IfOperStatus.Down://oidEntityDown
				case (int)IfOperStatus.LowerLayerDown://oidEntityLowerLayerDown
					// Example: ifOperStatus 7 on an unpluggable interface gives Unplugged,
					// otherwise Down.
					return (unpluggable) ? NodeStatus.Unplugged : NodeStatus.Down;
				case (int)IfOperStatus.Testing://oidEntityTesting
					return NodeStatus.Testing;
				default:// oidEntityUnknow(4), oidEntityNotPresent(6)
					return NodeStatus.Unknown;
			}
		}

		public static string GetStatusLED(int status)
		{
			// Appends .gif to the enum member's name, so the Up value gives "Up.gif".
			return ((NodeStatus)status).ToString() + ".gif";
		}
	}
}
