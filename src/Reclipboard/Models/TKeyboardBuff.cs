/*
 * Tracks modifier keys from raw key codes sent with an up or down state, and detects a quick
 * double tap of Ctrl. Two Ctrl releases within 500 ms start a 100 ms WinForms timer, and its tick
 * raises OnCtlCtl. Escape raises OnEscapeKey. Shift, Alt and Win only update their flags and do
 * not break a pending pair.
 */
using System;
using System.Windows.Forms;
using Retool.Utils;

namespace Reclipboard.Models {

  public class TKeyboardBuff {

    public System.Drawing.Point _LastMousePoint { get; set; } = new ( 0, 0 );

    public event EventHandler? OnCtlCtl;

    public event EventHandler? OnEscapeKey;

    /// <summary>
    /// Set to 1 when the second quick release starts the timer; the tick raises OnCtlCtl only while
    /// it is at least 1.
    /// </summary>
    int _CtlCount;
    /// <summary>
    /// Time of the Ctrl release that began a pair; a zero date makes the next release see a huge
    /// gap and start over.
    /// </summary>
    DateTime _CtlInterval = TDateTimeUtils.DateTimeZero;

    public enum TKeyUpDown { mkUP, mkDOWN };

    public bool IsShiftKey { get; set; }
    public bool IsAltKey { get; set; }
    public bool IsCtrlKey { get; set; }
    public bool IsWinKey { get; set; }

    public TKeyboardBuff() {}

    public void KeyCtrlShiftChange ( int iKey, TKeyUpDown keySts ) {
      switch ( iKey ) {
        case (int)Keys.Escape: {  //esc
            // With no subscriber, Esc is ignored and a pending pair stays intact.
            if ( OnEscapeKey != null ) {
              _CtlCount = 0;
              _CtlInterval = TDateTimeUtils.DateTimeZero;   // Ctrl, Esc, Ctrl does not fire either
              OnEscapeKey ( this, new EventArgs() );
            }
            break;
          }
        case (int)Keys.LWin:
        case (int)Keys.RWin: {  // win キー
            IsWinKey = keySts == TKeyUpDown.mkDOWN;
            break;
          }
        case (int)Keys.LShiftKey:   //左Shift
        case (int)Keys.RShiftKey: { //右Shift
            IsShiftKey = keySts == TKeyUpDown.mkDOWN;
            break;
          }
        case (int)Keys.LControlKey:  //左ctrl
        case (int)Keys.RControlKey: {  //右ctrl
            // Only releases are counted; pressing Ctrl down changes nothing here.
            if ( keySts == TKeyUpDown.mkUP ) {
              DateTime dtNow = TDateTimeUtils.Now();
              double dInterVal = ( dtNow - _CtlInterval ).TotalMilliseconds;


              // Example: a release at 0 ms and the next at 300 ms give 300, a pair; a release at
              // 700 ms instead clears the flag and begins a new pair.
              if ( dInterVal > 500 ) {
                IsCtrlKey = false;
              }
              if ( !IsCtrlKey ) {
                IsCtrlKey = keySts == TKeyUpDown.mkUP;
                _CtlInterval = DateTime.Now;
                _CtlCount = 0;
              } else {
                if ( dInterVal <= 500 ) {
                  // This check keeps a third quick release from starting a second timer before the
                  // first one ticks.
                  if ( _CtlCount == 0 ) {
                    _CtlCount++;
                    System.Windows.Forms.Timer tr = new System.Windows.Forms.Timer { Interval = 100 };
                    tr.Tick += CtrlKeyboardCounterTimeTick;
                    tr.Start();
                  }
                } else {
                  IsCtrlKey = false;
                  _CtlInterval = DateTime.MinValue;
                  _CtlCount = 0;
                }
              }
            }
            break;
          }
        case (int)Keys.LMenu:   //左Alt
        case (int)Keys.RMenu: { //右Alt
            IsAltKey = keySts == TKeyUpDown.mkDOWN;
            break;
          }
        // Any other key between the two Ctrl releases clears the count and the last release time,
        // so Ctrl, A, Ctrl does not fire.
        default: {
            _CtlCount = 0;
            _CtlInterval = TDateTimeUtils.DateTimeZero;
            break;
          }
      }
    }

    /// <summary>
    /// Runs about 100 ms after the pair, and stops its timer so it ticks once. It raises OnCtlCtl
    /// and clears state so the next release starts fresh. Handler exceptions are swallowed, and the
    /// count is still cleared.
    /// </summary>
    void CtrlKeyboardCounterTimeTick ( object? sender, EventArgs e ) {
      try {
        if ( sender is System.Windows.Forms.Timer tr ) {
          tr.Stop();
          if ( OnCtlCtl != null && _CtlCount >= 1 ) {
            OnCtlCtl ( this, new EventArgs() );
            _CtlCount = 0; _CtlInterval = DateTime.MinValue; IsCtrlKey = false;
          }
        }
      } catch ( Exception ) {
      } finally {
        _CtlCount = 0;
      }
    }
  }
}
