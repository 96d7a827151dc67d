/*
 * Checks suite selection and log handling through the Window harness. SelectSuite reads the suite
 * description, checks each file it names and copies them into the window's working folder. If a
 * named file is missing or the description cannot be read, it returns false, logs the reason and
 * copies nothing. The log test writes a message, flushes it with check_logs, zips the logs and
 * then closes the form, which archives std_out.txt under a suffixed name.
 */
using System.IO;
using Xunit;

namespace Upgrader.Tests
{
    public class SuiteTests
    {
        [Fact]
        public void SelectingASuiteCopiesItsFilesToTheWorkingFolder()
        {
            using (Suite suite = new Suite("[{name:a,value:1}]"))
            using (Window w = new Window())
            {
                Assert.True(w.SelectSuite(suite.File));
                foreach (string name in new[] { "fw.bin", "fpga.bit", "dict.txt", "init.txt", "clobber.txt" })
                {
                    Assert.True(File.Exists(Path.Combine(w.Folder, name)), name);
                }
                // The suite was built without bootloader bytes, so hasBootloader stays false,
                // while its clobber.txt sets hasClobber.
                Assert.False(w.Get<bool>("hasBootloader"));
                Assert.True(w.Get<bool>("hasClobber"));
                Assert.Contains("Software Suite Version:2.1.5", w.Log);
            }
        }

        [Fact]
        public void ASuiteThatCannotBeReadOrNamesAMissingFileIsRefused()
        {
            using (Suite suite = new Suite("[{name:a,value:1}]"))
            using (Window w = new Window())
            {
                File.Delete(Path.Combine(suite.Folder, "fpga.bit"));
                Assert.False(w.SelectSuite(suite.File));
                Assert.Contains("<fpga.bit>", w.Log);
                // fw.bin still exists in the suite folder, so this shows that one missing file
                // stops the whole copy.
                Assert.False(File.Exists(Path.Combine(w.Folder, "fw.bin")));

                // A truncated XML description takes the "unable to read" path rather than the
                // missing-file path.
                File.WriteAllText(suite.File, "<Suite Major=\"2\"><Firmware>");
                Assert.False(w.SelectSuite(suite.File));
                Assert.Contains("Unable to read the suite file", w.Log);
            }
        }

        [Fact]
        public void LogsAreWrittenZippedAndArchivedOnClosing()
        {
            using (Window w = new Window())
            {
                Assert.True((bool)w.Call("checkWorkingFolder"));
                w.Call("DisplayErrMsgAndScroll", "board not found", true, true);
                w.Call("check_logs");
                // The message is found in std_out.txt and std_err.txt only once check_logs has
                // run.
                Assert.Contains("board not found", File.ReadAllText(Path.Combine(w.Folder, "std_out.txt")));
                Assert.Contains("board not found", File.ReadAllText(Path.Combine(w.Folder, "std_err.txt")));

                w.Call("zipButton_Click", null, null);
                Assert.Single(Directory.GetFiles(w.Folder, "logs_*.zip"));

                // Closing renames std_out.txt to a suffixed std_out_*.txt, leaving exactly one
                // archived copy and no plain file.
                w.Form.Close();
                Assert.False(File.Exists(Path.Combine(w.Folder, "std_out.txt")));
                Assert.Single(Directory.GetFiles(w.Folder, "std_out_*.txt"));
            }
        }
    }
}
