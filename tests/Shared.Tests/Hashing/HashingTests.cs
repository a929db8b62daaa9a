/*
 * Checks the MD5 and SHA-256 helpers. GetMd5 can keep the hash in a .md5 side file stamped with
 * the data file's last write time, and reuses that side file while the two times match. Each test
 * works in its own temporary directory holding "abc" as the data.
 */
using System;
using System.IO;
using Shared.Hashing;
using Xunit;

namespace Shared.Tests.Hashing
{
    public class HashingTests : IDisposable
    {
        /// <summary>
        /// The MD5 of the three bytes "abc" that the constructor writes. The last test in the
        /// string check confirms it.
        /// </summary>
        private const string Abc = "900150983cd24fb0d6963f7d28e17f72";
        private readonly string _dir = Directory.CreateTempSubdirectory().FullName;
        private string Data => _dir + "/data.bin";
        private string Md5 => _dir + "/data.md5";

        public HashingTests() => File.WriteAllText(Data, "abc");

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void Md5SideFileIsWrittenReusedAndRewritten()
        {
            Assert.Equal(Abc, MD5Utilities.GetMd5(Data, true));
            Assert.Equal(Abc, File.ReadAllText(Md5));
            var time = File.GetLastWriteTimeUtc(Data);
            Assert.Equal(time, File.GetLastWriteTimeUtc(Md5));

            // The side file is overwritten with a fake value but keeps the data file's time.
            // Getting "kept" back shows the stored value is reused without rehashing.
            File.WriteAllText(Md5, "kept");
            File.SetLastWriteTimeUtc(Md5, time);
            Assert.Equal("kept", MD5Utilities.GetMd5(Data, true));

            File.WriteAllText(Data, "");
            // Moving the data file's time forward makes the side file stale. The now empty file is
            // therefore hashed again, giving the MD5 of no bytes, and the side file is rewritten.
            File.SetLastWriteTimeUtc(Data, time.AddSeconds(5));
            Assert.Equal("d41d8cd98f00b204e9800998ecf8427e", MD5Utilities.GetMd5(Data, true));
            Assert.Equal(File.ReadAllText(Md5), MD5Utilities.GetMd5(Data, false));

            MD5Utilities.DeleteMD5File(Data);
            Assert.False(File.Exists(Md5));
        }

        [Fact]
        public void Md5WithoutSideFileOrOfAMissingFile()
        {
            Assert.Equal(Abc, MD5Utilities.GetMd5(Data, false));
            Assert.False(File.Exists(Md5));
            Assert.Null(MD5Utilities.GetMd5(_dir + "/missing", true));
            Assert.Equal(Abc, MD5Utilities.CalcMd5FromString("abc"));
        }

        [Fact]
        public void Md5FailureIsWrappedWithTheFilePath()
        {
            // A directory in the side file's place makes writing it fail. The failure is expected
            // as a plain Exception naming the data file.
            Directory.CreateDirectory(Md5);

            var ex = Assert.Throws<Exception>(() => MD5Utilities.GetMd5(Data, true));

            Assert.Equal($"Error obtaining MD5 Hash for file {Data}.", ex.Message);
        }

        [Fact]
        public void Sha256IsLowerCaseHex()
        {
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Sha256Utilities.CalculateSha256("abc"));
        }
    }
}
