/*
 * A fixed-size dialog with a masked text box. OK, also bound to Enter, stores the text exactly as
 * typed, even if it is empty or has spaces, and closes with OK. Cancel or Escape stores nothing.
 */
using System;
using System.Windows.Forms;

namespace DalteVel
{
    /// <summary>
    /// Asks for the Engineering mode password; OK hands it to Form1.pw, which Form1.login checks.
    /// </summary>
    public class PasswordForm : Form
    {
        private TextBox passwordTextBox;
        private Button okButton;
        private Button cancelButton;

        public PasswordForm()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.passwordTextBox = new TextBox();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.SuspendLayout();
            this.passwordTextBox.Location = new System.Drawing.Point(12, 12);
            this.passwordTextBox.Name = "passwordTextBox";
            this.passwordTextBox.Size = new System.Drawing.Size(240, 20);
            this.passwordTextBox.UseSystemPasswordChar = true;
            this.okButton.Location = new System.Drawing.Point(96, 42);
            this.okButton.Name = "okButton";
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(177, 42);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Text = "Cancel";
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(264, 77);
            this.Controls.Add(this.passwordTextBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.cancelButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PasswordForm";
            this.Text = "Engineering Mode Password";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Form1.pw = passwordTextBox.Text;
            this.DialogResult = DialogResult.OK;
        }
    }
}
