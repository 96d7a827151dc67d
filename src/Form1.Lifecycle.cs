/*
 * Runs the upgrader form's lifecycle: the constructor switches to batch mode when a suite path is
 * passed, and Load builds the title, restores saved settings, applies the stored mode, opens the
 * COM port and then starts a batch run if one was requested. Closing frees the COM port and
 * archives the log files. title_string must be set before setMode, because setMode appends the
 * mode name to it.
 */
using System;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Net;
using Microsoft.Win32;
using System.Security;
using ConfigHelperLib;
using System.Net.Sockets;

namespace DalteVel
{
    public partial class Form1 : Form
    {
       
        /// <summary>
        /// Each mode runs its own UI setup, title suffix and address source. Only driver upgrade
        /// mode reads DriverIP; the others read IpAddr. A mode with no matching case leaves the
        /// title and IPAddress as they were, but the control is still updated.
        /// </summary>
        private void setMode()
        {
            switch (currentMode)
            {
                case Mode.INITIAL_INSTALLATION_MODE:
                    setInitialInstallationMode();
                    this.Text = title_string + "Initial Installation Mode";
                  IPAddress = Properties.Settings.Default.IpAddr;
                  break;
                case Mode.UPGRADE_MODE:
                    setUpgradeMode();
                    this.Text = title_string + "Upgrade Mode";
                   IPAddress = Properties.Settings.Default.IpAddr;
                   break;
               case Mode.DRIVER_UPGRADE_MODE:
                    setDriverUpgradeMode();
                   this.Text = title_string + "Driver Upgrade Mode";
                  IPAddress = Properties.Settings.Default.DriverIP;                  
                   break;
                case Mode.ENGINEERING_MODE:
                   setEngineeringMode();
                   this.Text = title_string + "Engineering Mode";
                    IPAddress = Properties.Settings.Default.IpAddr;
                    break;
           }
            set_ip_address_control(IPAddress);
        }

        /// <summary>
        /// An argument names a suite file: the upgrade then runs unattended in batch mode.
        /// </summary>
        public Form1(string[] args)
        {
            InitializeComponent();
            // Only the first argument is used. GetFullPath resolves a relative path against the
            // current directory, so start_batch_mode can split it into folder and file.
            if (args.Length > 0)
            {
                batch_mode = true;
                ConfigFileName = System.IO.Path.GetFullPath(args[0]);
            }
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            title_string = "Upgrader " + typeof(Form1).Assembly.GetName().Version + " - ";
            workingFolderTextBox.Text = Properties.Settings.Default.WorkingFolder;
            driverHostTextBox.Text = Properties.Settings.Default.DriverIPHostOctet;
            // The cast does not check the stored integer, so an unknown value matches no case in
            // setMode.
            currentMode = (Mode)Properties.Settings.Default.CurrentMode;
            setMode();
            init_COM_Port();

            // The batch run starts inside Load, after the mode and COM port are set up.
            if (batch_mode)
            {
                start_batch_mode();
            }
        }

        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            free_up_com_port();
            archive_log_files();
        }

        private void set_ip_address_control(string ip)
        {
            ipAddressCtrl.Text = ip;
        }

        /// <summary>
        /// Loads the suite named on the command line with the stored working folder and address,
        /// copies it and starts the upgrade without a click.
        /// </summary>
        private void start_batch_mode()
        {
            sourceFolder = System.IO.Path.GetDirectoryName(ConfigFileName);
            sourceFile = System.IO.Path.GetFileName(ConfigFileName);
            // The checks short-circuit from left to right, so once one of them leads to the exit
            // branch, the later steps do not run.
            if (!checkWorkingFolder() || VerifyUpgradeSuite() || !copy_over_upgrade_files())
            {
                exit_app_from_batch_mode("Batch mode: the suite " + ConfigFileName + " could not be installed. " + upgrade_message);
                return;
            }
            start_upgrade_thread();
        }

        /// <summary>
        /// Shows the final message of a batch run and then ends the program, once the upgrade
        /// thread has done its own clean-up.
        /// </summary>
        private void exit_app_from_batch_mode(string msg)
        {
            // BeginInvoke runs this on the UI thread, so it can be called from the upgrade thread.
            // Join waits for that thread to finish before Close raises FormClosing, which frees
            // the port and archives the logs.
            MethodInvoker M = delegate
            {
                MessageBox.Show(msg, title_string + "Batch Mode");
                if (null != _thread)
                {
                    _thread.Join();
                }
                Close();
            };
            try
            {
                BeginInvoke(M);
            }
            catch { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
