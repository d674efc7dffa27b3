/*
 * WCF contract that stores a ticket id with its expiration time, later reports whether a ticket id
 * is valid, and returns a bool from EnableAuthentication.
 */
using System;
using System.ServiceModel;

namespace ValteMex.Administration.Contract.AdminService.WCF
{
    [ServiceContract]
    public interface IAuthenticationService
    {
        [OperationContract]
        void SaveCookie(string ticketId, DateTime expiration);
        [OperationContract]
        bool ValidateCookie(string ticketId);
        [OperationContract]
        bool EnableAuthentication();
    }
}
