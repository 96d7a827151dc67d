using System;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Net;
using Microsoft.Win32;
using System.Security;
using ConfigHelperLib;
using System.Net.Sockets;

using Convert = System.Convert;

namespace DalteVel
{
    public partial class Form1 : Form
    {
       
        /// <summary>
        /// Applies currentMode: runs that mode's setup, sets the window title, then loads the
        /// stored default address for the mode. Only driver upgrade mode reads DriverIP; the other
        /// three modes share IpAddr.
        /// </summary>
        private void setMode()
        {
            // A currentMode that matches no case leaves the title and IPAddress unchanged, and the
            // field then shows whatever address was last held.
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
            // Runs after the switch so the address field always reflects the address just chosen.
            set_ip_address_control(IPAddress);
        }

        protected override void Dispose(bool disposing)
        {
            // components is null when the designer added nothing needing disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
