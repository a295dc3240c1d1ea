/*
 * Starts the tray application as a single instance. If a mutex named after the app is already
 * held, it activates the running process and exits. Otherwise it creates the main observer, logs
 * the start and runs a message loop with no main form. That loop ends only when the observer's
 * quit request calls Application.Exit.
 */
using Reclipboard.Observers;
using Retool.Utils;
using System;
using System.Windows.Forms;

namespace Reclipboard
{
    internal static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// 二重起動の場合は、起動済みのアプリをアクティブにして終了する。
        /// </summary>
        [STAThread]
        static void Main()
        {
            using var mutex = TDuplicationExe.CreateMutex(TSystemUtils.GetAppName());
            // WaitOne(0) tests the mutex without blocking, and false means another instance owns
            // it. When CreateMutex returns null, the check is skipped and startup goes on.
            if (mutex != null && !mutex.WaitOne(0, false))
            {
                var process = TSystemUtils.GetProcessesByName(TSystemUtils.GetAppName());
                if (process != null) TDuplicationExe.AppActive(process);
                return;
            }
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var mainObserver = new TMainObserver();
            TLogger.Append(mainObserver._Setting.AppVerAndDotnetVerStr + " start", 1);
            mainObserver.OnQuitReq += (sender, e) =>
            {
                mainObserver.Close();
                Application.Exit();
            };
            // With no form passed, the loop keeps running until Application.Exit in the OnQuitReq
            // handler, which first closes the observer.
            Application.Run();
        }
    }
}
