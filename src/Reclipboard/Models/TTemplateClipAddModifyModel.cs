/*
 * Pairs a clipboard text with whether it is being added, modified or removed, and with its
 * insertion time. The constructor sets all three, replacing the property defaults.
 */
using System;
using Retool.Utils;

namespace Reclipboard.Models {

  /// <summary>
  /// クリップボードを記録する場合に使います。
  /// </summary>
  public class TTemplateClipAddModifyModel {

    public TTemplateClipAddModifyModel ( string txt, TTemplateClipAddModifyMode mode, System.DateTime insDate ) {
      _ClipText = txt;
      _Mode = mode;
      _InsDate = insDate;
    }

    public string _ClipText { get; set; } = "";
    public DateTime _InsDate { get; set; } = TDateTimeUtils.DateTimeZero;
    public TTemplateClipAddModifyMode _Mode { get; set; }
    public enum TTemplateClipAddModifyMode { mAdd, mModify, mRemove };
  }
}
