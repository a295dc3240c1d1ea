/*
 * Turns low-level keyboard hook callbacks into KeyDownEvent and KeyUpEvent carrying the
 * virtual-key code. The base class installs the hook and calls HookEvent for each message.
 * HookEvent sorts each message into down or up.
 */
using System;
using System.Runtime.InteropServices;

namespace Retool.Utils
{
    /// <summary>
    /// Low-level keyboard hook (WH_KEYBOARD_LL): key down and up with the virtual-key code.
    /// </summary>
    public class TInterceptKeyboard : TLowLevelHook
    {
        public delegate void KeyEventHandler(object sender, TInterKeyEventArg e);

        public event KeyEventHandler? KeyDownEvent;
        public event KeyEventHandler? KeyUpEvent;

        public class TInterKeyEventArg : EventArgs
        {
            public TInterKeyEventArg(int keyCode) { KeyCode = keyCode; }
            /// <summary>
            /// Virtual-key code.
            /// </summary>
            public int KeyCode { get; }
        }

        public TInterceptKeyboard() : base(TWin32Api.WH_KEYBOARD_LL) { }

        /// <summary>
        /// Messages that are neither key down nor key up raise nothing.
        /// </summary>
        protected override void HookEvent(int msg, IntPtr lParam)
        {
            // vkCode is the struct's first field, so it is read at offset 0.
            var e = new TInterKeyEventArg(Marshal.ReadInt32(lParam));   // KBDLLHOOKSTRUCT.vkCode
            // The SYSKEY variants, sent while Alt is held or for F10, are treated as ordinary
            // presses so those keys still reach handlers.
            if (msg == TWin32Api.WM_KEYDOWN || msg == TWin32Api.WM_SYSKEYDOWN)
            {
                KeyDownEvent?.Invoke(this, e);
            }
            else if (msg == TWin32Api.WM_KEYUP || msg == TWin32Api.WM_SYSKEYUP)
            {
                KeyUpEvent?.Invoke(this, e);
            }
        }
    }
}
