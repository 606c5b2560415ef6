/*
 * Makes the WPF application run with administrator rights. At startup it checks whether the
 * current Windows identity is in the Administrators role. If it is not, it asks the shell to start
 * the same executable elevated and ends this process with exit code 0, so only the elevated copy
 * goes on to show any window.
 */
using System;
using System.Diagnostics;
using System.Security.Principal;
using System.Windows;

namespace ZeroOut
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            if (!IsRunningAsAdministrator())
            {
                try
                {
                    string exePath = Environment.ProcessPath ?? Process.GetCurrentProcess().MainModule?.FileName;

                    if (!string.IsNullOrEmpty(exePath))
                    {
                        ProcessStartInfo startInfo = new ProcessStartInfo
                        {
                            FileName = exePath,
                            UseShellExecute = true,
                            Verb = "runas"
                        };
                        Process.Start(startInfo);
                    }
                }
                catch { }
                // Exit runs whether or not the relaunch started, so a declined elevation prompt or
                // an empty path still ends this instance silently.
                Environment.Exit(0);
                return;
            }
            base.OnStartup(e);
        }

        private static bool IsRunningAsAdministrator()
        {
            using (WindowsIdentity identity = WindowsIdentity.GetCurrent())
            {
                WindowsPrincipal principal = new WindowsPrincipal(identity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }
    }
}
