/*
 * Numeric status codes with explicit values, so each name keeps a fixed integer when stored or
 * compared. The values have gaps, for example 13 and 15 to 23, and casting such an integer yields
 * an unnamed value.
 */
namespace ValteMex.Orion.Core.Common
{
    public enum OrionObjectStatus
    {
        Unknown = 0,
        Up = 1,
        Down = 2,
        Warning = 3, 
        Shutdown = 4,
        Testing = 5,
        Dormant = 6,

        NotPresent = 7, 
        LowerLayerDown = 8,
        Unmanaged = 9, 
        Unplugged = 10,

        External = 11,
        Unreachable = 12,
        Critical = 14,

        Inactive = 24,

        NotRunning = 30,
        Online = 31,
        OnBattery = 32,
        OnSmartBoost = 33,
        TimedSleeping = 34,
        SoftwareBypass = 35,
        Off = 36,
        Rebooting = 37,
        SwitchedBypass = 38,
        HardwareFailureBypass = 39,
        SleepingUntilPowerReturn = 40,
        OnSmartTrim = 41,
        EcoMode = 42,
        HotStandBy = 43,
        OnBatteryTest = 44
    }
}
