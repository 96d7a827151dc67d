/*
 * Runs the steps of a board upgrade through the board's web interface. Each step starts a batch
 * script with GetOutputFromBatchFile, checks the RC it returns, and then reads the captured output
 * buffer with get_tag_value or get_tagged_string. The steps cover the init and dictionary uploads,
 * a settings reset, a reboot, detection of the serial number, upload interface and board type, and
 * reading and rewriting the IP settings stored in flash. The upload, reset and reboot steps choose
 * their script from the interface version that FindFirmwareUpdateInterface stores in CPUInfo.
 * Candidate addresses are kept in ip_list, ordered by add_ip and probed in that order by
 * set_working_IP.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using System.Linq;
using IPAddressControlLib;
using ConfigHelperLib;

namespace DalteVel
{
    public partial class Form1 : Form
    {
        //  returns:
        //  false -> if there is a fatal error 
        //  true  -> if there is no fatal error

        private bool mergeInitFile()
        {
            // Expected upload size, which parse_upload_status compares with the byte count the
            // board reports. It is set either from the merged text's length or from the unmerged
            // file's length below.
            int init_overall_file_size = 0;
            String init_upload_file_name = "";

            // With no init table in the suite, or when the user chose to skip the upload (next
            // check), the step succeeds without uploading anything and clears
            // reboot_after_init_merge.
            if ( hasInitTable == false)
            {
                DisplayLogMsgAndScroll("No init file found in the SUITE. Continuing ... ", false, true);
                reboot_after_init_merge = false;
                return true;
            }

            if ( user_elected_to_skip_init_upload )
            {
                DisplayLogMsgAndScroll("User elected to skip init file upload. Continuing ... ", false, true);
                reboot_after_init_merge = false;
                return true;
            }

            if( initPresent )
            {
                // A serial number shorter than six characters opens the InputForm dialog, except
                // in RECOVER mode or batch mode.
                if( serial_number.Length < 6  &&  currentMode != Mode.RECOVER  &&  ! batch_mode )
                {
                    InputForm f2 = new InputForm();
                    f2.StartPosition = FormStartPosition.CenterParent;
                    f2.ShowDialog();

                    if( serial_number.Length > 0 )
                    {
                        // Inserts "_" plus the serial number before ".txt", so a file named
                        // "init.txt" with serial "AB1234" becomes "init_AB1234.txt". The file is
                        // renamed only when the serial number is non-empty after the dialog.
                        File.Move( workingFolder + "\\" + init_file_name, workingFolder + "\\" + init_file_name.Insert( init_file_name.IndexOf( ".txt" ), "_" + serial_number ) );
                    }
                }
            }
            else
            {
                // When the board reports no init file, any init file of that name left in the
                // working folder is deleted.
                FileInfo fi = new FileInfo(workingFolder + "\\" + init_file_name);

                // delete the init file on the disk
                if (fi.Exists)
                {
                    fi.Delete();
                }
            }


            int max_init_upload_attempts;
            // The attempt count and timeout come from their text boxes through getTextBoxInt, with
            // the two numbers passed as its other arguments. The same values are handed on to the
            // upload script.
            max_init_upload_attempts = getTextBoxInt(initUploadAttemptsTextBox, 2, 6);

            int max_init_upload_timeout;
            max_init_upload_timeout = getTextBoxInt(initUploadTimeoutTextBox, 45, MAX_TIMEOUT);

            if (!initPresent)
            {
                DisplayLogMsgAndScroll("No Init File detected on this board...", true, true);
            }

            // When settings are preserved, the uploaded file is a merge of the init table and the
            // optional clobber file. Otherwise the init table is uploaded unchanged.
            if (preserve_settings())
            {
                // init contains init-file and, possibly, clobber-file
                List<InitValue> init = null;
                List<InitValue> clobber = null;
                String errorMessage;
                String msg;
                StreamReader sr;
                StreamWriter sw;

                // read manufacturing-supplied init and clobber files
                // merge them into one list
                // write the merged init-file

                DisplayLogMsgAndScroll("Preserving settings...", true, false);

                DisplayLogMsgAndScroll("Merging init tables ...", true, false);

                sr = new StreamReader(workingFolder + "\\" + InitTable);
                String s_init = sr.ReadToEnd();
                sr.Close();

                // parse_list fills init through ref. A non-empty message is fatal and ends the
                // step with false.
                errorMessage = parse_list(ref init, s_init, InitTable);

                if (!String.IsNullOrEmpty(errorMessage))
                {
                    upgrade_message = "Error in new dictionary init! " + errorMessage;
                    DisplayErrMsgAndScroll(upgrade_message, false, true);

                    return false;
                }

                if (hasClobber)
                {
                    // If no clobber file is named, the text stays empty and parse_list still runs
                    // on that empty string.
                    String s_clobber = String.Empty;

                    if (!String.IsNullOrEmpty(Clobber))
                    {
                        sr = new StreamReader(workingFolder + "\\" + Clobber);
                        s_clobber = sr.ReadToEnd();
                        sr.Close();
                    }

                    errorMessage = parse_list(ref clobber, s_clobber, Clobber);

                    if (!String.IsNullOrEmpty(errorMessage))
                    {
                        upgrade_message = "Error in Clobber file! " + errorMessage;
                        DisplayErrMsgAndScroll(upgrade_message, false, true);

                        return false;
                    }
                }

                // A null merge result fails the step without logging a message here.
                msg = merge(init, clobber);

                if (msg == null) return false;

                // parse_upload_status compares this character count with the byte count the board
                // reports. The two agree only when every character is written as one byte.
                init_overall_file_size = msg.Length;
                // The merged file takes the init table's name with "_m.txt" appended to the stem,
                // so "table.txt" becomes "table_m.txt".
                init_upload_file_name = Path.GetFileNameWithoutExtension(InitTable) + "_m.txt";

                // write the merged init-file
                sw = new StreamWriter(workingFolder + "\\" + init_upload_file_name);
                sw.Write(msg);
                sw.Close();
            }
            else
            {
                // write the manufacturing-supplied init-file as-is
                //

                DisplayLogMsgAndScroll("Not preserving settings...", true, false);

                FileInfo fi = new FileInfo(workingFolder + "\\" + InitTable);
                // In the unmerged case the expected size is the file's length on disk, and the
                // file name is uploaded as it is.
                init_overall_file_size = (int)fi.Length;

                init_upload_file_name = InitTable;
            }

            annotate_loggers("Init table upload");
            annotate_loggers(sourceFolder + "\\" + init_upload_file_name);

            DisplayLogMsgAndScroll(String.Format("Init table upload started at {0:hh:mm:ss}", DateTime.Now), true, false);

            RC rc;

            // LEGACY and V2016_NOV_18 share init_upload.bat, while V2016_FEB_29 uses
            // init_upload2.bat. Any other value, such as the Unknown left by a failed
            // FindFirmwareUpdateInterface, sets UNKNOWN_UPLOAD_INTERFACE, and the rc check below
            // then returns false.
            switch (ConfigHelperLib.CPUInfo.CurrentFirmwareWEBInterfaceForUpload)
            {
                case ConfigHelperLib.FirmwareUploadInterfaceVersion.LEGACY:

                    // The script arguments are, in order: file name, address:port, attempts,
                    // timeout and the preserve-settings string.
                    rc = GetOutputFromBatchFile(greaterOf(60000, max_init_upload_attempts, max_init_upload_timeout), ScriptdPath, "init_upload.bat",
                        init_upload_file_name + " " + IPAddress + ":" + port + " " + max_init_upload_attempts + " " + max_init_upload_timeout + " " + preseve_settings_string);

                    break;

                case ConfigHelperLib.FirmwareUploadInterfaceVersion.V2016_FEB_29:

                    rc = GetOutputFromBatchFile(greaterOf(60000, max_init_upload_attempts, max_init_upload_timeout), ScriptdPath, "init_upload2.bat",
                        init_upload_file_name + " " + IPAddress + ":" + port + " " + max_init_upload_attempts + " " + max_init_upload_timeout + " " + preseve_settings_string);

                    break;

                case ConfigHelperLib.FirmwareUploadInterfaceVersion.V2016_NOV_18:

                    rc = GetOutputFromBatchFile(greaterOf(60000, max_init_upload_attempts, max_init_upload_timeout), ScriptdPath, "init_upload.bat",
                        init_upload_file_name + " " + IPAddress + ":" + port + " " + max_init_upload_attempts + " " + max_init_upload_timeout + " " + preseve_settings_string);

                    break;

                default:

                    rc = RC.UNKNOWN_UPLOAD_INTERFACE;
                    DisplayErrMsgAndScroll(FW_INTERFACE_ERROR_MSG, false, true);

                    break;
            }

            // parse and verify output
            if (rc == RC.OK )
            {
                // The board's reported status is read from the output buffer the script just
                // filled, and checked against the expected size computed above.
                bool upload_success = parse_upload_status("Init FIle", output.ToString(), init_overall_file_size);
                if (upload_success)
                {
                    processStarted = DateTime.MaxValue;
                    DisplayLogMsgAndScroll(String.Format("Init has been uploaded at {0:hh:mm:ss}", DateTime.Now), true, true);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                // upload failed
                return false;
            }

            return true ;
        }


        /// <summary>
        /// Finds the upload_status value in the page and checks it in one of two ways. For a page
        /// holding value="1234 bytes uploaded"&gt;, the tag value is `1234 bytes uploaded"`. "bytes
        /// uploaded" is found at index 5, and the text before it trims to 1234, which must equal
        /// upload_bytes. A status containing "upload error" fails instead.
        /// </summary>
        private bool parse_upload_status( string upload_type, string o, int upload_bytes)
        {
            int idx;
            string uploadStatus = get_tag_value(o, "id=upload_status value=\"", ">");
            if( (idx = uploadStatus.IndexOf( "bytes uploaded" )) >= 0 )
            {
                // A count that is not a number makes Convert.ToInt32 throw rather than return
                // false.
                int bytesUploaded = Convert.ToInt32(uploadStatus.Substring(0, idx).Trim());
                if (bytesUploaded != upload_bytes)
                {
                    upgrade_message = upload_type + " Upload:" + bytesUploaded + " bytes uploaded, " + upload_bytes + " expected!";
                    DisplayErrMsgAndScroll(upgrade_message, true, true);
                    return false;
                }
            }
            else if (uploadStatus.IndexOf("upload error") >= 0)
            {
                upgrade_message = upload_type + " Upload Error reported!";
                DisplayErrMsgAndScroll(upgrade_message, true, true);
                return false;
            }

            // A status holding neither phrase, including the empty status returned when the tag is
            // missing, counts as success.
            return true;
        }

        private bool upgradeDictioary()
        {
            // A null or empty dictionary name skips the upload and counts as success.
            if (string.IsNullOrEmpty(DictTable))
            {
                DisplayLogMsgAndScroll("No Dictionary file found in the SUITE. Continuing ... ", false, true);
                return true;
            }

            annotate_loggers("Dictionary table upload");
            annotate_loggers(sourceFolder + "\\" + DictTable);

            DisplayLogMsgAndScroll(String.Format("Dictionary table upload started at {0:hh:mm:ss}", DateTime.Now), true, false);

            int max_dict_upload_attempts;

            // Attempts and timeout are read the same way as for the init upload, from the
            // dictionary text boxes.
            max_dict_upload_attempts = getTextBoxInt(dictUploadAttemptsTextBox, 2, 6);

            int max_dict_upload_timeout;

            max_dict_upload_timeout = getTextBoxInt(dictUploadTimeoutTextBox, 45, MAX_TIMEOUT);

            RC rc;

            // The script choice follows the init upload: the FEB_29 interface uses the "2" script
            // and the other two known versions share dict_upload.bat.
            switch (ConfigHelperLib.CPUInfo.CurrentFirmwareWEBInterfaceForUpload)
            {
                case ConfigHelperLib.FirmwareUploadInterfaceVersion.LEGACY:

                    rc = GetOutputFromBatchFile(greaterOf(60000, max_dict_upload_attempts, max_dict_upload_timeout), ScriptdPath, "dict_upload.bat",
                        DictTable + " " + IPAddress + ":" + port + " " + max_dict_upload_attempts + " " + max_dict_upload_timeout + " " + preseve_settings_string);

                    break;

                case ConfigHelperLib.FirmwareUploadInterfaceVersion.V2016_FEB_29:

                    rc = GetOutputFromBatchFile(greaterOf(60000, max_dict_upload_attempts, max_dict_upload_timeout), ScriptdPath, "dict_upload2.bat",
                        DictTable + " " + IPAddress + ":" + port + " " + max_dict_upload_attempts + " " + max_dict_upload_timeout + " " + preseve_settings_string);

                    break;

                case ConfigHelperLib.FirmwareUploadInterfaceVersion.V2016_NOV_18:

                    rc = GetOutputFromBatchFile(greaterOf(60000, max_dict_upload_attempts, max_dict_upload_timeout), ScriptdPath, "dict_upload.bat",
                        DictTable + " " + IPAddress + ":" + port + " " + max_dict_upload_attempts + " " + max_dict_upload_timeout + " " + preseve_settings_string);

                    break;

                default:

                    rc = RC.UNKNOWN_UPLOAD_INTERFACE;
                    DisplayErrMsgAndScroll(FW_INTERFACE_ERROR_MSG, false, true);

                    break;
            }

            int dict_overall_file_size = 0;

            // The expected size is the dictionary file's length in the working folder, read after
            // the script returns. It is compared with the count the board reports.
            FileInfo fi = new FileInfo(workingFolder + "\\" + DictTable);
            dict_overall_file_size = (int)fi.Length;

            // parse and verify output
            //
            if ( rc == RC.OK )
            {
                bool upload_success = parse_upload_status("Dictionary", output.ToString(), dict_overall_file_size);

                if (upload_success)
                {
                    processStarted = DateTime.MaxValue;
                    DisplayLogMsgAndScroll(String.Format("Dictionary table has been uploaded at {0:hh:mm:ss}", DateTime.Now), true, true);
                }
                else
                {
                    return false;
                }
            }
            else
            {
                 return false;
            }

             // trigger_first_reboot is set only after a verified dictionary upload.
             trigger_first_reboot = true ;
             
             return true ;
        }


        /// <summary>
        /// Asks the board to reset its settings through the configure script chosen for the upload
        /// interface. Only an OK return code counts as success.
        /// </summary>
        private bool reset_settings()
        {
            annotate_loggers("CPU 'reset settings");
            DisplayLogMsgAndScroll(String.Format("CPU 'reset settings' has been attempted at {0:hh:mm:ss}", DateTime.Now), true, false);

            RC rc;

            switch (ConfigHelperLib.CPUInfo.CurrentFirmwareWEBInterfaceForUpload)
            {
                case ConfigHelperLib.FirmwareUploadInterfaceVersion.LEGACY:

                    // Unlike the uploads, this step uses a fixed 60000 timeout and passes only
                    // address:port.
                    rc = GetOutputFromBatchFile(60000, ScriptdPath, "firmware_configure.bat", IPAddress + ":" + port);
                    break;

                case ConfigHelperLib.FirmwareUploadInterfaceVersion.V2016_FEB_29:

                    rc = GetOutputFromBatchFile(60000, ScriptdPath, "firmware_configure2.bat", IPAddress + ":" + port);
                    break;

                case ConfigHelperLib.FirmwareUploadInterfaceVersion.V2016_NOV_18:

                    rc = GetOutputFromBatchFile(60000, ScriptdPath, "firmware_configure.bat", IPAddress + ":" + port);
                    break;

                default:

                    rc = RC.UNKNOWN_UPLOAD_INTERFACE;
                    DisplayErrMsgAndScroll(FW_INTERFACE_ERROR_MSG, false, true);
                    break;
            }

            if (RC.OK == rc)
            {
                processStarted = DateTime.MaxValue;
                DisplayLogMsgAndScroll(String.Format("CPU 'reset settings' done at {0:hh:mm:ss}", DateTime.Now), true, true);
            }
            else
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Reboots the board through the reboot script chosen for the upload interface.
        /// </summary>
        private bool reboot()
        {
            annotate_loggers("Rebooting CPU");
            DisplayLogMsgAndScroll(String.Format("Rebooting CPU at {0:hh:mm:ss}", DateTime.Now), true, false);

            RC rc ;

            switch (ConfigHelperLib.CPUInfo.CurrentFirmwareWEBInterfaceForUpload)
            {
                case ConfigHelperLib.FirmwareUploadInterfaceVersion.LEGACY:

                    rc = GetOutputFromBatchFile(60000, ScriptdPath, "firmware_reboot.bat", IPAddress + ":" + port);
                    break;

                case ConfigHelperLib.FirmwareUploadInterfaceVersion.V2016_FEB_29:

                    rc = GetOutputFromBatchFile(60000, ScriptdPath, "firmware_reboot2.bat", IPAddress + ":" + port);
                    break;

                case ConfigHelperLib.FirmwareUploadInterfaceVersion.V2016_NOV_18:

                    rc = GetOutputFromBatchFile(60000, ScriptdPath, "firmware_reboot.bat", IPAddress + ":" + port);
                    break;

                default:

                    // With an unknown interface, no script runs and the reboot is treated as done.
                    rc = RC.OK;
                    break;
            }

            // Only SCRIPT_TIMEOUT counts as a failure. Any other non-OK code from the reboot
            // script still returns true.
            if (rc == RC.SCRIPT_TIMEOUT)
            {
                processStarted = DateTime.MaxValue;
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns the trimmed text between tag_open and the next tag_close, matched without regard
        /// to case, or "" when either tag is missing. For example, "&lt;TITLE&gt; Board
        /// &lt;/TITLE&gt;" with those two tags yields "Board".
        /// </summary>
        private string get_tag_value(string src, string tag_open, string tag_close)
        {
            int i;

            // locate tag
            i = src.IndexOf(tag_open, StringComparison.CurrentCultureIgnoreCase);

            if (i < 0)
            {
                return "";
            }


            // The search for the closing tag starts at the opening tag itself. A tag_close that
            // also appears inside tag_open would therefore be found there, so callers must pass
            // pairs where it does not.
            int j = src.IndexOf(tag_close, i, StringComparison.CurrentCultureIgnoreCase);
            if (j < 0)
            {
                return "";
            }

            i += tag_open.Length;

            return src.Substring(i, j - i).Trim();
        }


        //  replaces every non-alphanumeric with '_'
        //  stores the result in the static string:  serial_number

        public static void rewrite_as_filename(string s)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(s);
            // "SN 12/34" becomes "SN_12_34". char.IsLetterOrDigit also accepts non-ASCII letters
            // and digits, so those are kept.
            for (int i = 0; i < sb.Length; i++)
            {
                if (!char.IsLetterOrDigit(sb[i]))
                {
                    sb[i] = '_';
                }
            }

            serial_number = sb.ToString();
        }


        private void getSerialNumber()
        {
            annotate_loggers("Attempting to determine serial number");
            DisplayLogMsgAndScroll("Attempting to determine serial number ...", true, false);

            // First reads the serial number from the support page, where it sits between the
            // Serial Number cell and the Model Number cell.
            RC rc = GetOutputFromBatchFile(60000, ScriptdPath, "get_sn_from_support_page.bat", IPAddress + ":" + port);

            if (RC.OK == rc)
            {
                rewrite_as_filename(get_tag_value(output.ToString(), "<TR><TD>Serial Number: <TD>", "<TR><TD>Model Number: <TD>"));

                // An empty result falls back to a second script, whose output names the serial
                // number inside a download link.
                if (0 == serial_number.Length)
                {
                    rc = GetOutputFromBatchFile(60000, ScriptdPath, "get_serial_number.bat", IPAddress + ":" + port);
                    if (RC.OK == rc)
                    {
                        // A link text of download="init_download_AB-12.txt"> yields "AB-12", which
                        // rewrite_as_filename turns into "AB_12". If both scripts fail,
                        // serial_number keeps its previous value.
                        rewrite_as_filename(get_tag_value(output.ToString(), "download=\"init_download_", ".txt\">"));
                    }
                }
            }

            DisplayLogMsgAndScroll("Serial number: <" + serial_number + ">", false, true);
        }


        /// <summary>
        /// Reads the board's support page. Its firmware date, in C's __DATE__ form, tells which web
        /// interface takes the uploads, and its title whether it is a safety or beamswitch board.
        /// </summary>
        private bool FindFirmwareUpdateInterface()
        {
            // The interface is reset to Unknown first, so any failure below leaves Unknown. The
            // upload and reset steps then fail on their default case.
            CPUInfo.CurrentFirmwareWEBInterfaceForUpload = FirmwareUploadInterfaceVersion.Unknown;

            annotate_loggers("Determining firmware upload interface");
            DisplayLogMsgAndScroll("Determining firmware upload interface ...", true, false);

            RC rc = GetOutputFromBatchFile(60000, ScriptdPath, "get_sn_from_support_page.bat", IPAddress + ":" + port);
            if (RC.OK != rc)
            {
                DisplayErrMsgAndScroll("Return status from support page = " + rc, true, true);
                return false;
            }

            string src = output.ToString();
            string title = get_tag_value(src, "<HTML><HEAD><TITLE>", "</TITLE>");
            // Both flags are set from the same page title, so both can be true.
            // read_flash_ip_settings and rewrite_flash_ip_settings check the safety flag first.
            isSafetyBoardCodebase = title.Contains("Safety");
            isBeamswitchCodebase = title.Contains("Beamswitch");

            // __DATE__ is always 11 characters, e.g. "Nov 18 2016" or "Feb  9 2016".
            string date_tag = "<TR><TD>Firmware Date: <TD>";
            // A missing tag makes IndexOf return -1, so i becomes date_tag.Length - 1. The test i
            // < date_tag.Length below catches that case before Substring runs.
            int i = src.IndexOf(date_tag, StringComparison.CurrentCultureIgnoreCase) + date_tag.Length;
            DateTime firmware_date;
            // A one-digit day is padded with a space, so a date written as "Mmm  9 yyyy" becomes
            // "Mmm 09 yyyy" to fit the fixed "MMM dd yyyy" format. It is parsed with the invariant
            // culture so English month names always match.
            if ((i < date_tag.Length) || (src.Length < i + 11) ||
                !DateTime.TryParseExact(src.Substring(i, 11).Replace("  ", " 0"), "MMM dd yyyy",
                    System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out firmware_date))
            {
                DisplayErrMsgAndScroll("No firmware date found on the support page", true, true);
                return false;
            }

            // The tests use strict less-than. A firmware date equal to a cutoff therefore falls
            // into the later interface version.
            if (firmware_date < new DateTime(2016, 2, 29))
            {
                CPUInfo.CurrentFirmwareWEBInterfaceForUpload = FirmwareUploadInterfaceVersion.LEGACY;
            }
            else if (firmware_date < new DateTime(2016, 11, 18))
            {
                CPUInfo.CurrentFirmwareWEBInterfaceForUpload = FirmwareUploadInterfaceVersion.V2016_FEB_29;
            }
            else
            {
                CPUInfo.CurrentFirmwareWEBInterfaceForUpload = FirmwareUploadInterfaceVersion.V2016_NOV_18;
            }

            DisplayLogMsgAndScroll(String.Format("Firmware date {0:MMM dd yyyy}, upload interface {1}", firmware_date, CPUInfo.CurrentFirmwareWEBInterfaceForUpload), true, true);
            return true;
        }


        /// <summary>
        /// Takes the board's upload status from the last script output: the whole status for the
        /// log, and the count of "n bytes uploaded" when it gives one.
        /// </summary>
        private void GetFirmwareUploadStatus(ref string log, ref int bytes)
        {
            // The closing quote that get_tag_value leaves in place is trimmed, so value="1234
            // bytes uploaded"> yields "1234 bytes uploaded".
            string uploadStatus = get_tag_value(output.ToString(), "id=upload_status value=\"", ">").Trim('"');
            if (uploadStatus.Length > 0)
            {
                // log is left unchanged when the page holds no status.
                log = uploadStatus;
            }

            int idx = uploadStatus.IndexOf("bytes uploaded");
            // The count is parsed only when "bytes uploaded" is preceded by some text. If that
            // text is not a number, TryParse sets bytes to 0.
            if (idx > 0)
            {
                Int32.TryParse(uploadStatus.Substring(0, idx).Trim(), out bytes);
            }
        }


        /// <summary>
        /// Returns true only when the support page script succeeds and the page title contains the
        /// 314/552 marker. A script failure gives false.
        /// </summary>
        private bool is_314_552_codebase()
        {
            bool b = false;

            // a page title containing IG314-IPGP552 signifies a 314/552 board
            //
            annotate_loggers("Checking for 314/552 board");
            DisplayLogMsgAndScroll("Checking for 314/552 board ...", true, false);

            RC rc = GetOutputFromBatchFile(60000, ScriptdPath, "get_sn_from_support_page.bat", IPAddress + ":" + port);

            if (RC.OK == rc)
            {
                string src = output.ToString();
                string identifier = get_tag_value(src, "<HTML><HEAD><TITLE>", "</TITLE>");

                b = identifier.Contains("IG314-IPGP552");
            }

            DisplayLogMsgAndScroll("Check for 314/552 board returned " + b, true, false);
            return b;
        }


        /// <summary>
        /// Retrieves the display's mac address
        /// </summary>
        /// <returns>true if the mac address was found</returns>
        private bool find_mac_address()
        {
            // Uses the output of whichever script ran last. verify_app_or_bootloader calls this
            // right after reading the bootloader page.
            string src = output.ToString();

            // Looking for this:
            //<br>MAC address: xx-xx-xx-xx-xx-xx
            //<br>...

            int i = src.IndexOf("<br>MAC address: ", StringComparison.CurrentCultureIgnoreCase);

            if (i != -1)
            {
                // The search starts past the found marker, so j is the next "<br>", and the text
                // between the two is the address.
                int j = src.IndexOf("<br>", i + 1, StringComparison.CurrentCultureIgnoreCase);

                if (j != -1)
                {
                    i += "<br>MAC address: ".Length;
                    mac_address = src.Substring(i, j - i).Trim();
                    DisplayLogMsgAndScroll("MAC Address: " + mac_address, true, false);
                    return true;
                }
            }

            // Returns false when either marker is missing, leaving mac_address unchanged.
            return false;
        }


        private bool is_default_mac_address()
        {
            // Compares, without regard to case, with a fixed placeholder address that marks an
            // unprogrammed MAC.
            return mac_address.Equals("AA-BB-CC-DD-EE-FF", StringComparison.CurrentCultureIgnoreCase);
        }


        /// <summary>
        /// Returns false when the script fails or its output is not an HTML page. Otherwise it sets
        /// appPresent and returns true.
        /// </summary>
        private bool verify_app_or_bootloader()
        {
            annotate_loggers("Verifying whether App or Bootloader running");
            DisplayLogMsgAndScroll("Verifying whether App or Bootloader running ...", true, false);

            RC rc = GetOutputFromBatchFile(60000, ScriptdPath, "verify_app_or_bootloader.bat", IPAddress + ":" + port);

            if (RC.OK != rc)
            {
                processStarted = DateTime.MaxValue;
                return false;
            }

            // parse and verify output

            string s = output.ToString();
            // All spaces are removed first, which is why the title and footer text below are
            // written without spaces.
            s = s.Replace(" ", "");
            if( s.IndexOf("<html>", StringComparison.CurrentCultureIgnoreCase) != -1
                || s.IndexOf("</html>", StringComparison.CurrentCultureIgnoreCase) != -1 )
            {
                if( s.IndexOf( "<title>EVRARIABootloader</title>", StringComparison.CurrentCultureIgnoreCase ) != -1 
                    || s.Contains(">FirmwareUploadUtility,EVRARIAPhotonicsInc.</p>")
                  )
                {
                    appPresent = false;
                    DisplayLogMsgAndScroll("Bootloader currently running", true, true);
                }
                else
                {
                    appPresent = true;
                    DisplayLogMsgAndScroll("App currently running", true, true);
                }
            }
            else
            {
                return false;
            }

            if (appPresent)
            {
                return true;
            }
            else
            {
                // The MAC address is read only while the bootloader runs. Whether it was found
                // does not affect the return value.
                find_mac_address();
                return true;
            }
        }

        // just validating IPV4's
        public static bool validate_ip(string ip)
        {
            if (ip == null)
            {
                return false;
            }

            // split into octects
            string[] splits = ip.Split('.');

            if (splits.Length != 4)
            {
                return false;
            }

            byte i = 0;
            // parse each octect
            for (int p = 0; p < splits.Length; p++)
            {
                if (!(byte.TryParse(splits[p], out i)))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Works like get_tag_value but returns null instead of "" when a tag is missing. A field
        /// that is absent from the page therefore stays distinct from one that is empty.
        /// </summary>
        private string get_tagged_string(string src, string tag_open, string tag_close)
        {
            int i;

            // locate tag
            i = src.IndexOf(tag_open, StringComparison.CurrentCultureIgnoreCase);

            if (i < 0)
            {
                return null;
            }

            int j = src.IndexOf(tag_close, i, StringComparison.CurrentCultureIgnoreCase);
            if (j < 0)
            {
                return null;
            }

            i += tag_open.Length;

            return src.Substring(i, j - i).Trim();
        }

        /// <summary>
        /// open_tags, close_tags and network_ip_tags are indexed together, and flash_ip_values has
        /// five slots. Each array must therefore be at least as long as open_tags.
        /// </summary>
        private void parse_network_page(string src, string[] open_tags, string[] close_tags)
        {
            for (int i = 0; i < open_tags.Length; i++)
            {
                flash_ip_values[i] = get_tagged_string(src, open_tags[i], close_tags[i]);
                DisplayLogMsgAndScroll(network_ip_tags[i] + ":<" + flash_ip_values[i] + ">", true, false);
            }

            return;
        }


        // scripted
        //
        private bool read_flash_ip_settings()
        {
            string[] open_tags = latest_codebase_open_tags;
            string[] close_tags = latest_codebase_close_tags;
            RC rc;
            string settings_page = "config_settings.cgx";

            annotate_loggers("Verifying IP saved in flash");
            DisplayLogMsgAndScroll("Verifying IP saved in flash", true, false);

            // Safety boards read network.cgi with their own tags, beamswitch boards use their tags
            // on config_settings.cgx, and other boards use the latest tags on config_settings.cgx.
            if (!old_578_Codebase)
            {
                if (isSafetyBoardCodebase)
                {
                    open_tags = safety_board_open_tags;
                    close_tags = safety_board_close_tags;
                    settings_page = "network.cgi";
                    this.settings_page = "network.cgi";
                }
                else if (isBeamswitchCodebase)
                {
                    open_tags = beamswitch_open_tags;
                    close_tags = beamswitch_close_tags;
                }

                rc = GetOutputFromBatchFile(60000, ScriptdPath, "verify_flash_ip.bat", IPAddress + ":" + port + " " + settings_page);

                if (RC.OK != rc)
                {
                    // A failed script on the newer page switches to the old codebase, and the page
                    // is retried at once in the block below.
                    old_578_Codebase = true;
                }
            }

            // The flag persists between calls, so once it is set, later calls go straight to the
            // old page.
            if (old_578_Codebase)
            {
                open_tags = old_578_codebase_open_tags;
                close_tags = old_578_codebase_close_tags;
                settings_page = "network.cgx";
                // The page fetched here is network.cgx, while this.settings_page, which
                // rewrite_flash_ip_settings posts to, is set to network.cgi.
                this.settings_page = "network.cgi";

                rc = GetOutputFromBatchFile(60000, ScriptdPath, "verify_flash_ip.bat", IPAddress + ":" + port + " " + settings_page);

                if (RC.OK != rc)
                {
                    // Clearing the flag after the old page also fails means the next call tries
                    // the newer pages again.
                    old_578_Codebase = false;
                    return false;
                }
            }

            string src = output.ToString();
            // The page is stripped of spaces before the tags are matched, so the tags must be
            // written without spaces.
            src = src.Replace(" ", "");

            parse_network_page(src, open_tags, close_tags);

            return true;
        }


        private bool flush_arp_cache()
        {
            annotate_loggers("Attempting to flush ARP cache");
            DisplayLogMsgAndScroll("Attempting to flush ARP cache", true, false);

            // Runs the flush script with no arguments. Any non-OK return code is a failure.
            if (RC.OK == GetOutputFromBatchFile(60000, ScriptdPath, "flush_from_arp_cache.bat", ""))
            {
                return true;
            }

            processStarted = DateTime.MaxValue;
            return false;
        }

        // keeps a value from breaking out of the quoted batch file argument
        private static string quote_safe(string value)
        {
            if (value == null)
            {
                return null;
            }

            return value.Replace("\"", "").Replace("%", "");
        }

        // scripted
        //
        private bool rewrite_flash_ip_settings()
        {
            annotate_loggers("Rewriting IP settings to flash");
            DisplayLogMsgAndScroll("Rewriting IP settings to flash", true, false);

            string webpost_values = "";
            // Each requested value goes through quote_safe. A null entry stays null and adds
            // nothing when concatenated into the post body.
            string[] values = new string[requested_ip_values.Length];

            for (int k = 0; k < requested_ip_values.Length; k++)
            {
                values[k] = quote_safe(requested_ip_values[k]);
            }

            // Entries 0 to 4 are address, mask, gateway, host name and a DHCP flag, as the old
            // codebase's field names show. Each board type posts a different subset.
            if (old_578_Codebase)
            {
                string dhcp = "";
                // DHCP is turned on only when the flag is exactly the string "true".
                if ("true" == values[4])
                {
                    dhcp = "&dhcp=on";
                }

                webpost_values = "\"addr=" + values[0] +
                    "&mask=" + values[1] +
                    "&gate=" + values[2] +
                    "&hname=" + values[3] +
                    dhcp + "&submit=Submit\"";
            }
            else if (isSafetyBoardCodebase)
            {
                // Safety boards get only the address, mask and gateway.
                webpost_values = "\"pg=Network+Settings&Address=" + values[0] +
                                 "&Mask=" + values[1] +
                                 "&Gateway=" + values[2] +
                                 "\"";
            }
            else if (isBeamswitchCodebase)
            {
                webpost_values = "\"tcpip_settings=" + values[0] +
                    "," + values[1] +
                    "," + values[2] +
                    "\"";
            }
            else
            {
                // Other boards get all five values comma-separated inside one quoted argument,
                // such as "tcpip_settings=A,M,G,H,true".
                webpost_values = "\"tcpip_settings=" + values[0] +
                    "," + values[1] +
                    "," + values[2] +
                    "," + values[3] +
                    "," + values[4] + "\"";
            }

            // The post is sent twice, one second apart. Both sends must return OK for the rewrite
            // to count as done.
            if (RC.OK == GetOutputFromBatchFile(60000, ScriptdPath, "rewrite_flash_ip_settings.bat", IPAddress + ":" + port + " " + settings_page + " " + webpost_values))
            {
                Thread.Sleep(1000);

                if (RC.OK == GetOutputFromBatchFile(60000, ScriptdPath, "rewrite_flash_ip_settings.bat", IPAddress + ":" + port + " " + settings_page + " " + webpost_values))
                {
                    return true;
                }
            }

            processStarted = DateTime.MaxValue;
            return false;
        }

        /// <summary>
        /// Each attempt starts an asynchronous connect and polls Connected 20 times at 90 ms
        /// intervals, so one attempt waits up to about 1.8 seconds plus a 90 ms pause. A red "+" is
        /// appended to the log after every attempt, including the one that connects.
        /// </summary>
        private bool verify_connectivity(string host, int attempts)
        {
            bool connected = false;

            annotate_loggers("Verifying connectivity to: " + host + ":" + port);
            DisplayLogMsgAndScroll("Verifying connectivity to: " + host + ":" + port, true, false);

            for ( ; attempts > 0 ; attempts-- )
            {
                TcpClient tcpc = new TcpClient();
                tcpc.BeginConnect(host, port, null, null);
                for (int i = 0; i < 20; i++)
                {
                    Thread.Sleep(90);

                    if (tcpc.Connected == true)
                    {
                        // Setting attempts to 0 makes the loop's decrement take it below 1, so the
                        // outer loop ends after this pass.
                        attempts = 0;//end loop
                        connected = true;
                        break;
                    }
                }

                // The client is closed after every attempt, whether or not it connected.
                tcpc.Close();

                Thread.Sleep(90);

                try
                {
                    this.BeginInvoke((MethodInvoker)delegate
                    {
                        Color previous_color = this.rtbLog.SelectionColor;
                        this.rtbLog.SelectionColor = Color.Red;
                        this.rtbLog.AppendText("+");
                        this.rtbLog.SelectionColor = previous_color;
                    });
                }
                catch 
                {
                    //continue despite windowing system calls like 'BeginInvoke' when program closes
                }
            }

            DisplayLogMsgAndScroll("Result = " + connected, true, true);

            return connected;
        }


        /// <summary>
        /// Chooses the address that later scripts use. With the driver-upgrade box checked,
        /// requestedIP is taken without probing. Otherwise the last working address is tried first,
        /// then each entry of ip_list in order.
        /// </summary>
        private bool set_working_IP(int attempts)
        {
            if (upgradeDriverCheckBox.Checked)
            {
                last_working_ip = IPAddress = requestedIP;
                return true;
            }
            else
            {
                if( last_working_ip != "")
                {
                    if (verify_connectivity(last_working_ip, attempts) == true)
                    {
                        IPAddress = last_working_ip;
                        return true;
                    }
                }
                
                for (int i = 0; i < ip_list.Count; i++)
                {
                    // The ARP cache is flushed before every probe. The flush result is ignored.
                    flush_arp_cache();
                    if (verify_connectivity(ip_list[i], attempts) == true)
                    {
                        last_working_ip = IPAddress = ip_list[i];
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Null requested entries act as wildcards and are skipped. The other entries must equal
        /// the flash values exactly, compared as ordinal strings. flash_ip_values must be at least
        /// as long as requested_ip_values.
        /// </summary>
        private bool settings_match(string[] requested_ip_values, string[] flash_ip_values)
        {
            for( int i = 0; i < requested_ip_values.Length; i++ )
            {
                if( requested_ip_values[i] != null 
                    && requested_ip_values[i] != flash_ip_values[i] 
                 )
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Loops reading the flash settings and acting on the NetworkSettings dialog result from
        /// the previous pass. It returns true once the settings are accepted, and false on a read
        /// failure, a failed or unconfirmed rewrite, or a reset.
        /// </summary>
        private  bool check_network_settings()
        {
            DialogResult verify_flash_ip;

            // Both arrays are reallocated on each call, so values from an earlier board are not
            // carried over.
            flash_ip_values = new String[5];
            requested_ip_values = new String[5];

            verify_flash_ip = DialogResult.OK;

            while (true)
            {
                if (!read_flash_ip_settings())
                {
                    DisplayLogMsgAndScroll("Unable to read flash settings", true, false);
                    return false;
                }

                // The address stored in flash moves to the front of ip_list, ahead of addresses
                // added earlier.
                add_ip(flash_ip_values[0], true);

                // After a reset chosen on the previous pass, the settings are read once more so
                // the flash address is recorded, and the method then returns false.
                if (verify_flash_ip == DialogResult.Retry)
                {
                    DisplayLogMsgAndScroll("IP settings reset to default values", true, false);
                    return false;
                }
                else if (verify_flash_ip == DialogResult.Yes)
                {
                    // After a rewrite on the previous pass, the re-read values must match the
                    // requested ones.
                    if (!settings_match(requested_ip_values, flash_ip_values))
                    {
                        // re-find the device which may have changed
                        add_ip(requested_ip_values[0], true);

                        DisplayLogMsgAndScroll("Cannot confirm whether flash settings successfully rewritten", true, false);
                        return false;
                    }
                }

                // break if network doesn't need to be reset.
                //
                if (!forceNetworkCheckBox.Checked
                    &&
                    (requestedIP == flash_ip_values[0] && "true" != flash_ip_values[4])
                    )
                {
                    break;
                }

                // display user interface for more directed actions
                NetworkSettings n_form = new NetworkSettings( isBeamswitchCodebase | isSafetyBoardCodebase );
                n_form.StartPosition = FormStartPosition.CenterParent;
                // OK accepts the current settings, Yes rewrites them, and Retry resets them. Any
                // other result repeats the loop, reading the flash settings and showing the dialog
                // again.
                verify_flash_ip = n_form.ShowDialog();

                if (verify_flash_ip == DialogResult.OK)
                {
                    break;
                }
                else if (verify_flash_ip == DialogResult.Yes)
                {
                    // write the values to flash
                    if (!rewrite_flash_ip_settings())
                    {
                        DisplayLogMsgAndScroll("Unable to rewrite flash settings", true, false);
                        return false;
                    }
                }
                else if (verify_flash_ip == DialogResult.Retry)
                {
                    // Set Default values AND SAVE to flash
                    if (!reset_settings())
                    {
                        DisplayLogMsgAndScroll("Unable to reset settings", true, false);
                        return false;
                    }
                }
            }

            // saving ip address that will be in effect on future reboots

            ip_address_after_reboot = flash_ip_values[0];

            return true;
        }

        /// <summary>
        /// Probes the default bootloader address three times, except in RECOVER mode. If something
        /// answers there, the user decides whether the upgrader may still try that address. Returns
        /// false only when the user cancels.
        /// </summary>
        private bool check_network_for_default_bootloader_address_in_use()
        {
            bool result = true;

            // In RECOVER mode, or when nothing answers, the default address is appended to the end
            // of ip_list so it is tried last.
            if (currentMode != Mode.RECOVER && verify_connectivity(DEFAULT_BOOTLOADER_IP, 3))
            {
                DialogResult hr = MessageBox.Show("Default bootloader IP (10.0.0.254) detected on network." + Environment.NewLine +
                    "Under some conditions the upgrader may use this address." + Environment.NewLine +
                    "Select Yes to proceed anyway." + Environment.NewLine +
                    "Select No to proceed but without trying 10.0.0.254." + Environment.NewLine +
                    "Otherwise Cancel, to terminate the upgrade.", "10.0.0.254 detected on network!", MessageBoxButtons.YesNoCancel);

                if (hr == DialogResult.Cancel)
                {
                    result = false;
                }
                else if (hr == DialogResult.Yes)
                {
                    // Yes appends the address. No leaves it out of the list but still returns
                    // true.
                    add_ip(DEFAULT_BOOTLOADER_IP, false);
                }
            }
            else
            {
                add_ip(DEFAULT_BOOTLOADER_IP, false);
            }

            return result;
        }


        private void clearTextBoxes()
        {
            try
            {
                // The clearing is queued on the UI thread with BeginInvoke, so it may run after
                // this method has returned.
                this.BeginInvoke((MethodInvoker)delegate
                {
                    stdErrRichTextBox.Clear();
                    stdOutRichTextBox.Clear();
                    serialRichTextBox.Clear();
                });
            }
            catch 
            {
                // keep running despite windowing system calls if program closes
            }
        }


        /// <summary>
        /// Ignores strings that fail validate_ip. An address already in the list is removed before
        /// being added again, so each address appears once. prepend puts it first, to be tried
        /// first by set_working_IP, and otherwise it goes last.
        /// </summary>
        private void add_ip(string ip, bool prepend)
        {
            if( validate_ip(ip) )
            {
                if( ip_list.Contains( ip ) )
                {
                    ip_list.Remove( ip ) ;
                }

                if (prepend)
                {
                    ip_list.Insert(0, ip);
                }
                else
                {
                    ip_list.Add(ip);
                }
            }
        }

    }
}
