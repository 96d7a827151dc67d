/*
 * Checks and repairs the stamps in a firmware image (checksum word, size, CRC), turns the IP and
 * host controls into the address and port the device steps use, and runs each upgrade step by
 * calling batch scripts through GetOutputFromBatchFile. Those steps are bootloader install over a
 * serial port, init table download and parse, firmware upload and FPGA upload. Each step logs its
 * progress and returns a bool. State passes between them through shared fields: IPAddress, port
 * and override_port are set by set_ip_address_from_Control, the script text is read from output,
 * and oldList is filled by download_init and later read by merge. initPresent and processStarted
 * are also shared.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO.Ports;
using ConfigHelperLib;

namespace DalteVel
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Reads the whole image into memory and checks three stamps: the checksum word, the size
        /// stamp against the real file length, and the CRC. If any stamp differs, it asks the
        /// operator unless no prompt is needed. On OK it rewrites the stamps and saves the file in
        /// place. It returns false only when the operator cancels; otherwise it returns true,
        /// whether or not a repair was made.
        /// </summary>
        private bool evaluateFW(FileInfo fI)
        {
            byte[] fileContentArray = File.ReadAllBytes(fI.FullName);
            int calculatedSignature = evaluateSignature(fileContentArray);
            int signatureInFile = BitConverter.ToInt32(fileContentArray, USER_CODE_CHKSUM_OFFSET);
            bool signatureOK = calculatedSignature == signatureInFile;

            if (!signatureOK)
            { //Debug
                DisplayLogMsgAndScroll("Calculated signature=0x" + calculatedSignature.ToString("X8") + ", As written in file=" + signatureInFile.ToString("X8"), true, true);
            }
            // The stamp offsets are fields that crc_direct and check_for_null_termination read, so
            // they are reset here on every call, before either is used. By default the size stamp
            // follows the description string directly and the CRC sits at FW_INFO_OFFSET + 60.
            DESCRIPTION_STRING_OFFSET = FW_INFO_OFFSET;
            FILE_SIZE_OFFSET = FW_INFO_OFFSET + DESCRIPTION_STRING_LENTH;
            CRC_OFFSET = FW_INFO_OFFSET + 60;
            uint part_number = BitConverter.ToUInt32(fileContentArray, PART_NUMBER_OFFSET);
            DisplayLogMsgAndScroll("Part Number=" + part_number, true, true);

            // An image with ALT_PART_NUMBER uses a second layout. Its size stamp at +128 and its
            // CRC at +132 are adjacent, so both fall inside the eight bytes that crc_direct skips.
            if ((ALT_PART_NUMBER == part_number))
            {
                DESCRIPTION_STRING_OFFSET = FW_INFO_OFFSET + 72;
                FILE_SIZE_OFFSET = FW_INFO_OFFSET + 128;
                CRC_OFFSET = FW_INFO_OFFSET + 132;
            }
            uint file_size_stamp = BitConverter.ToUInt32(fileContentArray, FILE_SIZE_OFFSET);
            bool file_sizeOK = fI.Length == file_size_stamp;

            if (!file_sizeOK)
            { //Debug
                DisplayLogMsgAndScroll("Calculated file size=" + fI.Length + ", As written in file=" + file_size_stamp, true, true);
            }

            // The CRC is computed on the image as read. If a repair only rewrites the size stamp,
            // this value stays correct, because crc_direct skips those bytes.
            uint calculatedCRC = crc_direct(fileContentArray);
            uint CRCinFile = BitConverter.ToUInt32(fileContentArray, CRC_OFFSET);
            bool CRCOK = calculatedCRC == CRCinFile;

            if (!CRCOK)
            { //Debug
                DisplayLogMsgAndScroll("Calculated crc=" + calculatedCRC.ToString("X8") + ", As written in file=" + CRCinFile.ToString("X8"), true, true);
            }

            if (!signatureOK || !file_sizeOK || !CRCOK)
            {
                DialogResult d1 = DialogResult.OK;
                // In batch mode or initial installation mode no dialog is shown and d1 stays OK,
                // so a bad file is repaired silently.
                if ((!batch_mode) && currentMode != Mode.INITIAL_INSTALLATION_MODE)
                {
                    d1 = MessageBox.Show("For standard files, not expected to contain a CRC, select OK to insert one and proceed." + Environment.NewLine +
                        "Otherwise it is suggested to Cancel, as the file is likely corrupt.", "Binary File does not contain correct CRC!", MessageBoxButtons.OKCancel);
                }
                if (DialogResult.OK == d1)
                {
                    // On the repair path the size stamp is rewritten even when it was already
                    // correct. It is stored in the same machine byte order that
                    // BitConverter.ToUInt32 used to read it.
                    uint actual_file_size = (uint)fI.Length;
                    byte[] byteArray = BitConverter.GetBytes(actual_file_size);
                    for (int i = 0; i < byteArray.Length; i++)
                    {
                        fileContentArray[FILE_SIZE_OFFSET + i] = byteArray[i];
                    }
                    if (!signatureOK)
                    {
                        // The checksum word is rewritten only when it was wrong. This changes
                        // bytes that the CRC covers, which is why the CRC is recomputed below.
                        byteArray = BitConverter.GetBytes(calculatedSignature);
                        for (int i = 0; i < byteArray.Length; i++)
                        {
                            fileContentArray[USER_CODE_CHKSUM_OFFSET + i] = byteArray[i];
                        }
                    }
                    //set termination for the string before we calculate the crc
                    if (!check_for_null_termination(fileContentArray, DESCRIPTION_STRING_LENTH) || (!signatureOK))
                    {
                        // check_for_null_termination may write a zero into the description string
                        // as a side effect, and the checksum word may have changed. Either change
                        // alters CRC-covered bytes, so the CRC is recomputed only in those cases.
                        calculatedCRC = crc_direct(fileContentArray);
                    }
                    // The CRC is stored last, so it covers the final description and checksum
                    // bytes.
                    byteArray = BitConverter.GetBytes(calculatedCRC);
                    for (int i = 0; i < byteArray.Length; i++)
                    {
                        fileContentArray[CRC_OFFSET + i] = byteArray[i];
                    }
                    //Write back to file
                    File.WriteAllBytes(fI.FullName, fileContentArray);
                }
                else
                {
                    // On Cancel the file on disk is left unchanged.
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The LPC2000 valid user code checksum: the two's complement of the sum of the exception
        /// vectors at 0x00 to 0x1C, leaving out the checksum's own word at 0x14.
        /// </summary>
        private int evaluateSignature(byte[] fileContentArray)
        {
            // Sums the 32-bit words at 0x00, 0x04 … 0x1C, skipping the checksum slot, so seven of
            // the eight words count. int addition wraps silently by default.
            int sum = 0;
            for (int offset = 0x00; offset <= 0x1C; offset += 4)
            {
                if (offset != USER_CODE_CHKSUM_OFFSET)
                {
                    sum += BitConverter.ToInt32(fileContentArray, offset);
                }
            }
            // Negating the sum makes all eight words add to zero modulo 2^32. For example, if the
            // seven words sum to 0x10, the result is 0xFFFFFFF0.
            return -sum;
        }

        /// <summary>
        /// CRC-32 (reflected polynomial 0xEDB88320) over the whole image except the size stamp and
        /// the CRC itself, the eight bytes from FILE_SIZE_OFFSET, so that repairing either stamp
        /// does not change it.
        /// </summary>
        private uint crc_direct(byte[] fileContentArray)
        {
            // The register starts at all ones and is inverted at the end. This is the usual CRC-32
            // convention.
            uint crc = 0xFFFFFFFF;
            for (int i = 0; i < fileContentArray.Length; i++)
            {
                // Skips eight bytes starting at FILE_SIZE_OFFSET. For example, with
                // FILE_SIZE_OFFSET = 100, bytes 100 to 107 are skipped.
                if ((i >= FILE_SIZE_OFFSET) && (i < FILE_SIZE_OFFSET + 8))
                {
                    continue;
                }
                crc ^= fileContentArray[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    // Each byte is processed one bit at a time, least significant bit first, with
                    // no lookup table.
                    crc = (0 != (crc & 1)) ? ((crc >> 1) ^ 0xEDB88320) : (crc >> 1);
                }
            }
            return crc ^ 0xFFFFFFFF;
        }

        /// <summary>
        /// True when the description string at DESCRIPTION_STRING_OFFSET ends within length bytes;
        /// otherwise its last byte is set to zero and false is returned.
        /// </summary>
        private bool check_for_null_termination(byte[] fileContentArray, int length)
        {
            // Only the first length bytes of the description are searched; any zero byte among
            // them counts as the terminator.
            for (int i = DESCRIPTION_STRING_OFFSET; i < DESCRIPTION_STRING_OFFSET + length; i++)
            {
                if (0 == fileContentArray[i])
                {
                    return true;
                }
            }
            // This mutates the caller's array. For example, with length 4 and bytes
            // 'A','B','C','D', the bytes become 'A','B','C',0, so the last character is lost.
            fileContentArray[DESCRIPTION_STRING_OFFSET + length - 1] = 0;
            return false;
        }

        /// <summary>
        /// The modulo keeps p*100 below 60000 before the host is added. For example, p=80 and h=25
        /// give 8000 + 25 = 8025, while p=700 gives 70000 % 60000 + 25 = 10025.
        /// </summary>
        int multiplex_port(int p, int h)
        {
            return ((p * 100) % 60000) + h;
        }

        private String read_IP_from_control()
        {
            byte[] addressBytes = ipAddressCtrl.GetAddressBytes();
            // Formats the first four address bytes as a dotted-decimal string.
            return String.Format("{0}.{1}.{2}.{3}", addressBytes[0], addressBytes[1], addressBytes[2], addressBytes[3]);
        }
        private int get_host_component()
        {
            // Returns 0 when the text is not a number or lies outside 10 to 99. The caller treats
            // 0 as invalid. For example, "5" gives 0 and "42" gives 42.
            int host = 0;
            if (Int32.TryParse(driverHostTextBox.Text, out host))
            {
                if((host < 10) || (host > 99))
                {
                    host = 0;
                }
                else
                {
                    // The setting is saved only when the value is valid and has changed, so
                    // repeated calls cause no extra Save writes.
                    if (Properties.Settings.Default.DriverIPHostOctet != driverHostTextBox.Text)
                    {
                        Properties.Settings.Default.DriverIPHostOctet = driverHostTextBox.Text;
                        // Save changes in the application's properties file
                        Properties.Settings.Default.Save();
                    }
                }
            }
            return host;
        }

        private bool set_ip_address_from_Control()
        {
            // port is reset to http_port on every call, so calling again never multiplexes a port
            // that was already multiplexed.
            port = http_port;
            if (overridePartNumberCheckBox.Checked)
            {
                override_port = override_http_port;
            }
            else
            {
                // An override_port of 0 means no override. The upload scripts receive the 0 as is.
                override_port = 0;
            }

            this.requestedIP = this.IPAddress = read_IP_from_control();
            add_ip(this.IPAddress,true);
            // A driver upgrade keeps its IP in a separate setting and needs a valid host octet.
            // Other upgrades save the address to IpAddr and use http_port unchanged.
            if (upgradeDriverCheckBox.Checked)
            {
                if (Properties.Settings.Default.DriverIP != this.IPAddress)
                {
                    Properties.Settings.Default.DriverIP = this.IPAddress;
                    // Save changes in the application's properties file
                    Properties.Settings.Default.Save();
                }
                int host_component = get_host_component();
                if(host_component != 0)
                {
                    // Both ports get the same host suffix. For example, http_port 80 with host 25
                    // gives 8025.
                    port = multiplex_port(http_port, host_component);
                    if (override_port != 0)
                    {
                        override_port = multiplex_port(override_http_port, host_component);
                    }
                }
                else
                {
                    MessageBox.Show("For Driver upgrades, a valid Host IP (10-99) must be specified");
                    // DriverIP has already been saved by this point, even though the call fails.
                    return false;
                }
            }
            else
            {
                if (Properties.Settings.Default.IpAddr != this.IPAddress)
                {
                    Properties.Settings.Default.IpAddr = this.IPAddress;
                    // Save changes in the application's properties file
                    Properties.Settings.Default.Save();
                }
            }
            return true;
        }

        private void setUpdatingWidgetStates()
        {
            // Invoke blocks until the UI thread has run the delegate. goButton is disabled here,
            // and the config button as well.
            MethodInvoker M = delegate
            {
                goButton.Enabled = false;
                selectConfigButton.Enabled = false;
            };
            try
            {
                this.Invoke(M);
            }
            catch { }
        }

        private void setInputWidgetStates()
        {
            MethodInvoker M = delegate
            {
                goButton.Enabled = false;
                selectConfigButton.Enabled = true;
            };
            try
            {
                // BeginInvoke queues the change and returns without waiting. Here the config
                // button is re-enabled, while goButton stays disabled.
                this.BeginInvoke(M);
            }
            catch { }
        }

        private bool drop_down_to_bootloader()
        {
            bool success_so_far = false;

            annotate_loggers("Atempting to drop down to the bootloader for 314/552 board ...");
            DisplayLogMsgAndScroll("Atempting to drop down to the bootloader for 314/552 board ...", true, false);

            // The script receives the IP address and port as two separate arguments.
            if (RC.OK == GetOutputFromBatchFile(60000, ScriptdPath, "drop_down_to_bootloader.bat", this.IPAddress + " " + this.port))
            {
                success_so_far = true;
            }

            if (success_so_far)
            {
                DisplayLogMsgAndScroll("Successfully dropped down to the bootloader", true, false);
            }

            return success_so_far;
        }

        private bool processBootloader()
        {
            // The whole step is skipped, returning true, unless the bootloader radio button is
            // checked.
            if (installingBootloaderRadioButton.Checked)
            {
                if (String.IsNullOrEmpty(Bootloader))
                {
                    DisplayErrMsgAndScroll("No bootloader file found in the SUITE. Install can not continue!!!", false, true);
                    return false;
                }
                if (String.IsNullOrEmpty(COMPort))
                {
                    DisplayErrMsgAndScroll("No COM port has been selected. Install can not continue!!!", false, true);
                    return false;
                }
                // Without a known working IP address, the network check and drop-down are skipped
                // and the serial install still goes ahead.
                if (last_working_ip == "")
                {
                    DisplayLogMsgAndScroll("No working IP, not performing 314/552 board check ...", false, true);
                }
                else if (is_314_552_codebase())
                {
                    if (!drop_down_to_bootloader())
                    {
                        DisplayErrMsgAndScroll("Unable to drop down to bootloader for 314/552 board, Install can not continue!!!", false, true);
                        return false;
                    }
                }

                annotate_loggers("Installing boot loader");
                annotate_loggers(sourceFolder + "\\" + Bootloader);
                DisplayLogMsgAndScroll("Installing boot loader " + Bootloader + " ...", true, false);

                string com_prefix = "com";
                string com_port_name = COMPort.ToLower();
                // COMPort must look like "COM<number>", or be a Unix device path such as
                // /dev/ttyUSB0. Any other form makes Convert.ToInt32 throw here.
                bool unix_device = COMPort.StartsWith("/");
                int com_port_number = unix_device ? 0 : Convert.ToInt32(com_port_name.Substring(com_prefix.Length));
                // Ports above 9 get the Windows device namespace prefix. For example, "COM12"
                // becomes \\.\com12, "COM3" stays com3, and "/dev/ttyUSB0" is reset to its
                // original name below.
                if (com_port_number > 9)
                {
                    com_port_name = String.Format("\\\\.\\{0}{1}", com_prefix, com_port_number);
                }
                // A Unix device keeps its own name, which is case sensitive.
                if (unix_device)
                {
                    com_port_name = COMPort;
                }
                // "Wipe" takes priority over "erase app". If neither box is checked, the option is
                // empty and the script gets an extra blank argument.
                string erase_option = "";
                if (eraseFlashCheckBox.Checked)
                {
                    erase_option = "-wipe";
                }
                else if (eraseAppCheckBox.Checked)
                {
                    erase_option = "-eraseapp";
                }
                string arguments = Bootloader + " " + com_port_name + " " + erase_option + " -try20";

                // The port is re-held right after the script returns, on both success and failure,
                // before the result is checked.
                free_up_com_port();
                RC retVal = GetOutputFromBatchFile(60000, ScriptdPath, "bootloader_install.bat", arguments);
                hold_open_com_port();

                // An OK return counts as success even when "Download Finished..." is missing; that
                // text only adds a log line.
                if (RC.OK == retVal)
                {
                    if (!String.IsNullOrEmpty(output.ToString()))
                    {
                        if (output.ToString().Contains("Download Finished..."))
                        {
                            DisplayLogMsgAndScroll("Boot loader successfully installed", true, true);
                        }
                    }
                }
                else
                {
                    DisplayErrMsgAndScroll("Error installing bootloader!", false, true);
                    return false;
                }
                // Set only on the success path. Every failure returns before reaching it.
                new_bootloader_installed = true;
            }
            return true;
        }

        private void displayFailureMessage()
        {
            DisplayErrMsgAndScroll("************************************************************************", true, true);
            DisplayErrMsgAndScroll("* SUITE INSTALL TERMINATED PREMATURELY!", false, false);
            DisplayErrMsgAndScroll("************************************************************************", false, true);

        }
        private string parse_list(ref List<InitValue> list, string list_str, string list_name)
        {
            // Parses text shaped like [{…},{…}] into InitValue entries. It returns "" on success
            // or an error message. list is replaced with a new list at the start, so after an
            // error it holds the entries parsed up to that point.
            StringBuilder sB = new StringBuilder(list_str);
            list = new List<InitValue>();

            //replace tabs with spaces and other control characters with newlines
            for (int i = 0; i < sB.Length; i++)
            {
                // Tabs become spaces so that the space check below catches them. CR, LF and other
                // control characters become '\n'.
                if (0x9 == sB[i])
                {
                    sB[i] = ' ';
                }
                else if ((0x7F == sB[i]) || (sB[i] < 0x20))
                {
                    sB[i] = '\n';
                }
            }
            list_str = sB.ToString();
            int i1;
            // Each '#' starts a comment that runs up to the next newline but not including it. For
            // example, "a:1 # x\n" becomes "a:1 \n".
            while (-1 != (i1 = list_str.IndexOf("#")))
            {
                int i2 = list_str.IndexOf("\n", i1);
                if (0 <= i2)
                {
                    list_str = list_str.Remove(i1, i2 - i1);
                }
                else
                {
                    list_str = list_str.Remove(i1);
                }
            }
            int searchStart = 0;
            // For each ':', the value is the text up to the nearer of the next ',' or '}', and
            // after trimming it must contain no space. For example, "{k: 1 2}" gives the value "1
            // 2" and is rejected.
            while (-1 != (i1 = list_str.IndexOf(":", searchStart)))
            {
                int i2 = list_str.IndexOf(",", i1);
                int i3 = list_str.IndexOf("}", i1);
                i1++;
                // A ':' with no '}' after it is not checked.
                if (0 > i3)
                {
                    //ignore comparison problems at the end of the file
                }
                else
                {
                    if ((0 > i2) || i3 < i2)
                    {
                        i2 = i3;
                    }
                    String sub = list_str.Substring(i1, i2 - i1);
                    sub = sub.Replace("}", "");
                    sub = sub.Trim();
                    if (sub.Contains(" "))
                    {
                        return "Invalid space in setting <" + sub + "> in init file " + list_name + ".";
                    }
                }
                searchStart = i1;
            }
            // After whitespace is removed, every entry is put on its own line ending in "},". For
            // example, "[{a:1},{b:2}]" becomes "[{a:1},\n{b:2},\n]", which still starts with '['
            // and ends with ']'.
            list_str = list_str.Replace(" ", "");
            list_str = list_str.Replace("\n", "");
            list_str = list_str.Replace("},", "}");
            list_str = list_str.Replace("}", "},\n");

            if ((!list_str.StartsWith("[")) || (!list_str.EndsWith("]")))
            {
                return "Init file " + list_name + " not properly bracketed [].";
            }

            list_str = list_str.Replace("[", "");
            list_str = list_str.Replace("]", "");

            // Per-character counts of '{' and '}' and of the "},\n{" joints. For
            // "{a:1},\n{b:2},\n" these are 2, 2 and 1, which pass the check below.
            int openCurly = list_str.Select((s, i) => list_str.Substring(i, 1))
                        .Count(sub => sub.StartsWith("{"));
            int closeCurly = list_str.Select((s, i) => list_str.Substring(i, 1))
                        .Count(sub => sub.StartsWith("}"));
            int startWithCloseBracketCurly = list_str.Select((s, i) => list_str.Substring(i, Math.Min(4, list_str.Length - i)))
                        .Count(sub => sub.StartsWith("},\n{"));

            //checks:
            //equal numbers of open and closed curly braces
            //more than zero open curly braces
            //number of open curly braces - 1 equals number of close-comma-newline-open sequences
            if ((openCurly != closeCurly) || (openCurly * closeCurly == 0) || (openCurly != startWithCloseBracketCurly + 1))
            {
                return "Init file " + list_name + " not properly bracketed {}.";
            }

            StringReader reader = new StringReader(list_str);
            int lineNumber = 0;
            // The trailing newline yields no extra empty line, so each line read is one entry such
            // as "{a:1},".
            while (null != (list_str = reader.ReadLine()))
            {
                lineNumber++;
                if (!list_str.StartsWith("{") || !list_str.EndsWith("},"))
                {
                    return "Entry number " + lineNumber + " of " + list_name + " not properly bracketed {}.";
                }
                list_str = list_str.Replace("{", "");
                // "{a:1}," becomes "a:1," before it is handed to InitValue.
                list_str = list_str.Replace("},", ",");
                InitValue iV = new InitValue(list_str);
                String s1 = iV.isValid();
                if (0 == s1.Length)
                {
                    // A later entry equal to an earlier one, by InitValue's own equality, replaces
                    // it and moves to the end of the list.
                    int index = list.IndexOf(iV);
                    if (-1 != index)
                    {
                        list.RemoveAt(index);
                    }
                    list.Add(iV);
                }
                else
                {
                    return "In entry number " + lineNumber + " of " + list_name + ":" + s1;
                }
            }
            return "";
        }

        private bool download_init()
        {

            this.annotate_loggers("Init download");
            String serial_separator = "";
            if (serial_number.Length > 0)
            {
                serial_separator = "_";
            }
			// The file name includes a timestamp and, when a serial number is known, "_" followed
			// by that number.
			this.init_file_name = "downloaded_init_" + DateTime.Now.ToString("yyyy_M_dd__HH_mm_ss") + serial_separator + serial_number + ".txt";
            DisplayLogMsgAndScroll(String.Format("Init download started at {0:hh:mm:ss}", DateTime.Now), true,true);
            // Unlike the bootloader script, this one receives the address as ip:port in a single
            // argument.
            RC retVal = GetOutputFromBatchFile(60000, ScriptdPath, "init_download.bat", this.IPAddress + ":" + this.port + " " + init_file_name);
            if (RC.OK == retVal)
            {
				// The init table content is taken from the shared output field after the script
				// returns.
				String init_file_content = output.ToString();
				String errorResult = parse_list(ref oldList, init_file_content, "old dictionary init");
                if(!String.IsNullOrEmpty(errorResult))
                {
                    // Parse errors are shown only when the content is longer than 128 characters;
                    // shorter output is silently treated as no table. Entries parsed before an
                    // error remain in oldList.
                    if(init_file_content.Length > 128)
                        DisplayErrMsgAndScroll("Error in old dictionary init! " + errorResult, false, true);
                }
                // initPresent reflects whether any entry parsed at all, even when parsing stopped
                // with an error.
                initPresent = (oldList.Count > 0);
                if (initPresent)
                {
                    processStarted = DateTime.MaxValue;
                    DisplayLogMsgAndScroll(String.Format("Init table has been downloaded at {0:hh:mm:ss}", DateTime.Now), true, true);
                }
                else
                {
                    upgrade_message = "No valid Init File downloaded from board.";
                    DisplayLogMsgAndScroll(upgrade_message, true, true);

                    // With no table, batch mode fails the step. Interactive mode continues, and it
                    // asks first only when settings are being preserved without a part number
                    // override.
                    if (!batch_mode)
                    {
                        if (preserveInitFileRadioButton.Checked && !overridePartNumberCheckBox.Checked)
                        {
                            DialogResult dR = MessageBox.Show("No valid Init File downloaded from board! Upload Init file anyway?\n\n" +
                                "Yes to continue normally, No to continue but skip Init file upload,\n\n" +
                                "or Cancel to terminate upgrade.", "No Valid Init File downloaded from board", MessageBoxButtons.YesNoCancel);
                            if (DialogResult.Cancel == dR)
                            {
                                DisplayErrMsgAndScroll("Terminated by operator, exiting upgrade ... ", true, true);
                                return false;
                            }
                            else if (DialogResult.No == dR)
                            {
                                // Choosing "No" continues the upgrade but marks the init upload to
                                // be skipped. Choosing "Yes" continues unchanged.
                                user_elected_to_skip_init_upload = true;
                                DisplayLogMsgAndScroll("No selected, continuing without Init file upload.", true, true);
                            }
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                upgrade_message = "Return status from Init download = " + retVal;
                DisplayLogMsgAndScroll(upgrade_message, true, true);
                return false;
            }
            return true;
        }

        private int greaterOf(int defaultTimeout, int attempts, int httpTimeout)
        {
            // For example, 2 attempts with httpTimeout 45 give 180000, which beats a default of
            // 120000. With httpTimeout 20 the product is 80000, so the default is returned.
            int minTimeout = 2000 * attempts * httpTimeout;  //2x overhead per attempt
            if (minTimeout > defaultTimeout)
            {
                return minTimeout;
            }
            else
                return defaultTimeout;
        }

        private bool upgrade_firmware()
        {
            // A suite without firmware is not an error; the step is skipped and returns true.
            if (String.IsNullOrEmpty(Firmware))
            {
                DisplayLogMsgAndScroll("No firmware upgrade file found in the SUITE. Continuing ... ", false, true);
                return true;
            }

            FileInfo fI1 = new FileInfo(workingFolder + "\\" + Firmware);
            // evaluateFW may rewrite the image on disk before it is uploaded.
            if (!evaluateFW(fI1))
            {
                upgrade_message = "Incorrect CRC and/or Signature";
                DisplayErrMsgAndScroll("Upgrade Canceled, ", false, true);
                return false;
            }

            RC retVal;
            int num_firmware_bytes_transferred = 0;
            string final_firmware_upload_log = string.Empty;

            this.annotate_loggers("Firmware upload");
            this.annotate_loggers(sourceFolder + "\\" + Firmware);
            DisplayLogMsgAndScroll(String.Format("Firmware upload started at {0:hh:mm:ss}", DateTime.Now), true, false);
            int attempts = getTextBoxInt(fwUploadAttemptsTextBox, 2, 6);
            int httpTimeout = getTextBoxInt(fwUploadTimeoutTextBox, 45, MAX_TIMEOUT);

            // appPresent chooses between the scripts for the running application's web interface
            // and the no-app script.
            if (appPresent)
            {
                switch (CPUInfo.CurrentFirmwareWEBInterfaceForUpload)
                {
                    case FirmwareUploadInterfaceVersion.Unknown:
                    default:
                        {
                            // The unknown interface leaves retVal as a non-OK code, so the check
                            // after the switch returns false.
                            retVal = RC.UNKNOWN_UPLOAD_INTERFACE;
                            DisplayErrMsgAndScroll(FW_INTERFACE_ERROR_MSG, false, true);
                            break;
                        }
                    // V2016_FEB_29 takes the address as ip:port and gets no override port. The
                    // other interfaces take the IP, port and override port as separate arguments.
                    case FirmwareUploadInterfaceVersion.V2016_FEB_29:
                        {
                            int timeout = greaterOf(120000, attempts, httpTimeout);
                            retVal = GetOutputFromBatchFile(timeout, ScriptdPath, "firmware_upload2.bat",
                                Firmware + " " + this.IPAddress + ":" + this.port + " " + attempts + " " + httpTimeout);
                            GetFirmwareUploadStatus(ref final_firmware_upload_log, ref num_firmware_bytes_transferred);
                            find_mac_address();
                            break;
                        }
                    case FirmwareUploadInterfaceVersion.LEGACY:
                        {
                            int timeout = greaterOf(120000, attempts, httpTimeout);
                            retVal = GetOutputFromBatchFile(timeout, ScriptdPath, "firmware_upload.bat",
                                    Firmware + " " + this.IPAddress + " " + this.port + " " + override_port + " " + attempts + " " + httpTimeout);
                            GetFirmwareUploadStatus(ref final_firmware_upload_log, ref num_firmware_bytes_transferred);
                            find_mac_address();
                            break;
                        }
                    case FirmwareUploadInterfaceVersion.V2016_NOV_18:
                        {
                            int timeout = greaterOf(120000, attempts, httpTimeout);
                            retVal = GetOutputFromBatchFile(timeout, ScriptdPath, "firmware_upload.bat",
                                    Firmware + " " + this.IPAddress + " " + this.port + " " + override_port + " " + attempts + " " + httpTimeout);
                            GetFirmwareUploadStatus(ref final_firmware_upload_log, ref num_firmware_bytes_transferred);
                            find_mac_address();
                            break;
                        }
                }
            }
            else
            {
                int timeout = greaterOf(60000, attempts, httpTimeout);
                retVal = GetOutputFromBatchFile(timeout, ScriptdPath, "firmware_upload_noapp.bat",
                        Firmware + " " + this.IPAddress + " " + this.port + " " + override_port + " " + attempts + " " + httpTimeout);
                GetFirmwareUploadStatus(ref final_firmware_upload_log, ref num_firmware_bytes_transferred);
                GetFirmwareUploadStatus(ref final_firmware_upload_log, ref num_firmware_bytes_transferred);
            }

            // When the script fails, the final status log is shown only for a script-reported
            // upload error; upgrade_message records the return code in every failure case.
            if (RC.OK != retVal)
            {
                if (RC.SCRIPT_ERROR_FIRMWARE_UPLOAD == retVal)
                {
                    DisplayErrMsgAndScroll(string.Format("*** {0} ***", final_firmware_upload_log), true, true);
                }
                upgrade_message = "Return status from FW upload = " + retVal;
                return false;
            }
            else if ((0 != num_firmware_bytes_transferred) && (num_firmware_bytes_transferred != fI1.Length))
            {
                // Reached when the status reports a nonzero byte count that differs from the file
                // length. A count of 0 skips the size check.
                DisplayErrMsgAndScroll(string.Format("*** Firmware upload size error: expected {0}, transfered {1} ***", fI1.Length, num_firmware_bytes_transferred), true, true);
                upgrade_message = "Firmware upload size error: expected " + fI1.Length + ", transfered " + num_firmware_bytes_transferred;
                return false;
            }
            else
            {
                // Same processStarted marker as after a successful init download.
                processStarted = DateTime.MaxValue;
                DisplayLogMsgAndScroll(final_firmware_upload_log, true, false);
                DisplayLogMsgAndScroll(String.Format("Firmware has been uploaded at {0:hh:mm:ss}", DateTime.Now), true, true);
                return true;
            }
        }

        private bool uploadFPGA()
        {
            if (String.IsNullOrEmpty(FPGA))
            {
                DisplayLogMsgAndScroll("No FPGA file found in the SUITE. Continuing ... ", false, true);
                return true;
            }

            this.annotate_loggers("FPGA upload");
            this.annotate_loggers(sourceFolder + "\\" + FPGA);
            DisplayLogMsgAndScroll(String.Format("FPGA upload started at {0:hh:mm:ss}", DateTime.Now), true, false);

            RC retVal;
            int attempts = getTextBoxInt(fpgaUploadAttemptsTextBox, 2, 6);
            int httpTimeout = getTextBoxInt(fpgaUploadTimeoutTextBox, 45, MAX_TIMEOUT);

            // Every branch passes the address as ip:port and appends preseve_settings_string.
            // V2016_FEB_29 uses fpga_upload2.bat, and the other two use fpga_upload.bat.
            switch (CPUInfo.CurrentFirmwareWEBInterfaceForUpload)
            {
                case FirmwareUploadInterfaceVersion.Unknown:
                default:
                    {
                        retVal = RC.UNKNOWN_UPLOAD_INTERFACE;
                        DisplayErrMsgAndScroll(FW_INTERFACE_ERROR_MSG, false, true);
                        break;
                    }
                case FirmwareUploadInterfaceVersion.V2016_FEB_29:
                    {
                        int timeout = greaterOf(240000, attempts, httpTimeout);
                        retVal = GetOutputFromBatchFile(timeout, ScriptdPath, "fpga_upload2.bat", 
                            FPGA + " " + this.IPAddress + ":" + this.port + " " + attempts + " " + httpTimeout + " " + preseve_settings_string);
                        break;
                    }
                case FirmwareUploadInterfaceVersion.LEGACY:
                    {
                        int timeout = greaterOf(240000, attempts, httpTimeout);
                        retVal = GetOutputFromBatchFile(timeout, ScriptdPath, "fpga_upload.bat",
                            FPGA + " " + this.IPAddress + ":" + this.port + " " + attempts + " " + httpTimeout + " " + preseve_settings_string);
                        break;
                    }
                case FirmwareUploadInterfaceVersion.V2016_NOV_18:
                    {
                        int timeout = greaterOf(240000, attempts, httpTimeout);
                        retVal = GetOutputFromBatchFile(timeout, ScriptdPath, "fpga_upload.bat",
                            FPGA + " " + this.IPAddress + ":" + this.port + " " + attempts + " " + httpTimeout + " " + preseve_settings_string);
                        break;
                    }
            }

            int fpga_size = 0;
            FileInfo fI2 = new FileInfo(workingFolder + "\\" + FPGA);
            // The file length is read after the upload so parse_upload_status can compare it with
            // the size reported in the script output.
            fpga_size = (int)fI2.Length;
            // parse_upload_status runs only when the script returned OK.
            if ((RC.OK == retVal) && parse_upload_status("FPGA", output.ToString(), fpga_size))
            {
                processStarted = DateTime.MaxValue;
                DisplayLogMsgAndScroll(String.Format("FPGA has been uploaded at {0:hh:mm:ss}", DateTime.Now), true, true);
            }
            else
            {
                return false;
            }
            // The reboot flag is set only after a verified FPGA upload.
            trigger_first_reboot = true;
            return true;
        }

        private void addUnique(ref List<InitValue> list, InitValue iV)
        {
            // Same replace-and-move-to-end rule as parse_list. Outside batch mode it also shows a
            // dialog for each duplicate.
            int index = list.IndexOf(iV);
            if (-1 != index)
            {
                if (!batch_mode)
                    MessageBox.Show("Removing duplicate: " + list[index].ToString() + " found at index: " + index);

                list.RemoveAt(index);
            }
            list.Add(iV);
        }

        private string merge(List<InitValue> newList, List<InitValue> clobberList)
        {
            // Builds the merged init file from newList, oldList and clobberList. A null
            // clobberList is treated as empty. It returns null on a merge error, after setting
            // upgrade_message.
            List<InitValue> unsorted = new List<InitValue>();
            if (null == clobberList)
            {
                clobberList = new List<InitValue>();
            }
            for (int i = 0; i < newList.Count; i++)
            {
                int oldIndex = oldList.IndexOf(newList[i]);
                int clobberIndex = clobberList.IndexOf(newList[i]);
                // An entry not in oldList is taken from newList unchanged.
                if (-1 == oldIndex)
                {
                    addUnique(ref unsorted, newList[i]);
                    continue;
                }
                else if ((-1 == clobberIndex) && !newList[i].isForce())
                {
                    // For an existing, unforced entry that is not in the clobber list, the old
                    // value is passed first.
                    InitValue iV = new InitValue(oldList[oldIndex], newList[i], null);
                    addUnique(ref unsorted, iV);
                    continue;
                }
                else
                {
                    InitValue iV;
                    if (-1 == clobberIndex)
                    {
                        // For a forced or clobbered entry, the new value is passed first, along
                        // with the clobber entry when there is one.
                        iV = new InitValue(newList[i], oldList[oldIndex], null);
                    }
                    else
                    {
                        iV = new InitValue(newList[i], oldList[oldIndex], clobberList[clobberIndex]);
                    }
                    String mergeError = iV.getMergeError();
                    if (0 < mergeError.Length)
                    {
                        upgrade_message = mergeError;
                        DisplayErrMsgAndScroll(mergeError, true, true);
                        return null;
                    }
                    addUnique(ref unsorted, iV);
                }
            }
            // Old entries missing from newList are kept unless clobberList names them, in which
            // case they are dropped.
            for (int i = 0; i < oldList.Count; i++)
            {
                if (-1 == newList.IndexOf(oldList[i]))
                {
                    if (-1 == clobberList.IndexOf(oldList[i]))
                    {
                        addUnique(ref unsorted, oldList[i]);
                    }
                }
            }
            // Writes one ToFile line per entry between "[" and "]", which is the bracketed form
            // parse_list accepts.
            string mergedFile = "[" + Environment.NewLine;
            for (int i = 0; i < unsorted.Count; i++)
            {
                mergedFile = mergedFile + unsorted[i].ToFile() + Environment.NewLine;
            }
            mergedFile = mergedFile + "]" + Environment.NewLine;

            return mergedFile;
        }
        private bool preserve_settings()
        {
            // Settings are preserved only when the preserve option is selected, an init table was
            // downloaded, and no part number override is set.
            return preserveInitFileRadioButton.Checked && initPresent && !overridePartNumberCheckBox.Checked;
        }
    }
}
