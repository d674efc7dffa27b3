namespace ValteMex.Licensing.Gen4.Store
{
    internal interface ILicenseDataProtector
    {
        byte[] Protect(byte[] plaintext);

        string Protect(string plaintext);

        byte[] Unprotect(byte[] protectedData);

        string Unprotect(string protectedData);
    }
}
