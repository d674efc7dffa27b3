namespace ValteMex.SyslogServer.Engine.Definitions
{
    /// <summary>
    /// Order sets the value: Kernel is 0 and Local0 is 16. Do not reorder or insert.
    /// </summary>
    public enum SyslogFacility
    {
        // Kernel Facility 0..15
        Kernel,
        User,           // User Facility
        Mail,           // Mail Facility
        Deamon,         // System Facility
        Auth,           // Auth and Privacy Facility
        Syslog,         // Syslog Facility
        Lpr,            // Lpr Facility
        News,           // News Facility
        UUCP,           // UUCP Facility
        Cron,           // Cron Facility
        /// <summary>
        /// Placeholders that keep Local0 through Local7 at values 16 to 23.
        /// </summary>
        System0,        // Unused
        System1,        // Unused
        System2,        // Unused
        System3,        // Unused
        System4,        // Unused
        System5,        // Unused

        Local0,         // Local Facility 0..7
        Local1,
        Local2,
        Local3,
        Local4,
        Local5,
        Local6,
        Local7
    }
}
