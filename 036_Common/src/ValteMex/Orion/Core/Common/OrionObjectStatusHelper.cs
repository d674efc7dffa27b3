/*
 * Turns numeric status codes, given as an int or as text, into display strings from the Resources
 * class. The text overload parses the string and hands off to the int overload, which maps each
 * named OrionObjectStatus value to its resource string.
 */
using ValteMex.Orion.NetObjects.Strings;

namespace ValteMex.Orion.Core.Common
{
    public class OrionObjectStatusHelper
    {
		/// <summary>
		/// Each of the 30 named statuses has its own case. A new enum member needs a case here, or
		/// it will show the Unknown text.
		/// </summary>
		public static string GetLocalizedStatusText(int statusNum)
		{
			// The cast accepts any integer. A code with no case here, such as 13 or 100, falls
			// through to the Unknown text below rather than throwing.
			switch ((OrionObjectStatus)statusNum)
			{
				case OrionObjectStatus.Unknown:
					return Resources.StatusDesc_Unknown;
				case OrionObjectStatus.Up:
					return Resources.StatusDesc_Up;
				case OrionObjectStatus.Down:
					return Resources.StatusDesc_Down;
				case OrionObjectStatus.Warning:
					return Resources.StatusDesc_Warning;
				case OrionObjectStatus.Shutdown:
					return Resources.StatusDesc_Shutdown;
				case OrionObjectStatus.Testing:
					return Resources.StatusDesc_Testing;
				case OrionObjectStatus.Dormant:
					return Resources.StatusDesc_Dormant;

				case OrionObjectStatus.NotPresent:
					return Resources.StatusDesc_NotPresent;
				case OrionObjectStatus.LowerLayerDown:
					return Resources.StatusDesc_LowerLayerDown;
				case OrionObjectStatus.Unmanaged:
					return Resources.StatusDesc_Unmanaged;
				case OrionObjectStatus.Unplugged:
					return Resources.StatusDesc_Unplugged;

				case OrionObjectStatus.External:
					return Resources.StatusDesc_External;
				case OrionObjectStatus.Unreachable:
					return Resources.StatusDesc_Unreachable;
				case OrionObjectStatus.Critical:
					return Resources.StatusDesc_Critical;
                case OrionObjectStatus.Inactive:
                    return Resources.StatusDesc_Inactive;

                case OrionObjectStatus.NotRunning:
					return Resources.StatusDesc_NotRunning;
				case OrionObjectStatus.Online:
					return Resources.StatusDesc_Online;
				case OrionObjectStatus.OnBattery:
					return Resources.StatusDesc_OnBattery;
				case OrionObjectStatus.OnSmartBoost:
					return Resources.StatusDesc_OnSmartBoost;
				case OrionObjectStatus.TimedSleeping:
					return Resources.StatusDesc_TimedSleeping;
				case OrionObjectStatus.SoftwareBypass:
					return Resources.StatusDesc_SoftwareBypass;
				case OrionObjectStatus.Off:
					return Resources.StatusDesc_Off;
				case OrionObjectStatus.Rebooting:
					return Resources.StatusDesc_Rebooting;
				case OrionObjectStatus.SwitchedBypass:
					return Resources.StatusDesc_SwitchedBypass;
				case OrionObjectStatus.HardwareFailureBypass:
					return Resources.StatusDesc_HardwareFailureBypass;
				case OrionObjectStatus.SleepingUntilPowerReturn:
					return Resources.StatusDesc_SleepingUntilPowerReturn;
				case OrionObjectStatus.OnSmartTrim:
					return Resources.StatusDesc_OnSmartTrim;
				case OrionObjectStatus.EcoMode:
					return Resources.StatusDesc_EcoMode;
				case OrionObjectStatus.HotStandBy:
					return Resources.StatusDesc_HotStandBy;
				case OrionObjectStatus.OnBatteryTest:
					return Resources.StatusDesc_OnBatteryTest;
            }
            // This is reached only for integers that match no named status, including negative
            // codes.
            return Resources.StatusDesc_Unknown;
        }

        public static string GetLocalizedStatusTextFromStringInt(string statusCodeString)
        {
            int statusCode;
            // int.TryParse allows surrounding whitespace and a sign, so " 3 " gives Warning. Null,
            // empty, "abc" or a number beyond int range fails to parse and becomes 0.
            if (!int.TryParse(statusCodeString, out statusCode))
                statusCode = 0;

            // Unparsable input therefore gives the same Unknown text as an explicit "0", so
            // callers cannot tell the two apart.
            return GetLocalizedStatusText(statusCode);
        }
    }
}
