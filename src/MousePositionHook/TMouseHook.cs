/*
 * Turns low-level mouse hook callbacks into a MouseMoveEvent that carries the pointer's screen
 * coordinates. The base class installs the hook and calls HookEvent for each message. HookEvent
 * keeps only move messages and reads the point from the hook struct.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Retool.Utils;

namespace MousePositionHook
{
    public class MouseEventArg : EventArgs
    {
        public MouseEventArg(Point point) { Point = point; }
        public Point Point { get; }
    }

    /// <summary>
    /// Low-level mouse hook (WH_MOUSE_LL): the pointer's screen position on each move.
    /// </summary>
    public class TMouseHook : TLowLevelHook
    {
        public event EventHandler<MouseEventArg>? MouseMoveEvent;

        public TMouseHook() : base(TWin32Api.WH_MOUSE_LL) { }

        protected override void HookEvent(int msg, IntPtr lParam)
        {
            // Button, wheel and other mouse messages are dropped here, so subscribers only ever
            // see moves.
            if (msg != TWin32Api.WM_MOUSEMOVE) return;
            // MSLLHOOKSTRUCT.pt
            MouseMoveEvent?.Invoke(this, new MouseEventArg(new Point(Marshal.ReadInt32(lParam), Marshal.ReadInt32(lParam, 4))));
        }
    }
}
