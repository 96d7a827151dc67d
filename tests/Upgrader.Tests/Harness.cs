/*
 * Lets tests drive the application's main window through reflection, alongside a separately
 * started board process and a generated upgrade suite. Window and Suite each create a fresh
 * temporary folder and delete it on Dispose; Board kills its process on Dispose. Window writes the
 * process-wide Settings.Default, so the assembly attribute turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DalteVel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Upgrader.Tests
{
    /// <summary>
    /// The real main window, shown, with its private members reached by reflection. The board's
    /// fixed addresses point at loopback addresses where nothing listens.
    /// </summary>
    sealed class Window : IDisposable
    {
        /// <summary>
        /// Covers public and private, instance and static members, so Get, Set and Call can reach
        /// private members of Form1.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Fetched by reflection because the Settings class is internal to the application
        /// assembly. It is the same object that Settings.Default returns there.
        /// </summary>
        public static readonly ApplicationSettingsBase Settings = (ApplicationSettingsBase)typeof(Form1).Assembly
            .GetType("DalteVel.Properties.Settings").GetProperty("Default").GetValue(null);
        public readonly Form1 Form;
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "upgrader_" + Guid.NewGuid().ToString("N"));

        public Window(int mode = 1)
        {
            // Written before the form is built. The two application-scoped entries have no setter
            // but can still be changed in memory through the indexer.
            Settings["DefaultBootloaderIP"] = "127.0.0.254";
            Settings["CanonicalDefaultIP"] = "127.0.0.253";
            Settings["CurrentMode"] = mode;
            Settings["WorkingFolder"] = Folder;
            // A stored port would be opened at start: never the machine's own serial ports.
            Settings["ComPort"] = "";
            Directory.CreateDirectory(Folder);
            // Passes no arguments, as when the program starts without a suite file. Show plus
            // DoEvents lets the form's load handlers run before the test continues.
            Form = new Form1(new string[0]);
            Form.Show();
            Application.DoEvents();
        }

        public T Get<T>(string name)
        {
            FieldInfo f = typeof(Form1).GetField(name, Any);
            // Falls back to a property when no field has the name. If neither exists, GetProperty
            // returns null and the call throws.
            return (T)(f != null ? f.GetValue(Form) : typeof(Form1).GetProperty(name, Any).GetValue(Form));
        }

        public void Set(string name, object value)
        {
            FieldInfo f = typeof(Form1).GetField(name, Any);
            // Enum.ToObject turns a plain number, such as 1, into the field's enum type, which
            // SetValue would otherwise reject for an enum field.
            f.SetValue(Form, f.FieldType.IsEnum ? Enum.ToObject(f.FieldType, value) : value);
        }

        public object Call(string name, params object[] args)
        {
            return typeof(Form1).GetMethod(name, Any).Invoke(Form, args);
        }

        /// <summary>
        /// Pumps pending messages first, so that queued updates reach the log box before its text
        /// is read.
        /// </summary>
        public string Log { get { Application.DoEvents(); return Get<RichTextBox>("rtbLog").Text; } }

        /// <summary>Selects the suite file as butSelectConfig_Click does after its dialog.</summary>
        public bool SelectSuite(string suiteFile)
        {
            Assert.True((bool)Call("checkWorkingFolder"));
            Set("ConfigFileName", suiteFile);
            Set("sourceFolder", Path.GetDirectoryName(suiteFile));
            Set("sourceFile", Path.GetFileName(suiteFile));
            // Succeeds only when VerifyUpgradeSuite returns false and the copy returns true.
            // Short-circuiting skips copy_over_upgrade_files when verification returns true.
            return !(bool)Call("VerifyUpgradeSuite") && (bool)Call("copy_over_upgrade_files");
        }

        /// <summary>
        /// Starts the upgrade as Go does and pumps the window until it is over. A message box
        /// that the upgrade shows is answered with OK, and its text kept in Messages.
        /// </summary>
        public void RunUpgrade(string address)
        {
            Get<TextBox>("ipAddressCtrl").Text = address;
            Call("start_upgrade_thread");
            Thread worker = Get<Thread>("_thread");
            while (worker.IsAlive)
            {
                Application.DoEvents();
                // ToArray copies the list of open forms, so the loop does not enumerate
                // Application.OpenForms while it may change.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                {
                    Messages.Add((string)box.GetType().GetField("msgbox_text", Any).GetValue(box));
                    // BeginInvoke queues the click on the thread that owns the box instead of
                    // clicking directly from this loop.
                    box.BeginInvoke((MethodInvoker)(() => box.AcceptButton.PerformClick()));
                }
                Thread.Sleep(20);
            }
            Application.DoEvents();
        }

        public readonly List<string> Messages = new List<string>();

        public void Dispose()
        {
            Form.Close();
            Form.Dispose();
            Directory.Delete(Folder, true);
        }

        public static string Root
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up from the test binaries' folder to the first folder that holds
                // stubs/device.py. If none does, GetDirectoryName eventually returns null and
                // Path.Combine throws.
                while (!File.Exists(Path.Combine(dir, "stubs", "device.py")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                return dir;
            }
        }

        public static string Data(string name)
        {
            return Path.Combine(Root, "tests", "Upgrader.Tests", "Data", name);
        }
    }

    /// <summary>The board stand-in, stubs/device.py, on a loopback address.</summary>
    sealed class Board : IDisposable
    {
        public readonly string Address;
        readonly Process process;

        public Board(string address, params string[] options)
        {
            Address = address;
            process = Process.Start(new ProcessStartInfo("python3",
                "\"" + Path.Combine(Window.Root, "stubs", "device.py") + "\" --address " + address + " " + string.Join(" ", options))
            { UseShellExecute = false });
            // A blank board (--isp) answers on its serial port only, until it is flashed.
            int isp = Array.IndexOf(options, "--isp");
            // Polls up to 100 times, 100 ms apart, for roughly ten seconds. A board started
            // without --isp is ready once port 80 accepts a connection; one started with it is
            // ready once the file named after --isp exists.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    if (isp < 0)
                    {
                        new TcpClient(address, 80).Close();
                        return;
                    }
                    if (File.Exists(options[isp + 1]))
                    {
                        return;
                    }
                }
                catch (SocketException)
                {
                }
                Thread.Sleep(100);
            }
            throw new TimeoutException("board stand-in did not start on " + address);
        }

        public string State
        {
            get
            {
                // Clearing the proxy sends the request to the loopback address directly.
                WebClient client = new WebClient();
                client.Proxy = null;
                return client.DownloadString("http://" + Address + "/state");
            }
        }

        public void Dispose()
        {
            // WaitForExit makes sure the process has ended before Dispose returns.
            process.Kill();
            process.WaitForExit();
        }
    }

    /// <summary>A suite in a folder of its own: firmware, FPGA image, dictionary, init table, clobber list.</summary>
    sealed class Suite : IDisposable
    {
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "suite_" + Guid.NewGuid().ToString("N"));
        public string File { get { return Path.Combine(Folder, "suite.xml"); } }

        /// <summary>
        /// Writes into the new folder every file that the suite XML names. boot.bin and its
        /// Bootloader element appear only when bootloader bytes are given.
        /// </summary>
        public Suite(string init, string clobber = "[{name:brightness}]", byte[] bootloader = null)
        {
            Directory.CreateDirectory(Folder);
            if (bootloader != null)
            {
                System.IO.File.WriteAllBytes(Path.Combine(Folder, "boot.bin"), bootloader);
            }
            System.IO.File.Copy(Window.Data("firmware_314.bin"), Path.Combine(Folder, "fw.bin"));
            System.IO.File.WriteAllBytes(Path.Combine(Folder, "fpga.bit"), new byte[3000]);
            System.IO.File.WriteAllText(Path.Combine(Folder, "dict.txt"), "dictionary 2.1\n");
            System.IO.File.WriteAllText(Path.Combine(Folder, "init.txt"), init);
            System.IO.File.WriteAllText(Path.Combine(Folder, "clobber.txt"), clobber);
            System.IO.File.WriteAllText(File, "<Suite Major=\"2\" Minor=\"1\" Revision=\"5\">" + (bootloader != null ? "<Bootloader>boot.bin</Bootloader>" : "") + "<Firmware>fw.bin</Firmware>" +
                "<FPGA>fpga.bit</FPGA><DictTable>dict.txt</DictTable><InitTable>init.txt</InitTable><Clobber>clobber.txt</Clobber></Suite>");
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
        }
    }
}
