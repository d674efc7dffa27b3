/*
 * Declares two event inserts, one for updating and one for updated, each taking a host name.
 */
using ValteMex.Administration.Contract.AdminService.Session;

namespace ValteMex.Administration.Orion
{
    internal interface IOrionEvents
    {
        void InsertServiceUpdating(string hostName);
        void InsertServiceUpdated(string hostName);
    }
}
