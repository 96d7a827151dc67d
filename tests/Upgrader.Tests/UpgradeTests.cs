/*
 * Exercises the upgrade flow against a fake Board process at a loopback address and a Window
 * harness started in a stored mode. WindowTests tie modes 0, 1 and 2 to initial installation,
 * upgrade and driver upgrade. The full tests select a suite, call RunUpgrade on an address and
 * then inspect the board's State JSON for what was uploaded and how often it rebooted or reset.
 * The smaller tests reach private members by name to check port numbers, script outcomes, upload
 * status parsing and interface detection by firmware date.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ConfigHelperLib;
using Xunit;

namespace Upgrader.Tests
{
    public class UpgradeTests
    {
        /// <summary>
        /// ip_mode and brightness also appear in the first test's board table, while new_setting
        /// exists only in the suite.
        /// </summary>
        const string SuiteInit = "[\n{name:ip_mode,value:static}\n{name:brightness,value:50}\n{name:new_setting,value:7}\n]\n";

        [Fact]
        public void UpgradeInstallsTheSuiteAndKeepsTheBoardsSettings()
        {
            using (Suite suite = new Suite(SuiteInit))
            {
                string boardInit = Path.Combine(suite.Folder, "board_init.txt");
                File.WriteAllText(boardInit, "[{name:ip_mode,value:dhcp},{name:brightness,value:80},{name:board_only,value:1}]");
                using (Board board = new Board("127.0.0.21", "--init", boardInit))
                using (Window w = new Window(1))
                {
                    Assert.True(w.SelectSuite(suite.File));
                    w.RunUpgrade(board.Address);

                    Assert.Contains("Software Suite has been successfully installed", w.Log);
                    string state = board.State;
                    Assert.Contains("\"firmware\": {\"bytes\": 512, \"port\": \"http\"", state);
                    Assert.Contains("\"fpga\": {\"bytes\": 3000, \"port\": \"http\", \"preserve\": \"preserve\"}", state);
                    Assert.Contains("\"dict\": {\"bytes\": 15,", state);
                    // The stored table keeps the board's dhcp for ip_mode but takes the suite's 50
                    // over the board's 80 for brightness. It adds new_setting from the suite and
                    // appends board_only last, the same ordering merge gives in InitTableTests.
                    Assert.Contains("\"init\": \"[\\n{name:ip_mode,value:dhcp}\\n{name:brightness,value:50}\\n{name:new_setting,value:7}\\n{name:board_only,value:1}\\n]\\n\"", state);
                    // A plain upgrade reboots the board twice and never resets it; the override
                    // test instead expects one reset.
                    Assert.Contains("\"reboots\": 2", state);
                    Assert.Contains("\"resets\": 0", state);
                }
            }
        }

        [Fact]
        public void InitialInstallationFlashesTheBootloaderOverSerialThenInstallsTheSuite()
        {
            byte[] bootloader = new byte[5000];
            // A fixed seed makes the 5000 bootloader bytes the same on every run.
            new Random(7).NextBytes(bootloader);
            using (Suite suite = new Suite(SuiteInit, bootloader: bootloader))
            {
                // The same path goes to the board after --isp and to the window as COMPort, so
                // both sides use one serial endpoint.
                string port = Path.Combine(suite.Folder, "ttyUSB9");
                using (Board board = new Board("127.0.0.254", "--isp", port))
                using (Window w = new Window(0))
                {
                    Assert.True(w.SelectSuite(suite.File));
                    w.Set("COMPort", port);
                    w.RunUpgrade("127.0.0.29");

                    Assert.Contains("Boot loader successfully installed", w.Log);
                    Assert.Contains("Bootloader currently running", w.Log);
                    Assert.Contains("Software Suite has been successfully installed", w.Log);
                    // Distinct collapses repeats, so this message may appear any number of times,
                    // but it must be the only text the window showed.
                    Assert.Equal(new[] { "Inappropriate ioctl for device" }, w.Messages.Distinct());
                    string state = board.State;
                    Assert.Contains("\"firmware\": {\"bytes\": 512", state);
                    // lpc21isp writes the vector checksum at 0x14; the rest is the suite's bootloader.
                    string image = System.Text.RegularExpressions.Regex.Match(state, "\"image\": \"(\\w*)\"").Groups[1].Value;
                    // The image is a hex string with two characters per byte, so byte i is parsed
                    // from characters 2i and 2i+1; for example "A3" gives 163. Only the first
                    // bootloader.Length bytes are decoded.
                    byte[] flash = Enumerable.Range(0, bootloader.Length).Select(i => Convert.ToByte(image.Substring(2 * i, 2), 16)).ToArray();
                    Array.Clear(flash, 0x14, 4);
                    // The same four bytes are cleared in both arrays so that the comparison skips
                    // them.
                    Array.Clear(bootloader, 0x14, 4);
                    Assert.Equal(bootloader, flash);
                }
            }
        }

        [Fact]
        public void EngineeringOverrideUploadsToTheOverridePortAndResetsTheBoard()
        {
            using (Suite suite = new Suite(SuiteInit))
            using (Board board = new Board("127.0.0.22"))
            using (Window w = new Window(3))
            {
                Assert.True(w.SelectSuite(suite.File));
                // With the override checked, firmware goes to the override port, the init table is
                // not preserved and the board is reset once.
                w.Get<CheckBox>("overridePartNumberCheckBox").Checked = true;
                w.RunUpgrade(board.Address);

                Assert.Contains("Software Suite has been successfully installed", w.Log);
                string state = board.State;
                Assert.Contains("\"firmware\": {\"bytes\": 512, \"port\": \"override\"", state);
                Assert.Contains("\"preserve\": \"nopreserve\"", state);
                // Replace turns each newline into the two characters backslash-n, which is how the
                // JSON state shows the string, so the board ends up with the suite table
                // unchanged.
                Assert.Contains("\"init\": \"" + SuiteInit.Replace("\n", "\\n") + "\"", state);
                Assert.Contains("\"resets\": 1", state);
            }
        }

        [Fact]
        public void UpgradeWithoutABoardEndsInTheFailureBanner()
        {
            using (Suite suite = new Suite(SuiteInit))
            using (Window w = new Window(1))
            {
                Assert.True(w.SelectSuite(suite.File));
                // No board listens at this address, so the run must end with the termination
                // banner and no success line.
                w.RunUpgrade("127.0.0.23");

                Assert.Contains("Failed to esatablish IP connection!", w.Log);
                Assert.Contains("* SUITE INSTALL TERMINATED PREMATURELY!", w.Log);
                Assert.DoesNotContain("successfully installed", w.Log);
            }
        }

        [Fact]
        public void DriverHostNumberMultiplexesBothPorts()
        {
            using (Window w = new Window(2))
            {
                // With driver host 25 the expected ports are 8025 and the override port 10025.
                w.Get<TextBox>("driverHostTextBox").Text = "25";
                w.Get<TextBox>("ipAddressCtrl").Text = "127.0.0.24";
                w.Get<CheckBox>("overridePartNumberCheckBox").Checked = true;
                Assert.True((bool)w.Call("set_ip_address_from_Control"));
                Assert.Equal(8025, w.Get<int>("port"));
                Assert.Equal(10025, w.Get<int>("override_port"));
                // The address typed into the control is also saved in Settings under "DriverIP".
                Assert.Equal("127.0.0.24", Window.Settings["DriverIP"]);
            }
        }

        [Fact]
        public void ScriptsReportTheirExitCodeTimeoutOrAbsence()
        {
            using (Window w = new Window())
            {
                string folder = w.Folder;
                // These are shell scripts despite the .bat names; chmod below makes all three
                // executable. Exit code 4 is expected to map to SCRIPT_ERROR_WGET and 42 to
                // SCRIPT_ERROR_UNKNOWN.
                File.WriteAllText(Path.Combine(folder, "wget_fails.bat"), "#!/bin/sh\necho page\necho oops >&2\nexit 4\n");
                File.WriteAllText(Path.Combine(folder, "odd_code.bat"), "#!/bin/sh\nexit 42\n");
                File.WriteAllText(Path.Combine(folder, "hangs.bat"), "#!/bin/sh\nsleep 20\n");
                System.Diagnostics.Process.Start("chmod", "+x " + folder + "/wget_fails.bat " + folder + "/odd_code.bat " + folder + "/hangs.bat").WaitForExit();

                Assert.Equal("SCRIPT_ERROR_WGET", w.Call("GetOutputFromBatchFile", 5000, folder, "wget_fails.bat", "").ToString());
                // Standard output is captured in "output" and standard error in "errors_logger".
                Assert.Equal("page\n", w.Get<System.Text.StringBuilder>("output").ToString());
                Assert.Contains("oops", w.Get<System.Text.StringBuilder>("errors_logger").ToString());
                Assert.Equal("SCRIPT_ERROR_UNKNOWN", w.Call("GetOutputFromBatchFile", 5000, folder, "odd_code.bat", "").ToString());
                DateTime start = DateTime.Now;
                // A 500 ms limit against a 20 second sleep; the 10 second bound checks that the
                // call returns without waiting out the sleep.
                Assert.Equal("SCRIPT_TIMEOUT", w.Call("GetOutputFromBatchFile", 500, folder, "hangs.bat", "").ToString());
                Assert.True(DateTime.Now - start < TimeSpan.FromSeconds(10));
                Assert.Equal("SCRIPT_NOT_FOUND", w.Call("GetOutputFromBatchFile", 5000, folder, "absent.bat", "").ToString());
            }
        }

        [Fact]
        public void UploadStatusMustGiveTheExpectedByteCount()
        {
            using (Window w = new Window())
            {
                // 3000 is the expected byte count, and "FPGA" is the prefix used in
                // upgrade_message.
                Func<string, bool> parse = page => (bool)w.Call("parse_upload_status", "FPGA", page, 3000);
                Assert.True(parse("<input type=hidden id=upload_status value=\"3000 bytes uploaded\">"));
                Assert.False(parse("<input type=hidden id=upload_status value=\"2999 bytes uploaded\">"));
                Assert.Equal("FPGA Upload:2999 bytes uploaded, 3000 expected!", w.Get<string>("upgrade_message"));
                Assert.False(parse("<input type=hidden id=upload_status value=\"upload error\">"));
                Assert.Equal("FPGA Upload Error reported!", w.Get<string>("upgrade_message"));
                // A page with no upload_status field is accepted rather than treated as a failure.
                Assert.True(parse("<html>no status</html>"));
            }
        }

        [Fact]
        public void FirmwareDateChoosesTheUploadInterface()
        {
            // The dates decide the interface: Feb 28 2016 gives LEGACY, Nov 17 2016 gives
            // V2016_FEB_29 and Nov 18 2016 gives V2016_NOV_18, whatever the variable names
            // suggest.
            using (Board legacy = new Board("127.0.0.25", "--date", "\"Feb 28 2016\"", "--title", "\"IG Safety Board\""))
            using (Board feb = new Board("127.0.0.26", "--date", "\"Nov 17 2016\"", "--title", "Beamswitch"))
            using (Board nov = new Board("127.0.0.27", "--date", "\"Nov 18 2016\""))
            using (Window w = new Window())
            {
                w.Set("port", 80);
                Func<Board, FirmwareUploadInterfaceVersion> find = board =>
                {
                    w.Set("IPAddress", board.Address);
                    Assert.True((bool)w.Call("FindFirmwareUpdateInterface"));
                    return CPUInfo.CurrentFirmwareWEBInterfaceForUpload;
                };
                Assert.Equal(FirmwareUploadInterfaceVersion.LEGACY, find(legacy));
                // The codebase flags follow the board title and are recomputed for each board, so
                // feb clears the safety-board flag that legacy set.
                Assert.True(w.Get<bool>("isSafetyBoardCodebase"));
                Assert.Equal(FirmwareUploadInterfaceVersion.V2016_FEB_29, find(feb));
                Assert.True(w.Get<bool>("isBeamswitchCodebase"));
                Assert.False(w.Get<bool>("isSafetyBoardCodebase"));
                Assert.Equal(FirmwareUploadInterfaceVersion.V2016_NOV_18, find(nov));
                Assert.False(w.Get<bool>("isBeamswitchCodebase"));

                w.Set("IPAddress", "127.0.0.28");
                Assert.False((bool)w.Call("FindFirmwareUpdateInterface"));
                // A failed lookup sets the interface to Unknown instead of keeping the previous
                // board's value.
                Assert.Equal(FirmwareUploadInterfaceVersion.Unknown, CPUInfo.CurrentFirmwareWEBInterfaceForUpload);
            }
        }
    }
}
