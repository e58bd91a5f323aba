/*
 * Checks the update form against a temporary server folder: each test writes the local and server
 * info files, runs CheckUpdateInfo and then UpdateFiles as the Update button does, and checks
 * which file reached the program folder and which version was saved. xUnit builds a new instance
 * for each test, so every test gets its own server folder and file name. The settings files are
 * read before the constructor body overwrites them and are written back on Dispose.
 */
using System.IO;
using update;
using Xunit;

namespace Tests
{
    public class UpdateTests : ProgramFolder
    {
        private readonly string server = NewTempDir();
        private readonly string newFile = "update-test-" + System.Guid.NewGuid().ToString("N") + ".txt";

        public UpdateTests()
        {
            File.WriteAllText(Path.Combine(server, newFile), "new");
            WriteUpdateInfo(UpdateInfoFile, server, "1.0.0", "1.0.1");
        }

        public override void Dispose()
        {
            // Removes the file that a successful update copied into the program folder. Deleting a
            // file that was never copied does not throw.
            File.Delete(Path.Combine(Dir, newFile));
            base.Dispose();
        }

        internal static void WriteUpdateInfo(string localFile, string server, string localVersion, string serverVersion)
        {
            // The local file gets the server folder as its Url, and the server copy has none.
            // UpdateFiles skips UpdateInfo.xml, so newFile is the only file it copies.
            File.WriteAllText(localFile, "<UpdateInfo><Url>" + server + "</Url><version>" + localVersion + "</version><LastTime>2026-01-01</LastTime></UpdateInfo>");
            File.WriteAllText(Path.Combine(server, "UpdateInfo.xml"), "<UpdateInfo><version>" + serverVersion
                + "</version><LastTime>2026-12-01</LastTime><Description>test</Description></UpdateInfo>");
        }

        [Theory]
        [InlineData("1.0.0", "1.0.1")]
        [InlineData("1.9.0", "1.10.0")]
        public void NewerServerVersionCopiesItsFilesAndRaisesTheLocalVersion(string localVersion, string serverVersion)
        {
            WriteUpdateInfo(UpdateInfoFile, server, localVersion, serverVersion);
            using (frmUpdate form = new frmUpdate())
            {
                Assert.Equal(BaseMethodClass.ReadConfigStatus.OK, form.CheckUpdateInfo());
                Assert.True(form.UpdateFiles());
            }
            Assert.Equal("new", File.ReadAllText(Path.Combine(Dir, newFile)));
            Assert.Contains("<version>" + serverVersion + "</version>", File.ReadAllText(UpdateInfoFile));
            Assert.Equal(BaseMethodClass.ReadConfigStatus.OK, BaseMethodClass.getInstance().GetUpdateUrlLocalInfo());
            Assert.Equal(serverVersion, BaseMethodClass.LocalVersion);
        }

        [Fact]
        public void EqualVersionCopiesNothing()
        {
            WriteUpdateInfo(UpdateInfoFile, server, "1.0.0", "1.0.0");
            using (frmUpdate form = new frmUpdate())
            {
                Assert.Equal(BaseMethodClass.ReadConfigStatus.OK, form.CheckUpdateInfo());
                Assert.False(form.UpdateFiles());
            }
            Assert.False(File.Exists(Path.Combine(Dir, newFile)));
        }

        [Fact]
        public void MissingLocalUpdateInfoIsReportedAndNothingIsCopied()
        {
            // CheckUpdateInfo clears bUpdateStatus before it reads anything, so a flag left true
            // by an earlier test cannot make UpdateFiles copy here.
            File.Delete(UpdateInfoFile);
            using (frmUpdate form = new frmUpdate())
            {
                Assert.Equal(BaseMethodClass.ReadConfigStatus.NOFILE, form.CheckUpdateInfo());
                Assert.False(form.UpdateFiles());
            }
            Assert.False(File.Exists(Path.Combine(Dir, newFile)));
        }
    }
}
