namespace ValteMex.NTM.Topology.Calculation
{
    /// <summary>
    /// The address checks of CalculationHelper on strings.
    /// </summary>
    internal static class StringExtensions
    {
        public static bool IsIpValid(this string ip)
        {
            return CalculationHelper.IsIpValid(ip);
        }
    }
}
