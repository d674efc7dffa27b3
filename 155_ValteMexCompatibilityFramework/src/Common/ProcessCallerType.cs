namespace ValteMex.Compatibility.Framework.Common
{
    /// <summary>
    /// Caller types of the installing process itself.
    /// </summary>
    public static class ProcessCallerType
    {
        public const CallerType AppMain = CallerType.AppMain;
    }
}
