namespace ValteMex.Orion.ActiveDiagnostics.Common
{
    public static class DiagnosticStatusComparer
    {
        /// <summary>
        /// Failure ranks above Error, Error above Warning, and Warning above Success. Any other pair
        /// of different values, such as None with Unknown, gives Success.
        /// </summary>
        public static DiagnosticStatus GetWorst(DiagnosticStatus a, DiagnosticStatus b)
        {
            if (a == b)
            {
                return a;
            }

            if (a == DiagnosticStatus.Failure || b == DiagnosticStatus.Failure)
            {
                return DiagnosticStatus.Failure;
            }

            if (a == DiagnosticStatus.Error || b == DiagnosticStatus.Error)
            {
                return DiagnosticStatus.Error;
            }

            if (a == DiagnosticStatus.Warning || b == DiagnosticStatus.Warning)
            {
                return DiagnosticStatus.Warning;
            }

            return DiagnosticStatus.Success;
        }
    }
}
