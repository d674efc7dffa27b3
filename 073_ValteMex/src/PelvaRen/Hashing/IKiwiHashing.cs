/*
 * COM contract for hashing a file, with the algorithm chosen by an integer code.
 */
using System.Runtime.InteropServices;

namespace ValteMex.PelvaRen.Hashing
{
    [ComVisible(true)]
    [Guid("BF29696D-AC56-4E27-8F4F-791BCF8B8762")]
    public interface IKiwiHashing
    {
        string getHashValue(int hash_type, string file_name);
    }
}
