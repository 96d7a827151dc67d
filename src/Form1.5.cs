using System.IO.Ports;
using System.Management;
using System.Runtime;
using System.Windows.Forms;



using System.Xml.XPath;

using ConfigHelperLib;

using log4net;
using log4net.Core;



using System.Windows.Threading;
using System.Security.Cryptography;

using System.Runtime.ConstrainedExecution;
using System.Security.Permissions;
using Microsoft.Win32.SafeHandles;

namespace DalteVel {
    public partial class Form1 {
        /// <summary>
        /// Static and initialised to empty rather than null, so it can be read before any
        /// assignment.
        /// </summary>
        static string serial_number = "";
        /// <summary>
        /// Fixed at five slots, each null until assigned. Being public and static, this one array
        /// is shared by every Form1 instance and by outside code.
        /// </summary>
        static public string[] flash_ip_values = new string[5];
        static public string[] requested_ip_values = new string[5];

        private enum Mode {
            INITIAL_INSTALLATION_MODE,
            UPGRADE_MODE,
            DRIVER_UPGRADE_MODE,
            ENGINEERING_MODE
        }

        /// <summary>
        /// OK is listed first, so it has the value zero and is what an unassigned RC field holds.
        /// </summary>
        private enum RC {
            OK,
            SCRIPT_TIMEOUT,
            SCRIPT_NOT_FOUND,
            SCRIPT_ERROR_UNKNOWN,
            SCRIPT_ERROR_WGET,
            SCRIPT_ERROR_LPC21ISP,
            SCRIPT_ERROR_IPADDRESS,
            SCRIPT_ERROR_COMPORT,
            SCRIPT_ERROR_FIRMWARE_UPLOAD,
            SCRIPT_ERROR_HOST_DOES_NOT_RESPOND_TO_PING,
            SCRIPT_ERROR_UNABLE_TO_MODIFY_ARP_CACHE,
            UNKNOWN_UPLOAD_INTERFACE
        }

        private delegate void SerialPortRecieveCallbackDelegate();
    }
}
