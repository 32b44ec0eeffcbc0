/*
 * Runs the form only when the process is already elevated; otherwise it relaunches its own
 * executable with the runas verb and exits.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows.Forms;
using static PTtestDemo.Form1;

namespace PTtestDemo
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var identity = WindowsIdentity.GetCurrent();
            var principal = new WindowsPrincipal(identity);

            if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                var pro = new ProcessStartInfo();
                // The runas verb is handled by the shell, so it takes effect only with
                // UseShellExecute set to true.
                pro.UseShellExecute = true;
                pro.WorkingDirectory = Environment.CurrentDirectory;
                pro.FileName = Application.ExecutablePath;
                pro.Verb = "runas";

                try
                {
                    // Declining the elevation prompt makes this throw; the empty catch swallows
                    // it, so Main ends without showing any form.
                    Process.Start(pro);
                }
                catch 
                {
                   
                }
            }

            else
            {
                Application.Run(new Form1());
            }

        }
    }
}
