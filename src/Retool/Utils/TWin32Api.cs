/*
 * Declares the Win32 constants, callback type, native functions and DEVMODE layout the program
 * uses for low-level keyboard and mouse hooks, window focus and monitor DPI and display-mode
 * queries. Nothing here holds state; each member is a direct P/Invoke binding whose marshalling
 * attributes decide how arguments cross into user32, shcore or kernel32.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Retool.Utils
{
    /// <summary>
    /// Windows API declarations (user32, shcore, kernel32).
    /// </summary>
    public class TWin32Api
    {
        #region Hook
        /// <summary>
        /// Hook ids for SetWindowsHookEx: 13 installs a low-level keyboard hook and 14 a low-level
        /// mouse hook.
        /// </summary>
        public const int WH_KEYBOARD_LL = 13;
        public const int WH_MOUSE_LL = 14;
        /// <summary>
        /// Message ids a hook procedure receives in wParam; the SYS variants arrive when Alt is
        /// involved or F10 is pressed.
        /// </summary>
        public const int WM_KEYDOWN = 0x0100;
        public const int WM_KEYUP = 0x0101;
        public const int WM_SYSKEYDOWN = 0x0104;
        public const int WM_SYSKEYUP = 0x0105;
        public const int WM_MOUSEMOVE = 0x0200;

        /// <summary>
        /// The hook procedure's signature; the delegate passed to SetWindowsHookEx must stay
        /// referenced for as long as the hook is installed, or the garbage collector can free it
        /// while Windows still calls it.
        /// </summary>
        public delegate IntPtr LowLevelHookProc(int nCode, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// Returns the hook handle, or IntPtr.Zero on failure with the reason readable through
        /// Marshal.GetLastWin32Error because SetLastError is set.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowsHookEx(int idHook, LowLevelHookProc lpfn, IntPtr hMod, uint dwThreadId);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool UnhookWindowsHookEx(IntPtr hhk);

        /// <summary>
        /// A hook procedure passes each event on through this so later hooks still see it; when
        /// nCode is negative it must return this call's result without handling the event.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);

        // "kernel32" without ".dll": Mono's own dllmap sends kernel32.dll to its runtime.
        [DllImport("kernel32", SetLastError = true)]
        public static extern IntPtr GetModuleHandle(string? lpModuleName);
        #endregion

        #region Window
        /// <summary>
        /// Windows can refuse the focus change, in which case the result is false.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();
        #endregion

        #region Monitor
        /// <summary>
        /// System.Drawing.Point marshals by value as two ints, matching the native POINT layout;
        /// dwFlags chooses what is returned when the point lies on no monitor.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromPoint(Point pt, uint dwFlags);

        [DllImport("user32.dll")]
        public static extern IntPtr MonitorFromWindow(IntPtr hwnd, uint dwFlags);

        /// <summary>
        /// 0 (S_OK) on success.
        /// </summary>
        [DllImport("shcore.dll")]
        public static extern int GetDpiForMonitor(IntPtr hmonitor, int dpiType, out uint dpiX, out uint dpiY);

        /// <summary>
        /// Returns the system metric scaled for the given DPI, usually one read through
        /// GetDpiForMonitor.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetSystemMetricsForDpi(int nIndex, uint dpi);

        /// <summary>
        /// CharSet.Ansi binds the A export, so DEVMODE's strings marshal as single-byte text; a
        /// null deviceName means the current display.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnumDisplaySettings(string? deviceName, int modeNum, ref DEVMODE devMode);

        /// <summary>
        /// Laid out field by field to match the ANSI DEVMODE; dmSize must hold Marshal.SizeOf of
        /// this struct before the call, and only fields flagged in dmFields carry values
        /// afterwards.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct DEVMODE
        {
            /// <summary>
            /// Fixed 32-character inline buffer; longer names are cut to fit.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmDeviceName;
            public short dmSpecVersion;
            public short dmDriverVersion;
            public short dmSize;
            public short dmDriverExtra;
            public int dmFields;
            /// <summary>
            /// These four fields stand in the native union's display branch, so the printer-only
            /// fields sharing that memory are not declared.
            /// </summary>
            public int dmPositionX;
            public int dmPositionY;
            public int dmDisplayOrientation;
            public int dmDisplayFixedOutput;
            public short dmColor;
            public short dmDuplex;
            public short dmYResolution;
            public short dmTTOption;
            public short dmCollate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string dmFormName;
            public short dmLogPixels;
            public int dmBitsPerPel;
            /// <summary>
            /// The mode's width and height in pixels, the usual reason to call EnumDisplaySettings.
            /// </summary>
            public int dmPelsWidth;
            public int dmPelsHeight;
            public int dmDisplayFlags;
            public int dmDisplayFrequency;
            public int dmICMMethod;
            public int dmICMIntent;
            public int dmMediaType;
            public int dmDitherType;
            public int dmReserved1;
            public int dmReserved2;
            public int dmPanningWidth;
            public int dmPanningHeight;
        }
        #endregion
    }
}
