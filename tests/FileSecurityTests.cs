/*
 * Checks FileSecurity round trips. Encrypting writes name.enc into the given folder, and
 * decrypting that into another folder gives back the same bytes. Decrypting a file that was never
 * encrypted fails and leaves no output.
 */
using System.IO;
using FileSecurityLib;
using Xunit;

namespace Tests
{
    public class FileSecurityTests
    {
        // FileSecurity finds the file name by the last backslash, as Windows callers pass it.
        [Fact]
        public void EncryptThenDecryptIntoAnotherFolderGivesTheSameBytes()
        {
            string dir = ProgramFolder.NewTempDir();
            Directory.CreateDirectory(dir + "/out");
            byte[] data = new byte[1000];
            // Seed 1 makes the 1000 bytes the same on every run.
            new System.Random(1).NextBytes(data);
            File.WriteAllBytes(dir + "/report.doc", data);

            FileSecurity security = new FileSecurity();
            Assert.True(security.EncryptFile(dir + "\\report.doc", dir + "\\"));
            Assert.NotEqual(data, File.ReadAllBytes(dir + "/report.doc.enc"));
            Assert.True(security.DecryptFile(dir + "\\report.doc.enc", dir + "\\out\\"));
            Assert.Equal(data, File.ReadAllBytes(dir + "/out/report.doc"));
        }

        [Fact]
        public void DecryptOfAFileThatIsNotEncryptedFails()
        {
            string dir = ProgramFolder.NewTempDir();
            File.WriteAllText(dir + "/notes.txt", "abc");

            Assert.False(new FileSecurity().DecryptFile(dir + "\\notes.txt", dir + "\\out-"));
            Assert.False(File.Exists(dir + "/out-notes"));
        }
    }
}
