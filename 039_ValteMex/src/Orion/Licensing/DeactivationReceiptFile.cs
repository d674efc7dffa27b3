/*
 * Pairs a receipt file path with the token that becomes its database Id. The repository builds
 * one, the caller writes the receipt to that path, and Save reads the text back.
 */
using System;
using System.IO;

namespace ValteMex.Orion.Licensing
{
    public class DeactivationReceiptFile
    {
        public DeactivationReceiptFile(string fullPath, Guid token)
        {
            // Only the path is checked; the token is stored as given.
            if (fullPath == null)
            {
                throw new ArgumentNullException(nameof(fullPath));
            }

            FullPath = fullPath;
            Token = token;
        }

        public Guid Token { get; }

        public string FullPath { get; }

        public string ReadAllText()
        {
            // A missing file raises InvalidOperationException rather than yielding empty text.
            if (!File.Exists(FullPath))
            {
                throw new InvalidOperationException($"Deactivation receipt file '{FullPath}' does not exist.");
            }

            return File.ReadAllText(FullPath);
        }

        public override string ToString()
        {
            return $"FullPath: '{FullPath}'";
        }
    }
}
