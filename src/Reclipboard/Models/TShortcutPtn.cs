/*
 * Shortcut pattern choices, stored as 0, 1 or 2 in TLocalAppConf.ShortcutPtnInt.
 */
namespace Reclipboard.Models {

  public enum TShortcutPtn {

    NotShiftWin,
    Shift,
    ShiftWin
  }
}
