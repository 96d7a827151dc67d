using System;
using System.Windows.Forms;

namespace DalteVel
{
    public class AboutUpgrader : Form
    {
        private Label productLabel;
        private Button okButton;

        public AboutUpgrader()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.productLabel = new Label();
            this.okButton = new Button();
            this.SuspendLayout();
            this.productLabel.AutoSize = true;
            this.productLabel.Location = new System.Drawing.Point(12, 15);
            this.productLabel.Name = "productLabel";
            this.productLabel.Text = "Upgrader, version " + typeof(AboutUpgrader).Assembly.GetName().Version;
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Location = new System.Drawing.Point(177, 45);
            this.okButton.Name = "okButton";
            this.okButton.Text = "OK";
            this.okButton.Click += new EventHandler(this.okButton_Click);
            this.AcceptButton = this.okButton;
            this.ClientSize = new System.Drawing.Size(264, 80);
            this.Controls.Add(this.productLabel);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutUpgrader";
            this.Text = "About Upgrader";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
