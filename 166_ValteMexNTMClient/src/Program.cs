namespace ValteMex.NTM.Client
{
    using System;

    /// <summary>
    /// Entry point: the single-instance NTMApplication creates MainApp with the command line; a
    /// second launch hands its command line to the running instance.
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            new NTMApplication().Run(args);
        }
    }
}
