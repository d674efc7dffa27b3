/*
 * Checks that an assembly file has a valid strong-name signature and a public key token equal to a
 * fixed byte sequence, and kills the current process otherwise. CheckLicensingFramework first
 * calls the native runtime verifier, then loads the assembly and compares its token's length and
 * bytes. Any mismatch goes to Terminate, which reports the path through the optional callback
 * before killing the process.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace TelneLor
{
    public class LicensingFrameworkChecker
    {
        [DllImport("mscoree.dll", EntryPoint = "StrongNameSignatureVerificationEx", CharSet = CharSet.Unicode)]
        private static extern bool StrongNameSignatureVerificationEx(string filePath, bool forceVerification, ref bool wasVerified);

        public static void CheckLicensingFramework(string pathToAssembly, Action<string> failedAction)
        {
            if (string.IsNullOrEmpty(pathToAssembly))
            {
                // Empty strings are rejected with the same exception as null.
                throw new ArgumentNullException("pathToAssembly");
            }

            bool wasVerified = false;
            // Passing false for forceVerification lets the runtime skip verification where its
            // policy allows.
            bool signatureIsValid = StrongNameSignatureVerificationEx(pathToAssembly, forceVerification: false, wasVerified: ref wasVerified);

            if (signatureIsValid == false)
            {
                Terminate(pathToAssembly, failedAction);
            }

            byte[] validSignature = new byte[] { 0xb, 0xdb, 0x20, 0x67, 0x19, 0x86, 0xe, 0x1f };

            Assembly assembly = Assembly.LoadFrom(pathToAssembly);
            byte[] publicKeyToken = assembly.GetName().GetPublicKeyToken();

            // The length test keeps the loop from indexing past validSignature.
            if (publicKeyToken.Length != validSignature.Length)
            {
                Terminate(pathToAssembly, failedAction);
            }

            for (int i = 0; i < publicKeyToken.Length; ++i)
            {
                if (publicKeyToken[i] != validSignature[i])
                {
                    Terminate(pathToAssembly, failedAction);
                }
            }
        }

        private static void Terminate(string pathToAssembly, Action<string> failedAction)
        {
            // The callback is optional; the process is killed either way.
            if (failedAction != null)
            {
                failedAction(string.Format("Incorrect '{0}' assebly loaded.", pathToAssembly));
            }

            System.Diagnostics.Process process = System.Diagnostics.Process.GetCurrentProcess();
            process.Kill();
        }
    }
}
