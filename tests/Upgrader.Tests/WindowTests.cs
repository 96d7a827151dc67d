/*
 * Checks that the stored mode, passed to the Window harness and saved as Settings["CurrentMode"],
 * sets the form's title, which controls are shown and the radio button choices. Clicking a mode
 * menu item switches the controls and saves the new mode. The COM port list starts with a
 * "Disconnect" entry followed by the system's serial ports, and choosing that entry clears the
 * selected port.
 */
using System.Windows.Forms;
using Xunit;

namespace Upgrader.Tests
{
    public class WindowTests
    {
        [Fact]
        public void WindowStartsInTheStoredMode()
        {
            using (Window w = new Window(2))
            {
                Assert.StartsWith("Upgrader ", w.Form.Text);
                Assert.EndsWith(" - Driver Upgrade Mode", w.Form.Text);
                Assert.True(w.Get<CheckBox>("upgradeDriverCheckBox").Checked);
                Assert.Equal("Driver IP", w.Get<Label>("ipAddressLabel").Text);
            }
        }

        [Fact]
        public void ModeMenuSwitchesTheControlsAndStoresTheMode()
        {
            using (Window w = new Window(1))
            {
                // Initial installation selects installing the bootloader and not preserving the
                // init file, and saves mode 0.
                w.Get<ToolStripMenuItem>("initialInstalationToolStripMenuItem").PerformClick();
                Assert.EndsWith(" - Initial Installation Mode", w.Form.Text);
                Assert.True(w.Get<RadioButton>("installingBootloaderRadioButton").Checked);
                Assert.True(w.Get<RadioButton>("doNotPreserveRadioButton").Checked);
                Assert.Equal(0, Window.Settings["CurrentMode"]);

                w.Get<ToolStripMenuItem>("driverUpgradeToolStripMenuItem").PerformClick();
                Assert.True(w.Get<CheckBox>("upgradeDriverCheckBox").Visible);
                // Driver upgrade mode shows the driver checkbox, disables the bootloader group and
                // selects not installing the bootloader.
                Assert.False(w.Get<GroupBox>("bootLoaderGroupBox").Enabled);
                Assert.True(w.Get<RadioButton>("notInstallingBootloaderRadioButton").Checked);

                w.Get<ToolStripMenuItem>("upgradeToolStripMenuItem").PerformClick();
                // Upgrade mode hides the driver checkbox, selects preserving the init file and
                // saves mode 1.
                Assert.False(w.Get<CheckBox>("upgradeDriverCheckBox").Visible);
                Assert.True(w.Get<RadioButton>("preserveInitFileRadioButton").Checked);
                Assert.Equal(1, Window.Settings["CurrentMode"]);
            }
        }

        [Fact]
        public void DisconnectClearsTheComPort()
        {
            using (Window w = new Window(0))
            {
                ComboBox ports = w.Get<ComboBox>("comboComPort");
                Assert.Equal("Disconnect", ports.Items[0]);
                // One entry per serial port plus the leading Disconnect entry; with no ports the
                // count is 1.
                Assert.Equal(System.IO.Ports.SerialPort.GetPortNames().Length + 1, ports.Items.Count);

                // Choosing Disconnect empties COMPort, clears the selection to -1 and falls back
                // to not installing the bootloader.
                ports.SelectedIndex = 0;
                Assert.Equal("", w.Get<string>("COMPort"));
                Assert.Equal(-1, ports.SelectedIndex);
                Assert.True(w.Get<RadioButton>("notInstallingBootloaderRadioButton").Checked);
            }
        }
    }
}
