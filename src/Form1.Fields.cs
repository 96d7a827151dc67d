/*
 * Holds the shared state of the upgrader form: the suite of images to install, the board's network
 * addresses and ports, the flags of an upgrade run, the tag tables for pulling network values out
 * of each board's settings page, and the byte layout of a firmware image. Because these are
 * members of the partial class, any method of the form can read and write them directly. The
 * static IP arrays, suite file name and password are also reachable from outside the form.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;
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
        static string serial_number = "";
        /// <summary>
        /// Both arrays have five slots to match network_ip_tags, and being static they are shared
        /// by every Form1 instance.
        /// </summary>
        static public string[] flash_ip_values = new string[5];
        static public string[] requested_ip_values = new string[5];

        private enum Mode {
            INITIAL_INSTALLATION_MODE,
            UPGRADE_MODE,
            DRIVER_UPGRADE_MODE,
            ENGINEERING_MODE,
            RECOVER
        }

        /// <summary>
        /// Result codes. OK takes the enum default of 0, and the rest count up from it to
        /// UNKNOWN_UPLOAD_INTERFACE at 11.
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

        // The software suite, as read from the suite file by VerifyUpgradeSuite.
        static public string ConfigFileName;
        /// <summary>
        /// Each image string pairs with the bool of the same name prefixed "has".
        /// </summary>
        string Bootloader, Firmware, FPGA, DictTable, InitTable, Clobber;
        bool hasBootloader, hasFirmware, hasFPGA, hasDictTable, hasInitTable, hasClobber;
        string SuiteMajor, SuiteMinor, SuiteRevision;
        string sourceFolder, sourceFile, workingFolder;
        List<string[]> copiedFiles = new List<string[]>();

        // Network
        string IPAddress, requestedIP, ip_address_after_reboot;
        string last_working_ip = "";
        List<string> ip_list = new List<string>();
        int port, override_port;
        int http_port = 80;
        int override_http_port = 700;
        string settings_page;
        string mac_address = "";
        bool old_578_Codebase, isSafetyBoardCodebase, isBeamswitchCodebase;
        // Fixed addresses of the board's bootloader and factory settings; a site sets them in
        // Upgrader.exe.config.
        string DEFAULT_BOOTLOADER_IP { get { return Properties.Settings.Default.DefaultBootloaderIP; } }
        /// <summary>
        /// These properties read the settings on every access rather than caching them, so a
        /// changed setting is seen on the next read.
        /// </summary>
        string CANONICAL_DEFAULT_IP { get { return Properties.Settings.Default.CanonicalDefaultIP; } }

        // Run state
        bool batch_mode, appPresent, initPresent, new_bootloader_installed, trigger_first_reboot,
            reboot_after_init_merge, user_elected_to_skip_init_upload, InUpgradeLoop;
        Mode currentMode;
        string upgrade_message = "";
        string init_file_name = "";
        string preseve_settings_string;
        List<InitValue> oldList = new List<InitValue>();
        System.Threading.Thread _thread;
        System.Threading.Timer _timer;
        int processId;
        DateTime processStarted;
        StringBuilder output = new StringBuilder();
        StringBuilder output_logger = new StringBuilder();
        StringBuilder errors_logger = new StringBuilder();
        /// <summary>
        /// The port is created with default settings and is not opened here.
        /// </summary>
        SerialPort com_Port = new SerialPort();
        string COMPort = "";
        static public string pw = "";
        string title_string = "";

        /// <summary>
        /// Resolved once, when the class is first used, to a scripts folder beside the assembly; an
        /// assembly in folder X gives X\scripts.
        /// </summary>
        static readonly string ScriptdPath = Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), "scripts");
        const int MAX_TIMEOUT = 300;
        const string DISCONNECT_STR = "Disconnect";
        /// <summary>
        /// Both names begin with a backslash so they can be appended straight to a folder path,
        /// giving folder\std_out.txt.
        /// </summary>
        const string standard_out_log_name = "\\std_out.txt";
        const string standard_err_log_name = "\\std_err.txt";
        const string PRESERVE_SETTINGS = "preserve";
        const string DONT_PRESERVE_SETTINGS = "nopreserve";
        const string FW_INTERFACE_ERROR_MSG = "Unable to determine the firmware upload interface of the board.";

        // Labels of the five flash IP settings, in the order of flash_ip_values; index 4 holds
        // DHCP as "true" or "false".
        static public readonly string[] network_ip_tags = { "IP Address", "Subnet Mask", "Gateway", "Host Name", "DHCP" };
        // Tags of the settings page of each codebase, as the page reads with its spaces removed.
        static readonly string[] latest_codebase_open_tags = { "id=\"ip\">", "id=\"mask\">", "id=\"gateway\">", "id=\"hostname\">", "id=\"dhcp\">" };
        /// <summary>
        /// Each open and close tag pair shares an index in its pair of arrays.
        /// </summary>
        static readonly string[] latest_codebase_close_tags = { "</td>", "</td>", "</td>", "</td>", "</td>" };
        static readonly string[] old_578_codebase_open_tags = { "name=\"addr\"value=\"", "name=\"mask\"value=\"", "name=\"gate\"value=\"", "name=\"hname\"value=\"", "name=\"dhcp\"value=\"" };
        static readonly string[] old_578_codebase_close_tags = { "\">", "\">", "\">", "\">", "\">" };
        /// <summary>
        /// The safety board and beamswitch tables hold only three tags, matching the first three
        /// labels of network_ip_tags: address, mask and gateway.
        /// </summary>
        static readonly string[] safety_board_open_tags = { "name=\"Address\"value=\"", "name=\"Mask\"value=\"", "name=\"Gateway\"value=\"" };
        static readonly string[] safety_board_close_tags = { "\">", "\">", "\">" };
        static readonly string[] beamswitch_open_tags = { "IPAddress:<b>", "SubnetMask:<b>", "Gateway:<b>" };
        static readonly string[] beamswitch_close_tags = { "</b>", "</b>", "</b>" };

        // Firmware image layout of the LPC2000 parts
        const int USER_CODE_CHKSUM_OFFSET = 0x14;
        const int FW_INFO_OFFSET = 0x40;
        /// <summary>
        /// 0x40 + 64 = 0x80, or byte 128 of the image.
        /// </summary>
        const int PART_NUMBER_OFFSET = FW_INFO_OFFSET + 64;
        const uint ALT_PART_NUMBER = 552;
        const int DESCRIPTION_STRING_LENTH = 56;
        /// <summary>
        /// These offsets are instance fields, not constants, so they stay 0 until assigned at run
        /// time.
        /// </summary>
        int DESCRIPTION_STRING_OFFSET, FILE_SIZE_OFFSET, CRC_OFFSET;
    }
}
