using System.IO;
using ValteMex.PelvaRen.Hashing;
using Xunit;

namespace LicensingWrappers.Tests
{
    public class KiwiHashingTests
    {
        [Theory]
        [InlineData(0, "900150983cd24fb0d6963f7d28e17f72")]
        [InlineData(1, "a9993e364706816aba3e25717850c26c9cd0d89d")]
        [InlineData(2, "ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad")]
        public void HashesFileAsLowercaseHex(int hashType, string expected)
        {
            string file = Path.GetTempFileName();
            try
            {
                File.WriteAllText(file, "abc");
                IKiwiHashing hashing = new KiwiHashing();
                Assert.Equal(expected, hashing.getHashValue(hashType, file));
            }
            finally { File.Delete(file); }
        }
    }
}
