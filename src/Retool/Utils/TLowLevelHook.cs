using System;
using System.Threading;
using System.Windows.Forms;

namespace Retool.Utils
{
    /// <summary>
    /// A low-level Windows hook (WH_KEYBOARD_LL, WH_MOUSE_LL). HookEvent is called on the thread
    /// that called Hook(), as Windows does, whichever thread the hook procedure is called on.
    /// </summary>
    public abstract class TLowLevelHook
    {
        readonly int _HookId;
        IntPtr _HookPtr = IntPtr.Zero;
        TWin32Api.LowLevelHookProc? _HookProc;     // 参照を保持して GC から守る
        SynchronizationContext? _Context;

        protected TLowLevelHook(int hookId)
        {
            _HookId = hookId;
        }

        public void Hook()
        {
            if (_HookPtr != IntPtr.Zero) { return; }
            _Context = SynchronizationContext.Current ?? new WindowsFormsSynchronizationContext();
            _HookProc = HookProcedure;
            _HookPtr = TWin32Api.SetWindowsHookEx(_HookId, _HookProc, TWin32Api.GetModuleHandle(null), 0);
        }

        public void UnHook()
        {
            if (_HookPtr == IntPtr.Zero) { return; }
            TWin32Api.UnhookWindowsHookEx(_HookPtr);
            _HookPtr = IntPtr.Zero;
        }

        /// <summary>
        /// msg is the window message (WM_KEYDOWN, WM_MOUSEMOVE, ...), lParam the hook's struct.
        /// </summary>
        protected abstract void HookEvent(int msg, IntPtr lParam);

        IntPtr HookProcedure(int nCode, IntPtr wParam, IntPtr lParam)
        {
            try
            {
                if (nCode >= 0)
                {
                    _Context?.Send(_ => HookEvent(wParam.ToInt32(), lParam), null);
                }
            }
            catch (Exception ex)
            {
                TLogger.Append(GetType().Name + ".HookProcedure " + ex.Message, TLogger.TType.tError);
            }
            return TWin32Api.CallNextHookEx(_HookPtr, nCode, wParam, lParam);
        }
    }
}
