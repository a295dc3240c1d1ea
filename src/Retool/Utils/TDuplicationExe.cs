/*
 * Provides two single-instance helpers: a named mutex that this process does not yet own, or null
 * if creating it throws, and activation of a running process by its id.
 */
using System;
using Microsoft.VisualBasic;
using System.Diagnostics;
using System.Threading;

namespace Retool.Utils
{
    public class TDuplicationExe
    {
        public static Mutex? CreateMutex(string name)
        {
            try
            {
                return new Mutex(false, name);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }
        public static void AppActive(Process process)
        {
            try
            {
                // Only a process that has a main window handle is activated; failures are printed,
                // not thrown.
                if (process.MainWindowHandle != IntPtr.Zero)
                {
                    Interaction.AppActivate(process.Id);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
    }
}
