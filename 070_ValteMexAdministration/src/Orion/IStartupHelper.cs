/*
 * Declares a single boolean check of whether the database is ready.
 */
namespace ValteMex.Administration.Orion
{
    using System.Reactive.Linq;

    using Contract;
    using Utils;


    internal interface IStartupHelper
    {
        bool IsDbReady();
    }
}
