/*
 * States of the software-update form: checking, error, no update, update found.
 */
namespace ValteMex.NTM.Client.SoftwareUpdate
{
    internal enum FormMode
    {
        Checking,
        Error,
        NoUpdate,
        UpdateFound
    }
}
