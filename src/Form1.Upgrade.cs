using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Net.NetworkInformation;
using IPAddressControlLib;
using System.Management;
using System.Xml.Linq;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Net.Sockets;
using System.Security.Cryptography;
using ConfigHelperLib;
using System.IO.Ports;

/**********************************************************************************
 * note: the release model for this tool is folder based and not file based.  So if 
 * new features are added which require additional file names to be referenced in this
 * tool, all incremental versions up to it will not be compatible with the new one
 * until they are manually updated (i.e. Upgrader 1.0.386 can not be started with
 * 1.1.400-T14 in the same folder.)
 **********************************************************************************/

namespace DalteVel
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Runs on the worker thread started by start_upgrade_thread, so the form is never touched
        /// directly from here. The steps run in a fixed order: connect, bootloader, init table,
        /// firmware, FPGA, dictionary, settings reset, reboots, init merge. Any failed step calls
        /// displayFailureMessage and returns, and the finally block always restores the UI and
        /// stops the progress timer.
        /// </summary>
        private void UPGRADE_ALL()
        {
            // Use "output_logger" so that we don't need to lock the display thread.
            serial_number = "";
            // Per-device state is cleared on every run so that a second upgrade in the same
            // session never reuses the serial number, MAC or IP found by the previous one.
            mac_address = "";
            last_working_ip = "";
            requestedIP = "";
            settings_page = "config.cgi";
            old_578_Codebase = false;
            isSafetyBoardCodebase = false;
            isBeamswitchCodebase = false;

            // These are the bools to control operation of 
            // appended operations after installation of the Suite.
            //
            // IE: Mergining of the Init File has to happen after the Init File has been
            // downloaded - if a problem happened anywher up through that, we want to skip
            // it here.  Then we have a coupld of Reboot Operations - again, no reboot if
            // we die miserably above.
            reboot_after_init_merge = true;  // by default.
            // Only some later step can set this, so the first reboot happens only when that step
            // asks for it.
            trigger_first_reboot = false;    // by default.

            user_elected_to_skip_init_upload = false;

            new_bootloader_installed = false;

            upgrade_message = "";

            // A fresh list each run; the candidate addresses tried by set_working_IP are built up
            // from empty below.
            ip_list = new List<string>();

            // for initial system installation, we need the upgrader to
            // search both ip postions and do different things based upon, 
            // which one it finds the system at.
            clearTextBoxes();

            try
            {
                // Set before any other work so the rest of the form can tell an upgrade is in
                // progress until the finally block clears it.
                InUpgradeLoop = true;
                setUpdatingWidgetStates();
                annotate_loggers("Installing Software Suite from " + sourceFolder);
                DisplayLogMsgAndScroll("************************************************************************", false, false);
                DisplayLogMsgAndScroll(String.Format("* Installing Software Suite Version:{0}.{1}.{2}  Started at {3:hh:mm:ss}", SuiteMajor, SuiteMinor, SuiteRevision, DateTime.Now), true, true);
                DisplayLogMsgAndScroll("************************************************************************", false, true);

                // Batch mode has no operator watching the log, so this one dialog is the only
                // notice given before the long run starts.
                if (batch_mode)
                {
                    upgrade_message = String.Format("Installing Software Suite Version:{0}.{1}.{2} in Batch Mode, Started at {3:hh:mm:ss}."
                                    + Environment.NewLine +
                                    "This will take several minutes. You will be notified upon completion.",
                         SuiteMajor, SuiteMinor, SuiteRevision, DateTime.Now);
                    MessageBox.Show(upgrade_message);
                }

                // note: proper start-up state of ip range sets how upgrader finds endpoint.
                if (!set_ip_address_from_Control())
                {
                    displayFailureMessage();
                    return;
                }

                // In Engineering Cleanup will have been done as part of the operations, so we skip it.
                if (!batch_mode)
                {
                    // Change prior-aritecture Bootloader-ips appropriately.
                    if (!upgradeDriverCheckBox.Checked)
                    {
                        // This is only checked when the requested address is not already the
                        // bootloader default. Declining the prompt ends the upgrade here, before
                        // anything is written to the device.
                        if (requestedIP != DEFAULT_BOOTLOADER_IP)
                        {
                            if (!check_network_for_default_bootloader_address_in_use())
                            {
                                DisplayErrMsgAndScroll("Terminated by operator, exiting upgrade ... ", true, true);
                                displayFailureMessage();
                                return;
                            }
                        }
                    }

                    // The canonical default address is always added as a fallback candidate
                    // outside batch mode, so a device still at factory settings can be found.
                    if (!ip_list.Contains(CANONICAL_DEFAULT_IP))
                    {
                        add_ip(CANONICAL_DEFAULT_IP, false);
                    }
                }
                // Note: this call will *not* fail if connection is not found iff we're installing the bootloader!
                // This is the reason for the shortened timeout - for those cases we quickly send the bootloade
                // redirect http 302 instead of actually getting another browser page.
                if (!set_working_IP(3) && !installingBootloaderRadioButton.Checked)
                {
                    // This failure only ends the run when no bootloader is being installed over
                    // serial. With the bootloader selected, processBootloader can still proceed
                    // without a network connection.
                    upgrade_message = "Failed to esatablish IP connection!";
                    DisplayErrMsgAndScroll(upgrade_message, true, true);
                    displayFailureMessage();
                    return;
                }


                if (!batch_mode)
                {
                    // Skipped in batch mode, which assumes the application is already on the
                    // device.
                    if (!processBootloader()) // handles both Bootloader and Close-down scenarios
                    {
                        displayFailureMessage();
                        return;
                    }

                    // A freshly installed bootloader reboots the device. The 5 s wait gives it
                    // time to come back before the address is searched for again.
                    if (new_bootloader_installed)
                    {
                        // allow System to reboot after code installation us or if it lost us.
                        Thread.Sleep(5000);
                        if (!set_working_IP(3))
                        {
                            DisplayErrMsgAndScroll("Failed to esatablish IP connection!", true, true);
                            displayFailureMessage();
                            return;
                        }
                    }

                    // double-check state of donwloads.
                    if (!verify_app_or_bootloader())
                    {
                        displayFailureMessage();
                        return;
                    }
                }
                else
                {
                    // Batch mode skips verify_app_or_bootloader, so the application is taken as
                    // present and the init table is downloaded before firmware.
                    appPresent = true;
                }

                // When the application is already running, the serial number and init table are
                // fetched from it before firmware is replaced. Otherwise, the same fetch happens
                // after firmware at the !appPresent block below. Exactly one of the two runs.
                if (appPresent)
                {
                    if (!FindFirmwareUpdateInterface())
                    {
                        displayFailureMessage();
                        upgrade_message = FW_INTERFACE_ERROR_MSG;
                        return;
                    }

                    // don't need serial number to download our new Init Table.
                    if (currentMode != Mode.INITIAL_INSTALLATION_MODE)
                    {
                        // Initial installation has no serial number to read yet, so the init table
                        // is downloaded without one.
                        getSerialNumber();
                    }

                    if (!download_init())
                    {
                        displayFailureMessage();
                        return;
                    }
                }
				
				// installs new Firmware.
                // - finds working IP afterwards.
                // This is after the init_file download because we need the serial number which wouldn't have been available
                // if we did it afterwards, and that init file is written for the new code anyway so we stick to
                // that as we could have another issue if we skip after the Firmware install and we've retrieved the
                // serial number from the old code which is probably $hit from the start.
                if (!upgrade_firmware()) // no mode changes occur here because this is the first FW loaded.
                {
                    displayFailureMessage();
                    return;
                }

                // in-case IP settings changed in Init_File.
                if (!set_working_IP(3))
                {
                    // This is a single retry after 5 s. The new firmware may still be booting, or
                    // the init table may have moved the device to another address.
                    Thread.Sleep(5000);
                    if (!set_working_IP(3))
                    {
                        upgrade_message = "Failed to esatablish IP connection after FW upgrade!";
                        displayFailureMessage();
                        return;
                    }
                }

                // install remaining after code-upgrade packages in appropriate order.
                DisplayLogMsgAndScroll("Verifying installed firmware ...", true, true);
                // The firmware update interface is looked up again because the firmware behind it
                // has just been replaced.
                if (!FindFirmwareUpdateInterface())
                {
                    displayFailureMessage();
                    upgrade_message = FW_INTERFACE_ERROR_MSG;
                    return;
                }

                if (!appPresent)
                {
                    if (currentMode != Mode.INITIAL_INSTALLATION_MODE)
                    {
                        getSerialNumber();
                    }

                    if (!download_init())
                    {
                        displayFailureMessage();
                        return;
                    }
                }

                // The preserve choice is captured as a string here, after the init table is in
                // place and before the FPGA and dictionary uploads that follow.
                if (preserve_settings())
                {
                    preseve_settings_string = PRESERVE_SETTINGS;
                }
                else
                {
                    preseve_settings_string = DONT_PRESERVE_SETTINGS;
                }


                // standard dance from here on in.
                if (!uploadFPGA())
                {
                    displayFailureMessage();
                    return;
                }

                if (!upgradeDictioary())
                {                    
                    displayFailureMessage();
                    return;
                }

                // If we have a default MAC address, at this point we're essentially done,
                // so we need to reset the IP address to a final default state, so we don't
                // ask the users for the valied mac address only to throw them away.
                if (!batch_mode)
                {
                    // A default MAC address, or the engineering part-number override, sends the
                    // device through a full settings reset. Any values entered before that reset
                    // would be discarded anyway.
                    if (is_default_mac_address() || overridePartNumberCheckBox.Checked)
                    {
                        // touches all files, model dependent buyt always works.
                        if (!reset_settings())
                        {
                            displayFailureMessage();
                            return;
                        }
                    }

                    // Short pause after the reset before the reboot logic below talks to the
                    // device again.
                    System.Threading.Thread.Sleep(1000);
                }
                
                // final dance
                bool ip_settings_may_change = false;
                // Cleared before the reboot so that only an address reported during this run can
                // replace IPAddress.
                ip_address_after_reboot = null;

                if (!batch_mode)
                {
                    if (!upgradeDriverCheckBox.Checked)
                    {
                        // In initial installation mode the post-reboot address is always treated
                        // as uncertain. In other modes it is uncertain when check_network_settings
                        // fails. Driver upgrades and batch runs never set the flag.
                        if (currentMode == Mode.INITIAL_INSTALLATION_MODE || !check_network_settings())
                        {
                            ip_settings_may_change = true;
                            DisplayLogMsgAndScroll("Ambiguity in determining what IP settings will be after reboot", true, true);
                        }
                    }
                }

                if (trigger_first_reboot)
                {
                    // Reboot, since we have our new IP settings after merge.
                    if (!reboot())
                    {
                        displayFailureMessage();
                        return;
                    }

                    System.Threading.Thread.Sleep(5000);
                    // An address reported by the device takes precedence over the one already held
                    // in IPAddress.
                    if (null != ip_address_after_reboot)
                    {
                        //We were given the system's ip_address after_reboot
                        //use this rather than ConfigFileIp_Address
                        IPAddress = ip_address_after_reboot;
                    }
                    // Five attempts only. If they fail, the wider search below runs only when the
                    // settings were expected to change; otherwise the run carries on to the merge.
                    if (!verify_connectivity(IPAddress, 5))
                    {
                        if (ip_settings_may_change)
                        {
                            if (currentMode == Mode.INITIAL_INSTALLATION_MODE)
                            {
                                // On initial installation the operator-entered address becomes a
                                // new candidate. Clearing last_working_ip stops the search from
                                // preferring the old, now stale address.
                                add_ip(read_IP_from_control(), true);
                                last_working_ip = "";
                            }
                            // Two searches of 5 attempts each, 5 s apart, give the device time to
                            // come up on its new settings.
                            Thread.Sleep(5000);
                            if (!set_working_IP(5))
                            {
                                Thread.Sleep(5000);
                                if (!set_working_IP(5)) // OK if Bootloader, we still need to know IP is set properly.
                                {
                                    upgrade_message = "Failed to establish IP connection after 1st reboot!";
                                    DisplayErrMsgAndScroll(upgrade_message, false, true);
                                    displayFailureMessage();
                                    return;
                                }
                            }
                        }
                    }
                }

                // The merge runs after the reboots above so it writes to the device at its final
                // address.
                if (!mergeInitFile())
                {
                    displayFailureMessage();
                    return;
                }

                if (reboot_after_init_merge)
                {
                    if (!reboot())
                    {
                        displayFailureMessage();
                        return;
                    }

                    System.Threading.Thread.Sleep(5000);
                    // 64 attempts instead of 5, because this reboot applies the merged init table
                    // and may take much longer.
                    if (!verify_connectivity(IPAddress, 64))
                    {
                        upgrade_message = "Failed to establish IP connection after 2nd reboot!";
                        displayFailureMessage();
                        return;
                    }
                }
                upgrade_message = String.Format("* Software Suite has been successfully installed at {0:hh:mm:ss}", DateTime.Now);
                // MaxValue is the signal _timer_Tick checks; from here on the red progress marks
                // stop.
                processStarted = DateTime.MaxValue;
                DisplayLogMsgAndScroll("************************************************************************", true, true);
                DisplayLogMsgAndScroll(upgrade_message, false, false);
                DisplayLogMsgAndScroll("************************************************************************", false, true);
            }
            catch (Exception e)
            {
                upgrade_message = "Unexpected Exception in upgrade loop: " + e.Message + " Install can not continue!!!";
                DisplayErrMsgAndScroll(upgrade_message, false, true);
                displayFailureMessage();
            }
            finally
            {
                // In batch mode the application exits with the final message, whether the run
                // succeeded or failed.
                if (batch_mode)
                {
                    exit_app_from_batch_mode(upgrade_message);
                }

                // Working copies that no longer match their source are removed after every run,
                // successful or not.
                cleanup_working_folder();
                check_logs();

                setInputWidgetStates();
                // Disarms the progress timer; _timer_Tick re-arms it at the end of each tick while
                // InUpgradeLoop is set, so it has to be stopped here and the flag cleared.
                _timer.Change(Timeout.Infinite, Timeout.Infinite);

                InUpgradeLoop = false;
            }
        }

        private void write_logfile(FileInfo fI)
        {
            // The suffix is the local time in the form name_yyyy_M_dd__HH_mm_ss.ext, and it is
            // unique per second. Two rotations of the same file within one second would produce
            // the same target name, and MoveTo throws when the target exists.
            String modifier = System.DateTime.Now.ToString("yyyy_M_dd__HH_mm_ss");
            String fPath = fI.DirectoryName;
            String fName = fI.Name;
            // Cuts the name at the first occurrence of the extension text before inserting the
            // timestamp.
            fName = fName.Remove(fName.IndexOf(fI.Extension));
            fName = fName + "_" + modifier + fI.Extension;
            fPath = fPath + "\\" + fName;

            fI.MoveTo(fPath);
        }

        private void process_log(FileInfo fI, ref StringBuilder sB)
        {
            // Appends the buffered text to the current log file, creating the file if it does not
            // exist.
            StreamWriter sW = fI.AppendText();
            sW.Write(sB.ToString());
            // The caller's field is passed by ref, so replacing it here empties output_logger or
            // errors_logger for the next run.
            sB = new StringBuilder();
            sW.Close();

            // The limit is 1000 * 1000 = 1,000,000 bytes. Past it, the file is renamed with a
            // timestamp, and the next append starts a new file under the standard name.
            if (fI.Length > 1000 * 1000) // Create new Log every 1MB
            {
                write_logfile(fI);
            }
        }

        /// <summary>
        /// A failure here only shows a message box, because it runs inside UPGRADE_ALL's finally
        /// block and must not throw from there.
        /// </summary>
        private void check_logs()
        {
            try
            {
                FileInfo fI = new FileInfo(workingFolder + standard_out_log_name);
                process_log(fI, ref output_logger);

                fI = new FileInfo(workingFolder + standard_err_log_name);
                process_log(fI, ref errors_logger);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private readonly object logger_lock = new object();

        /// <summary>
        /// Appends a message to the log box, scrolled to its end, and to output_logger for
        /// std_out.txt. Safe to call from the upgrade thread.
        /// </summary>
        private void DisplayLogMsgAndScroll(string msg, bool newLineBefore, bool newLineAfter)
        {
            append_to_log(msg, newLineBefore, newLineAfter, SystemColors.WindowText);
        }

        /// <summary>
        /// The same in red, also kept in errors_logger for std_err.txt.
        /// </summary>
        private void DisplayErrMsgAndScroll(string msg, bool newLineBefore, bool newLineAfter)
        {
            lock (logger_lock)
            {
                errors_logger.AppendLine(msg);
            }
            append_to_log(msg, newLineBefore, newLineAfter, Color.Red);
        }

        private void append_to_log(string msg, bool newLineBefore, bool newLineAfter, Color color)
        {
            string text = (newLineBefore ? Environment.NewLine : "") + msg + (newLineAfter ? Environment.NewLine : "");
            lock (logger_lock)
            {
                output_logger.Append(text);
            }
            MethodInvoker M = delegate
            {
                Color previous_color = rtbLog.SelectionColor;
                rtbLog.SelectionColor = color;
                rtbLog.AppendText(text);
                rtbLog.SelectionColor = previous_color;
                rtbLog.ScrollToCaret();
            };
            append_on_ui_thread(M);
        }

        /// <summary>
        /// Runs M on the UI thread and waits for it, so that the window is idle again before the
        /// upgrade thread goes on, for instance to show a dialog of its own.
        /// </summary>
        private void append_on_ui_thread(MethodInvoker M)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(M);
                }
                else
                {
                    M();
                }
            }
            catch
            {
                //continue despite windowing system calls when program closes
            }
        }

        /// <summary>
        /// Heads the following script output in both log files with the time and the step.
        /// </summary>
        private void annotate_loggers(string what)
        {
            string header = String.Format("{0}==== {1:yyyy-MM-dd HH:mm:ss} {2} ===={0}", Environment.NewLine, DateTime.Now, what);
            lock (logger_lock)
            {
                output_logger.Append(header);
                errors_logger.Append(header);
            }
        }

        /// <summary>
        /// Runs folder\script with the arguments in the working folder. Its standard output is
        /// collected in output for the caller to parse; both streams go to the loggers and the
        /// two output boxes. A script still running after timeout_ms is killed.
        /// </summary>
        private RC GetOutputFromBatchFile(int timeout_ms, string folder, string script, string arguments)
        {
            string path = Path.Combine(folder, script);
            output = new StringBuilder();
            if (!File.Exists(path))
            {
                DisplayErrMsgAndScroll("Script not found: " + path, true, true);
                return RC.SCRIPT_NOT_FOUND;
            }

            Process process = new Process();
            process.StartInfo.FileName = path;
            process.StartInfo.Arguments = arguments;
            process.StartInfo.WorkingDirectory = workingFolder;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            StringBuilder script_output = output;
            StringBuilder script_errors = new StringBuilder();
            process.OutputDataReceived += (sender, e) =>
            {
                if (null != e.Data)
                {
                    lock (logger_lock)
                    {
                        script_output.AppendLine(e.Data);
                        output_logger.AppendLine(e.Data);
                    }
                }
            };
            process.ErrorDataReceived += (sender, e) =>
            {
                if (null != e.Data)
                {
                    lock (logger_lock)
                    {
                        script_errors.AppendLine(e.Data);
                        errors_logger.AppendLine(e.Data);
                    }
                }
            };
            // The output boxes are filled once the script is over, from the calling thread, so
            // that a script run from the UI thread (zip_files) cannot wait on it.
            MethodInvoker show_script_output = delegate
            {
                lock (logger_lock)
                {
                    stdOutRichTextBox.AppendText(script_output.ToString());
                    stdErrRichTextBox.AppendText(script_errors.ToString());
                }
            };

            process.Start();
            processId = process.Id;
            processStarted = DateTime.Now;
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            if (!process.WaitForExit(timeout_ms))
            {
                try
                {
                    process.Kill();
                }
                catch { }
                append_on_ui_thread(show_script_output);
                DisplayErrMsgAndScroll(script + " timed out after " + timeout_ms / 1000 + " s", true, true);
                return RC.SCRIPT_TIMEOUT;
            }
            // Waits for the last lines of both streams as well.
            process.WaitForExit();
            append_on_ui_thread(show_script_output);

            if (Enum.IsDefined(typeof(RC), process.ExitCode))
            {
                return (RC)process.ExitCode;
            }
            return RC.SCRIPT_ERROR_UNKNOWN;
        }

        /// <summary>
        /// The number in the box, limited to min..max; text that is not a number gives min.
        /// </summary>
        private int getTextBoxInt(TextBox box, int min, int max)
        {
            int value;
            if (!Int32.TryParse(box.Text, out value))
            {
                return min;
            }
            return Math.Max(min, Math.Min(max, value));
        }

        /// <summary>
        /// Runs on a timer thread and only touches the log box through BeginInvoke. Each tick is
        /// one-shot and re-arms itself, so ticks never overlap.
        /// </summary>
        void _timer_Tick()
        {
            try
            {
                Process[] local_process_list = Process.GetProcesses();

                foreach (Process tmp in local_process_list)
                {
                    // A red "+" is drawn only while the tracked process still exists and
                    // processStarted has not been set to MaxValue.
                    if (tmp.Id == processId)
                    {
                        if (processStarted != DateTime.MaxValue)
                        {
                            try
                            {
                                MethodInvoker methodInvoker = delegate
                                {
                                    System.Drawing.Color savecolor = this.rtbLog.SelectionColor;
                                    this.rtbLog.SelectionColor = System.Drawing.Color.Red;
                                    this.rtbLog.AppendText("+");
                                    this.rtbLog.SelectionColor = savecolor;
                                };
                                // BeginInvoke queues the append without blocking the timer thread.
                                // Exceptions are swallowed, which covers the form already being
                                // closed.
                                this.BeginInvoke(methodInvoker);
                            }
                            catch
                            {
                            }

                        }
                    }
                }
            }
            catch
            {
                // nothing seriously wrong here.
            }

            // Re-arms the timer for one more tick, including after ticks that threw, until the
            // finally block in UPGRADE_ALL disarms it and clears InUpgradeLoop.
            if (InUpgradeLoop)
            {
                _timer.Change(500, Timeout.Infinite);
            }
        }

        private void free_up_com_port()
        {
            if (com_Port.IsOpen)
            {
                com_Port.Close();
            }
        }

        private void hold_open_com_port()
        {
            // Any previously open port is closed first, so that only one port is held at a time.
            free_up_com_port();
            com_Port = new SerialPort();
            com_Port.PortName = COMPort;
            // The line settings are fixed at 115200 baud, 8 data bits, no parity, one stop bit, no
            // flow control.
            com_Port.BaudRate = 115200;
            com_Port.DataBits = 8;
            com_Port.StopBits = StopBits.One;
            com_Port.Parity = Parity.None;
            com_Port.Handshake = Handshake.None;

            com_Port.DataReceived += new SerialDataReceivedEventHandler(serialPort_DataReceived);
            // DTR and RTS are kept low when the port opens, so opening it does not drive those
            // lines on the attached device.
            com_Port.DtrEnable = false;
            com_Port.RtsEnable = false;

            try
            {
                // A failed open shows a message only. com_Port stays assigned but closed, and the
                // caller is not told.
                com_Port.Open();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private void comboComPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;

            try
            {
                // Selecting an entry opens that port immediately. This method also runs when code
                // sets SelectedIndex, as init_COM_Port and clear_COMPort do.
                COMPort = comboBox.Items[comboBox.SelectedIndex].ToString();

                // make sure we can open the port the operator wants.
                if (DISCONNECT_STR == COMPort)
                {
                    // close open port
                    COMPort = "";
                    // The Disconnect entry closes the port and clears the selection. It also
                    // forces the not-installing-bootloader option, because bootloader installation
                    // needs a port.
                    free_up_com_port();
                    // reset selection to none
                    comboBox.SelectedIndex = -1;
                    notInstallingBootloaderRadioButton.Checked = true;
                }
                else
                {
                    // Only real port names are saved as the default, never the Disconnect entry.
                    Properties.Settings.Default.ComPort = COMPort;
                    Properties.Settings.Default.Save();

                    // open selected port
                    hold_open_com_port();
                }
            }
            catch { }
        }

        private void init_COM_Port()
        {
            String port = Properties.Settings.Default.ComPort;

            populateComPorts();

            // Starts with no selection. The stored port is selected, and therefore opened, only if
            // it is still among the ports present now.
            comboComPort.SelectedIndex = -1;
            COMPort = "";
            for ( int i = 0; i < comboComPort.Items.Count; i++ )
            {
                if (port == comboComPort.GetItemText(comboComPort.Items[i]))
                {
                    comboComPort.SelectedIndex = i;
                    COMPort = port;
                    break;
                }
            }
        }

        private void populateComPorts()
        {
            try
            {
                string[] comPorts = SerialPort.GetPortNames();
                comboComPort.Items.Clear();
                // Disconnect is always the first entry, ahead of the current system ports.
                comboComPort.Items.Add(DISCONNECT_STR);
                comboComPort.Items.AddRange(comPorts);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        private void comboComPort_DropDown(object sender, EventArgs e)
        {
            // The list is rebuilt on each drop-down so ports plugged in after start-up show up.
            populateComPorts();
        }

        delegate void SerialPortRecieveCallbackDelegate();

        private void SerialPortRecieveCallback()
        {
            List<Byte> ReadBuffer = new List<Byte>();
            try
            {
                // Drains everything buffered so far. A burst is shown as one piece of text decoded
                // with the system default code page.
                while (com_Port.BytesToRead > 0)
                {
                    int readByte = com_Port.ReadByte();
                    if (-1 != readByte)
                    {
                        ReadBuffer.Add((byte)readByte);
                    }
                }

                serialRichTextBox.AppendText(System.Text.Encoding.Default.GetString(ReadBuffer.ToArray()));
                serialRichTextBox.ScrollToCaret();
            }
            catch { }
        }

        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // DataReceived fires on a worker thread, so the read and the text-box update are
                // queued to the UI thread. BeginInvoke does not wait for them, so closing the port
                // on the UI thread never waits on this handler. Exceptions during shutdown are
                // swallowed.
                this.BeginInvoke(new SerialPortRecieveCallbackDelegate(SerialPortRecieveCallback));
            }
            catch { }
        }


        // check if the folder can be written before allowing the user to do anything.
        private bool isFolderWritable(string folder)
        {
            try
            {
                // The probe file test.tmp is created and deleted in the folder itself. Any
                // exception, such as denied access, counts as not writable.
                StreamWriter w = new StreamWriter(folder + "\\test.tmp");
                w.Close();

                System.IO.File.Delete(folder + "\\test.tmp");

                return true;
            }
            catch { }
            return false;
        }

        private void workingFolderButton_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            folderBrowserDialog.Description = "Select Working Folder";
            folderBrowserDialog.ShowNewFolderButton = true;
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop;
            if (System.Windows.Forms.DialogResult.OK == folderBrowserDialog.ShowDialog())
            {
                Properties.Settings.Default.WorkingFolder = workingFolderTextBox.Text = folderBrowserDialog.SelectedPath;
                Properties.Settings.Default.Save();
            }
        }

        private bool checkWorkingFolder()
        {
            String path = workingFolderTextBox.Text;
            if (string.IsNullOrEmpty(path))
            {
                MessageBox.Show("Please select a Working Folder before continuing!");
                return false;
            }
            else if (0 == path.IndexOf(@"\\"))
            {
                MessageBox.Show("A Working Folder can not be specified with a network path!");
                return false;
            }
            else
            {
                DirectoryInfo dI = new DirectoryInfo(path);
                if (!dI.Exists)
                {
                    MessageBox.Show("Specified Working Folder does not exist on this file system!");
                    return false;
                }
                else if (!isFolderWritable(path))
                {
                    MessageBox.Show("Selected Working Folder is Read-Only!");
                    return false;
                }
            }

            // workingFolder is only set after all of these checks pass.
            workingFolder = path;
            return true;
        }

        // NOTES: Here is where the Upgrade begins.
        //        All of the Operations are Imperative linear in this description,
        //        because that's exactly what this software is.  The Upgrade immediately
        //        begins once the "go" is issued.  The rest are the operations in order.

        private void copy_over(string  filename)
        {
             // basic
            File.Copy(Path.Combine(sourceFolder, filename), Path.Combine(workingFolder, filename), true);
        }

        private void cleanup(ref System.IO.FileInfo fI)
        {
                // Execute post process code
            if (fI.Exists)
            {
                    try
                    {
                        fI.Delete();
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.Message);
                    }
                }
        }

        private void cleanup_working_folder()
        {
            System.IO.FileInfo workingInfo, sourceInfo;

            // Execute post process code
            for (int i = copiedFiles.Count-1; i >= 0; i--)
            {
                workingInfo = new FileInfo(copiedFiles[i][0]);
                sourceInfo = new FileInfo(copiedFiles[i][1]);
                if ( !isSameFile( ref workingInfo, ref sourceInfo))
                {
                    cleanup(ref workingInfo);
                    copiedFiles.Remove(copiedFiles[i]);
                }
            }
        }

        private bool isSameFile(ref FileInfo workingInfo, ref FileInfo sourceInfo)
        {
            // Both files must exist and have equal creation times. The working copy's access time
            // is then set to now, and both are re-read, before the access times are compared.
            if (workingInfo.Exists && sourceInfo.Exists)
            {
                if (workingInfo.CreationTimeUtc.Equals(sourceInfo.CreationTimeUtc))
                {
                    workingInfo.LastAccessTimeUtc = DateTime.UtcNow;
                    workingInfo.Refresh();
                    sourceInfo.Refresh();
                    if (workingInfo.LastAccessTimeUtc.Equals(sourceInfo.LastAccessTimeUtc))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool copy_over_upgrade_files()
        {
            FileInfo fIWorkingCopy = new System.IO.FileInfo(Form1.ConfigFileName);
            FileInfo fISourceFile = new System.IO.FileInfo(workingFolder + "\\" + sourceFile);

            // When the selected config file is already the same file as its working-folder copy,
            // nothing is copied again.
            if (isSameFile(ref fIWorkingCopy, ref fISourceFile))
            {
                return true;
            }

            // Stale copies from an earlier selection are removed before the new set is copied.
            cleanup_working_folder();
            try
            {
                if (hasBootloader)
                {
                    copy_over(Bootloader);
                    // Each copy is recorded as a pair of working path and source path, so
                    // cleanup_working_folder can compare and delete it later.
                    copiedFiles.Add(new string[]{ workingFolder + "\\" + Bootloader, sourceFolder + "\\" + Bootloader });

                }
                if (hasFirmware)
                {
                    copy_over(Firmware);
                    copiedFiles.Add(new string[] { workingFolder + "\\" + Firmware, sourceFolder + "\\" + Firmware });

                }
                if (hasFPGA)
                {
                    copy_over(FPGA);
                    copiedFiles.Add(new string[] { workingFolder + "\\" + FPGA, sourceFolder + "\\" + FPGA });
                }
                if (hasDictTable)
                {
                    copy_over(DictTable);
                    copiedFiles.Add(new string[] { workingFolder + "\\" + DictTable, sourceFolder + "\\" + DictTable });
                }
                if (hasInitTable)
                {
                    copy_over(InitTable);
                    copiedFiles.Add(new string[] { workingFolder + "\\" + InitTable, sourceFolder + "\\" + InitTable });
                }
                if (hasClobber)
                {
                    copy_over(Clobber);
                    copiedFiles.Add(new string[] { workingFolder + "\\" + Clobber, sourceFolder + "\\" + Clobber });
                }
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
                return false;
            }
            return true;
        }

        private void butGo_Click(object sender, EventArgs e)
        {
            // A COM port is only required when the bootloader is installed over serial; the other
            // steps use the network.
            if (installingBootloaderRadioButton.Checked)
            {
                if(string.IsNullOrEmpty(COMPort))
                {
                    MessageBox.Show("Please select COM Port!");
                    return;
                }
            }

            start_upgrade_thread();
        }


        private void butSelectConfig_Click(object sender, EventArgs e)
        {

            if (!checkWorkingFolder())
            {
                return;
            }

            if (openFileConfig.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    Form1.ConfigFileName = openFileConfig.FileName;

                    if (Directory.Exists(Path.GetDirectoryName(ConfigFileName)))
                    {
                        sourceFolder = Path.GetDirectoryName(ConfigFileName);
                        sourceFile = Path.GetFileName(ConfigFileName);
                    }

                    // A true result from VerifyUpgradeSuite stops here before anything is copied,
                    // and Go stays disabled.
                    if ( VerifyUpgradeSuite() )
                    {
                        return; // ok, I'll let the user take a look to see what's wrong ... 
                    }

                    if (!copy_over_upgrade_files())
                    {
                        // maneuver around where we could not copy files into the Working Folder ... 
                        return; // ok, I'll let the user take a look to see what's wrong ... 
                    }

                    rtbLog.Clear();
                    // Go becomes available only after the suite has been checked and its files
                    // copied into the working folder.
                    goButton.Enabled = true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads the suite file, an XML element Suite with the attributes Major, Minor and Revision
        /// and an optional element per file, and checks that each named file is beside it.
        /// Returns true when there is a problem, which is shown in the log.
        /// </summary>
        private bool VerifyUpgradeSuite()
        {
            try
            {
                XElement suite = XDocument.Load(ConfigFileName).Root;
                SuiteMajor = (string)suite.Attribute("Major");
                SuiteMinor = (string)suite.Attribute("Minor");
                SuiteRevision = (string)suite.Attribute("Revision");
                Bootloader = suite_file(suite, "Bootloader", out hasBootloader);
                Firmware = suite_file(suite, "Firmware", out hasFirmware);
                FPGA = suite_file(suite, "FPGA", out hasFPGA);
                DictTable = suite_file(suite, "DictTable", out hasDictTable);
                InitTable = suite_file(suite, "InitTable", out hasInitTable);
                Clobber = suite_file(suite, "Clobber", out hasClobber);
            }
            catch (Exception e)
            {
                upgrade_message = "Unable to read the suite file " + ConfigFileName + ": " + e.Message;
                DisplayErrMsgAndScroll(upgrade_message, true, true);
                return true;
            }

            DisplayLogMsgAndScroll(String.Format("Software Suite Version:{0}.{1}.{2} from {3}", SuiteMajor, SuiteMinor, SuiteRevision, ConfigFileName), true, true);
            foreach (string name in new string[] { Bootloader, Firmware, FPGA, DictTable, InitTable, Clobber })
            {
                if (null != name)
                {
                    if (!File.Exists(Path.Combine(sourceFolder, name)))
                    {
                        upgrade_message = "File <" + name + "> of the suite not found in " + sourceFolder;
                        DisplayErrMsgAndScroll(upgrade_message, true, true);
                        return true;
                    }
                    DisplayLogMsgAndScroll("  " + name, false, true);
                }
            }
            return false;
        }

        private string suite_file(XElement suite, string element, out bool present)
        {
            XElement e = suite.Element(element);
            present = (null != e);
            return present ? e.Value.Trim() : null;
        }

        void start_upgrade_thread()
        {
            rtbLog.Clear();
            // Set here as well, so that the timer's first tick already sees the run in progress.
            InUpgradeLoop = true;
            // Upgrade work runs off the UI thread so the form stays responsive and the serial
            // output keeps updating.
            _thread = new Thread(UPGRADE_ALL);
            // The timer is assigned disarmed, then armed with the due time 0 and an infinite
            // period, which fires once at once; each tick then re-arms itself. So both the tick
            // and the finally block of the thread, started only after this, use this run's timer.
            _timer = new System.Threading.Timer((_) => _timer_Tick(), null, Timeout.Infinite, Timeout.Infinite);
            _timer.Change(0, Timeout.Infinite);
            _thread.Start();
        }

        private void clearErrButton_Click(object sender, EventArgs e)
        {
            if (sender == clearErrButton)
                stdErrRichTextBox.Text = "";
            else if (sender == clearOutButton)
                stdOutRichTextBox.Text = "";
        }

        private void cull_logs()
        {
            DirectoryInfo dI = new DirectoryInfo(workingFolder);
            if (dI.Exists)
            {
                FileInfo[] fI = dI.GetFiles("std_*.txt");
                foreach (FileInfo tmp in fI)
                {
                    if (tmp.Exists)
                    {
                        DateTime dT = tmp.CreationTimeUtc;
                        // Files matching std_*.txt are deleted once they are more than 7 days past
                        // their creation time.
                        dT = dT.AddDays(7);
                        if (-1 == dT.CompareTo(DateTime.UtcNow))
                        {
                            tmp.Delete();
                        }
                    }
                }

            }
        }
        private void archive_log_files()
        {
            // Nothing is archived before a working folder has been chosen.
            if (null != workingFolder)
            {
                try
                {
                    FileInfo fI = new FileInfo(workingFolder + standard_out_log_name);
                    if (fI.Exists)
                    {
                        write_logfile(fI);
                    }

                    fI = new FileInfo(workingFolder + standard_err_log_name);
                    if (fI.Exists)
                    {
                        write_logfile(fI);
                    }

                    cull_logs();
                }
                catch (Exception e)
                {
                    MessageBox.Show(e.Message);
                }

            }
        }

        private void setHTTP_TextBoxsReadonly(bool b)
        {
            initUploadAttemptsTextBox.ReadOnly = b;
            initUploadTimeoutTextBox.ReadOnly = b;
            dictUploadAttemptsTextBox.ReadOnly = b;
            dictUploadTimeoutTextBox.ReadOnly = b;
            fwUploadAttemptsTextBox.ReadOnly = b;
            fwUploadTimeoutTextBox.ReadOnly = b;
            fpgaUploadAttemptsTextBox.ReadOnly = b;
            fpgaUploadTimeoutTextBox.ReadOnly = b;
        }

        private void clear_COMPort()
        {
            // Find the Disconnect and select it,
            // essentially clears COM Port selection.
            for (int i = 0; i < comboComPort.Items.Count; i++)
            {
                if (DISCONNECT_STR == comboComPort.GetItemText(comboComPort.Items[i]))
                {
                    comboComPort.SelectedIndex = i;
                    break;
                }
            }
        }

        private void bootloader_RadioButtons_CheckedChanged(object sender, EventArgs e)
        {
            if (notInstallingBootloaderRadioButton.Checked)
            {
                // Erase options are hidden and unchecked whenever the bootloader is not being
                // installed, so no stale choice carries into a later run.
                eraseFlashCheckBox.Visible = false;
                eraseAppCheckBox.Visible = false;
                eraseFlashCheckBox.Checked = false;
                eraseAppCheckBox.Checked = false;

                clear_COMPort();
            }
            else
            {
                // The erase options are offered only in engineering mode.
                if (loggedIn())
                {
                    eraseFlashCheckBox.Visible = true;
                    eraseAppCheckBox.Visible = true;
                }

                init_COM_Port();
            }
        }

        private void upgradeDriverCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cBox = (CheckBox)sender;
            if (cBox.Checked)
            {
                driverIPLabel.Enabled = true;
                driverNetworkTextBox.Enabled = true;
                driverHostTextBox.Enabled = true;
                driverHostTextBox.ReadOnly = false;
                bootLoaderGroupBox.Enabled = false;
                // Driver upgrade disables the bootloader group and forces not-installing, so no
                // bootloader is sent over serial during a driver upgrade.
                notInstallingBootloaderRadioButton.Checked = true;
                ipAddressLabel.Text = "Driver IP";
                overridePartNumberCheckBox.Checked = false;
                overridePartNumberCheckBox.Visible = false;
            }
            else
            {
                driverIPLabel.Enabled = false;
                driverNetworkTextBox.Enabled = false;
                driverHostTextBox.Enabled = false;
                driverHostTextBox.ReadOnly = true;
                bootLoaderGroupBox.Enabled = true;
                ipAddressLabel.Text = "IP Address";
                if (loggedIn())
                {
                    overridePartNumberCheckBox.Visible = true;
                    overridePartNumberCheckBox.Enabled = true;
                }
            }
        }

        private void eraseFlashCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cBox = (CheckBox)sender;
            if (cBox.Checked)
            {
                if (notInstallingBootloaderRadioButton.Checked)
                {
                    // Erase flash cannot stay checked unless the bootloader is being installed.
                    cBox.Checked = false;
                }
            }
        }

        /// <summary>
        /// Sets Bold parameter of a given Font
        /// </summary>
        /// <param name="original">Source Font</param>
        /// <param name="bold">Control Variable</param>
        /// <returns>Changed Font</returns>
        private static Font SetBoldStyle(Font original, bool bold)
        {
            FontStyle style = original.Style;
            if (bold)
            {
                // Only the Bold flag changes; italic, underline and the other style flags are
                // kept.
                style |= FontStyle.Bold;
            }
            else
            {
                style &= ~FontStyle.Bold;
            }

            // Returns a new Font object and leaves the original unchanged.
            return new Font(original, style);
        }

        #region Main Menu Stuff

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AboutUpgrader ab = new AboutUpgrader();
            ab.Show();
        }

        private void zipButton_Click(object sender, EventArgs e)
        {
            if (!checkWorkingFolder())
            {
                return;
            }

            // note, that this script is in package
            GetOutputFromBatchFile(60000, ScriptdPath, "zip_files.bat", "");
        }

        private void overridePartNumberCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            CheckBox cBox = (CheckBox)sender;
            if (cBox.Checked)
            {
                // The part-number override always sets do-not-preserve, to match the settings
                // reset it triggers in UPGRADE_ALL.
                doNotPreserveRadioButton.Checked = true;
            }
        }

        #endregion

        private bool loggedIn()
        {
            return Mode.ENGINEERING_MODE == currentMode;
        }

        private bool login()
        {
            if (!loggedIn())
            {
                // Cleared before the dialog so a password from an earlier attempt cannot pass this
                // check.
                pw = "";
                PasswordForm pf = new PasswordForm();
                pf.StartPosition = FormStartPosition.CenterParent;
                if (DialogResult.OK != pf.ShowDialog())
                {
                    return false;
                }

                // Cancelling the dialog or giving a different value leaves the mode unchanged.
                if (pw != "ENGINEERING_PASSWORD_PLACEHOLDER")
                {
                    return false;
                }
            }

            // Already being in engineering mode counts as logged in, with no prompt.
            return true;
        }

        private void modeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ToolStripMenuItem m = (ToolStripMenuItem)sender;
            if (m == initialInstalationToolStripMenuItem)
            {
                currentMode = Mode.INITIAL_INSTALLATION_MODE;
            }
            else if (m == upgradeToolStripMenuItem)
            {
                currentMode = Mode.UPGRADE_MODE;
            }
            else if (m == driverUpgradeToolStripMenuItem)
            {
                currentMode = Mode.DRIVER_UPGRADE_MODE;
            }
            else if (m == engineeringModeToolStripMenuItem)
            {
                if (login())
                {
                    currentMode = Mode.ENGINEERING_MODE;
                }
            }
            // The mode is saved and applied even when login failed; in that case the previous mode
            // is simply reapplied.
            Properties.Settings.Default.CurrentMode = (int)currentMode;
            Properties.Settings.Default.Save();
            setMode();
        }

        private void setInitialInstallationMode()
        {
            initialInstalationToolStripMenuItem.Font = SetBoldStyle(initialInstalationToolStripMenuItem.Font, true);
            upgradeToolStripMenuItem.Font = SetBoldStyle(upgradeToolStripMenuItem.Font, false);
            driverUpgradeToolStripMenuItem.Font = SetBoldStyle(driverUpgradeToolStripMenuItem.Font, false);
            engineeringModeToolStripMenuItem.Font = SetBoldStyle(engineeringModeToolStripMenuItem.Font, false);
            setDriverUpgradeModeOff();
            setEngineeringModeOff();
            // Initial installation always resets settings and installs the bootloader, because the
            // device has no usable settings or network address yet.
            doNotPreserveRadioButton.Checked = true;
            // we don't want to give the user the option to access the HTTP interface, yet, because we don't have the mac address
            installingBootloaderRadioButton.Checked = true;
        }

        private void setUpgradeMode()
        {
            initialInstalationToolStripMenuItem.Font = SetBoldStyle(initialInstalationToolStripMenuItem.Font, false);
            upgradeToolStripMenuItem.Font = SetBoldStyle(upgradeToolStripMenuItem.Font, true);
            driverUpgradeToolStripMenuItem.Font = SetBoldStyle(driverUpgradeToolStripMenuItem.Font, false);
            engineeringModeToolStripMenuItem.Font = SetBoldStyle(engineeringModeToolStripMenuItem.Font, false);
            setDriverUpgradeModeOff();
            setEngineeringModeOff();
            // Upgrade mode defaults to keeping the device settings and to not using the serial
            // bootloader.
            preserveInitFileRadioButton.Checked = true;
            notInstallingBootloaderRadioButton.Checked = true;
        }

        private void setDriverUpgradeModeOff()
        {
            driverIPLabel.Visible = false;
            driverNetworkTextBox.Visible = false;
            driverHostTextBox.Visible = false;
            upgradeDriverCheckBox.Visible = false;
            // Unchecking here also runs upgradeDriverCheckBox_CheckedChanged, which re-enables the
            // bootloader group.
            upgradeDriverCheckBox.Checked = false;
        }

        private void setDriverUpgradeModeON()
        {
            driverIPLabel.Visible = true;
            driverNetworkTextBox.Visible = true;
            driverHostTextBox.Visible = true;
            upgradeDriverCheckBox.Visible = true;
            // Driver upgrades always start with settings preserved.
            preserveInitFileRadioButton.Checked = true;
        }

        private void setDriverUpgradeMode()
        {
            initialInstalationToolStripMenuItem.Font = SetBoldStyle(initialInstalationToolStripMenuItem.Font, false);
            upgradeToolStripMenuItem.Font = SetBoldStyle(upgradeToolStripMenuItem.Font, false);
            driverUpgradeToolStripMenuItem.Font = SetBoldStyle(driverUpgradeToolStripMenuItem.Font, true);
            engineeringModeToolStripMenuItem.Font = SetBoldStyle(engineeringModeToolStripMenuItem.Font, false);
            setEngineeringModeOff();
            setDriverUpgradeModeON();
            // we still want to know where the HTTP interface is, because we don't have the driver going.
            upgradeDriverCheckBox.Checked = true;
        }

        private void setEngineeringModeOff()
        {
            eraseFlashCheckBox.Visible = false;
            eraseFlashCheckBox.Checked = false;

            eraseAppCheckBox.Visible = false;
            eraseAppCheckBox.Checked = false;

            forceNetworkCheckBox.Visible = false;
            forceNetworkCheckBox.Checked = false;

            overridePartNumberCheckBox.Visible = false;
            overridePartNumberCheckBox.Checked = false;

            // Outside engineering mode the upload attempt and timeout fields are read-only.
            setHTTP_TextBoxsReadonly(true);
        }

        private void setEngineeringModeOn()
        {
            setDriverUpgradeModeON();
            // Engineering mode shows the driver controls but leaves the driver upgrade unchecked,
            // so the device is upgraded through its normal HTTP interface.
            upgradeDriverCheckBox.Checked = false;
            if (installingBootloaderRadioButton.Checked)
            {
                eraseFlashCheckBox.Visible = true;
                eraseAppCheckBox.Visible = true;
            }

            forceNetworkCheckBox.Visible = true;
            overridePartNumberCheckBox.Visible = true;
            setHTTP_TextBoxsReadonly(false);
        }

        private void setEngineeringMode()
        {
            initialInstalationToolStripMenuItem.Font = SetBoldStyle(initialInstalationToolStripMenuItem.Font, false);
            upgradeToolStripMenuItem.Font = SetBoldStyle(upgradeToolStripMenuItem.Font, false);
            driverUpgradeToolStripMenuItem.Font = SetBoldStyle(driverUpgradeToolStripMenuItem.Font, false);
            engineeringModeToolStripMenuItem.Font = SetBoldStyle(engineeringModeToolStripMenuItem.Font, true);
            // we will always want to access the HTTP interface, this will assume an already installed system
            setEngineeringModeOn();
        }
    }
}
