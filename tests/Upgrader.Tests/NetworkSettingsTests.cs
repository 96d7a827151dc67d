/*
 * Starts a fake board for each codebase variant, each at its own loopback address with its own
 * options, and round-trips its network settings. The static Form1.flash_ip_values receives what
 * read_flash_ip_settings finds, and rewrite_flash_ip_settings sends Form1.requested_ip_values.
 * FindFirmwareUpdateInterface runs first, and the codebase flags read afterwards decide whether
 * slots 3 and 4 are expected.
 */
using DalteVel;
using Xunit;

namespace Upgrader.Tests
{
    public class NetworkSettingsTests
    {
        [Theory]
        [InlineData("127.0.0.41", "")]
        [InlineData("127.0.0.42", "--old578")]
        [InlineData("127.0.0.43", "--title \"IG Safety Board\"")]
        [InlineData("127.0.0.44", "--title Beamswitch")]
        public void EachCodebaseReadsAndRewritesItsOwnSettingsPage(string address, string options)
        {
            using (Board board = new Board(address, options))
            using (Window w = new Window())
            {
                w.Set("IPAddress", address);
                w.Set("port", 80);
                w.Set("settings_page", "config.cgi");
                Assert.True((bool)w.Call("FindFirmwareUpdateInterface"));
                // The array is static and shared across cases, so it is reset to five empty slots
                // before each read.
                Form1.flash_ip_values = new string[5];
                Assert.True((bool)w.Call("read_flash_ip_settings"));
                Assert.Equal(new[] { address, "255.0.0.0", address }, new[] { Form1.flash_ip_values[0], Form1.flash_ip_values[1], Form1.flash_ip_values[2] });
                // Only a board that is neither safety board nor beamswitch reports "board" in slot
                // 3; the other two leave it null.
                bool full = !w.Get<bool>("isSafetyBoardCodebase") && !w.Get<bool>("isBeamswitchCodebase");
                Assert.Equal(full ? "board" : null, Form1.flash_ip_values[3]);

                Form1.requested_ip_values = full ? new[] { address, "255.255.0.0", "127.0.0.9", "display", "true" }
                                                 : new[] { address, "255.255.0.0", "127.0.0.9", null, null };
                Assert.True((bool)w.Call("rewrite_flash_ip_settings"));
                Assert.True((bool)w.Call("read_flash_ip_settings"));
                // Reading back after the rewrite must give exactly the five requested values,
                // including the two nulls for the reduced codebases.
                Assert.Equal(Form1.requested_ip_values, Form1.flash_ip_values);
                Assert.Contains("\"mask\": \"255.255.0.0\"", board.State);
            }
        }
    }
}
