/*
 * Looks for another process with the same process name as the current one. If it finds one, it
 * restores that process's main window when it is minimized, brings it to the foreground and
 * returns true; otherwise it returns false. User32Api holds the Win32 imports these steps call.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace com.SIMDispatcher.Client.Wpf.Helpers;

public sealed class SingleInstance
{
    public static bool AlreadyRunning()
    {
        bool running = false;

        var current = Process.GetCurrentProcess();

        foreach (var process in Process.GetProcesses())
        {
            // Comparing by Id keeps the current process from matching itself.
            if (process.Id != current.Id)
            {
                if (process.ProcessName.Equals(current.ProcessName))
                {
                    running = true;
                    var hWnd = process.MainWindowHandle;

                    if (User32Api.IsIconic(hWnd))
                    {
                        User32Api.ShowWindow(hWnd, User32Api.SwRestore);
                    }

                    User32Api.SetForegroundWindow(hWnd);
                    // Only the first matching process is activated.
                    break;
                }
            }
        }
        return running;
    }

}

public class User32Api
{
    /// <summary>
    /// Command value passed to ShowWindow to restore a minimized window.
    /// </summary>
    public const int SwRestore = 9;

    [System.Runtime.InteropServices.DllImport("User32.dll")]
    public static extern bool IsIconic(IntPtr hWnd);

    [System.Runtime.InteropServices.DllImport("User32.dll")]
    public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

    [System.Runtime.InteropServices.DllImport("User32.dll")]
    public static extern bool SetForegroundWindow(IntPtr hWnd);
}
