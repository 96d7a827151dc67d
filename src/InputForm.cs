/*
 * A fixed-size dialog whose OK button, also bound to Enter, always closes it with DialogResult.OK,
 * whether or not anything was entered. Cancel and Escape close it with Cancel.
 */
using System;
using System.Windows.Forms;

namespace DalteVel
{
    /// <summary>
    /// Asks for the serial number of a board that did not give one; OK with a number hands it to
    /// Form1.rewrite_as_filename.
    /// </summary>
    public class InputForm : Form
    {
        private Label promptLabel;
        private TextBox serialNumberTextBox;
        private Button okButton;
        private Button cancelButton;

        public InputForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.promptLabel = new Label();
            this.serialNumberTextBox = new TextBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            this.promptLabel.AutoSize = true;
            this.promptLabel.Location = new System.Drawing.Point(12, 12);
            this.promptLabel.Name = "promptLabel";
            this.promptLabel.Text = "The board gave no serial number. Please enter it:";
            this.serialNumberTextBox.Location = new System.Drawing.Point(12, 34);
            this.serialNumberTextBox.Name = "serialNumberTextBox";
            this.serialNumberTextBox.Size = new System.Drawing.Size(280, 20);
            this.okButton.Location = new System.Drawing.Point(136, 64);
            this.okButton.Name = "okButton";
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(217, 64);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Text = "Cancel";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(304, 99);
            this.Controls.Add(this.promptLabel);
            this.Controls.Add(this.serialNumberTextBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputForm";
            this.Text = "Serial Number";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            // Trimming first means an entry of only spaces counts as no entry, and the text passed
            // on carries no leading or trailing spaces.
            if (serialNumberTextBox.Text.Trim().Length > 0)
            {
                Form1.rewrite_as_filename(serialNumberTextBox.Text.Trim());
            }
            this.DialogResult = DialogResult.OK;
        }
    }
}
