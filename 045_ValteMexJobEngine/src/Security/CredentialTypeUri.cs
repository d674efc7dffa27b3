/*
 * Four credential type identifiers as URI strings with one shared base, told apart by the fragment
 * after the hash: empty, x509certificate, usernamepassword and windows.
 */
namespace ValteMex.JobEngine.Security
{
    public static class CredentialTypeUri
    {
        public static string None = "http://www.valtemex.com/jobengine/2008/03/jobCredential#empty";
        public static string Certificate = "http://www.valtemex.com/jobengine/2008/03/jobCredential#x509certificate";
        public static string UsernamePassword = "http://www.valtemex.com/jobengine/2008/03/jobCredential#usernamepassword";
        public static string Windows = "http://www.valtemex.com/jobengine/2008/03/jobCredential#windows";
    }
}
