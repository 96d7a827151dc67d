/*
 * Builds one row per setting at run time. Each row has a read-only box with the flash value, and
 * beside it either an editable box holding the same value or, on the DHCP row, a check box. Keep
 * and Reset close the dialog at once. Write closes it only after the first three boxes pass
 * validation and every row has been copied out.
 */
using System;
using System.Windows.Forms;

namespace DalteVel
{
    /// <summary>
    /// Shows the IP settings read from the board's flash (Form1.flash_ip_values) and lets the
    /// operator keep them (OK), write new ones to flash (Yes, into Form1.requested_ip_values) or
    /// reset the board to its defaults (Retry). Safety and beamswitch boards take the address,
    /// mask and gateway only.
    /// </summary>
    public class NetworkSettings : Form
    {
        /// <summary>
        /// Row 4 holds a flag, not an address, so its slot in requestedTextBoxes stays null.
        /// Because count is 3 or 5, this row and its check box exist only when count is 5.
        /// </summary>
        private const int DHCP_INDEX = 4;
        private int count;
        private TextBox[] requestedTextBoxes;
        private CheckBox dhcpCheckBox;
        private Button keepButton;
        private Button writeButton;
        private Button resetButton;

        public NetworkSettings(bool addressMaskGatewayOnly)
        {
            count = addressMaskGatewayOnly ? 3 : 5;
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            Label flashLabel = new Label();
            flashLabel.AutoSize = true;
            flashLabel.Location = new System.Drawing.Point(110, 10);
            flashLabel.Text = "In flash";
            Label requestedLabel = new Label();
            requestedLabel.AutoSize = true;
            requestedLabel.Location = new System.Drawing.Point(250, 10);
            requestedLabel.Text = "New value";
            this.Controls.Add(flashLabel);
            this.Controls.Add(requestedLabel);

            requestedTextBoxes = new TextBox[count];
            for (int i = 0; i < count; i++)
            {
                int y = 32 + 26 * i;
                Label tagLabel = new Label();
                tagLabel.AutoSize = true;
                tagLabel.Location = new System.Drawing.Point(12, y + 3);
                tagLabel.Text = Form1.network_ip_tags[i];
                TextBox flashTextBox = new TextBox();
                flashTextBox.Location = new System.Drawing.Point(110, y);
                flashTextBox.Size = new System.Drawing.Size(130, 20);
                flashTextBox.ReadOnly = true;
                flashTextBox.Text = Form1.flash_ip_values[i];
                this.Controls.Add(tagLabel);
                this.Controls.Add(flashTextBox);
                if (DHCP_INDEX == i)
                {
                    dhcpCheckBox = new CheckBox();
                    dhcpCheckBox.Location = new System.Drawing.Point(250, y);
                    dhcpCheckBox.Checked = "true" == Form1.flash_ip_values[i];
                    this.Controls.Add(dhcpCheckBox);
                }
                else
                {
                    requestedTextBoxes[i] = new TextBox();
                    requestedTextBoxes[i].Location = new System.Drawing.Point(250, y);
                    requestedTextBoxes[i].Size = new System.Drawing.Size(130, 20);
                    requestedTextBoxes[i].Text = Form1.flash_ip_values[i];
                    this.Controls.Add(requestedTextBoxes[i]);
                }
            }

            int buttons_y = 42 + 26 * count;
            this.keepButton = new Button();
            this.keepButton.DialogResult = DialogResult.OK;
            this.keepButton.Location = new System.Drawing.Point(12, buttons_y);
            this.keepButton.Name = "keepButton";
            this.keepButton.Size = new System.Drawing.Size(110, 25);
            this.keepButton.Text = "Keep";
            this.writeButton = new Button();
            this.writeButton.Location = new System.Drawing.Point(140, buttons_y);
            this.writeButton.Name = "writeButton";
            this.writeButton.Size = new System.Drawing.Size(110, 25);
            this.writeButton.Text = "Write to flash";
            this.writeButton.Click += new EventHandler(this.writeButton_Click);
            this.resetButton = new Button();
            this.resetButton.DialogResult = DialogResult.Retry;
            this.resetButton.Location = new System.Drawing.Point(268, buttons_y);
            this.resetButton.Name = "resetButton";
            this.resetButton.Size = new System.Drawing.Size(110, 25);
            this.resetButton.Text = "Reset to defaults";
            this.Controls.Add(this.keepButton);
            this.Controls.Add(this.writeButton);
            this.Controls.Add(this.resetButton);
            this.AcceptButton = this.keepButton;
            this.ClientSize = new System.Drawing.Size(392, buttons_y + 37);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetworkSettings";
            this.Text = "Network Settings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void writeButton_Click(object sender, EventArgs e)
        {
            // Address, mask and gateway must each be a dotted IPv4 address.
            for (int i = 0; i < 3; i++)
            {
                if (!Form1.validate_ip(requestedTextBoxes[i].Text))
                {
                    MessageBox.Show("Invalid " + Form1.network_ip_tags[i] + ": <" + requestedTextBoxes[i].Text + ">");
                    return;
                }
            }
            for (int i = 0; i < count; i++)
            {
                Form1.requested_ip_values[i] = (DHCP_INDEX == i) ? (dhcpCheckBox.Checked ? "true" : "false") : requestedTextBoxes[i].Text.Trim();
            }
            this.DialogResult = DialogResult.Yes;
        }
    }
}
