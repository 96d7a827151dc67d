using System;
using System.Windows.Forms;

namespace DalteVel
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application. An argument names a suite file and starts
        /// batch mode.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1(args));
        }
    }
}
