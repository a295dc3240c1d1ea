/*
 * Holds one clipboard or template text with its insertion time; TMainObserver's clip-out handler
 * reads it from the event sender, and the time formats as yyyy-MM-dd HH:mm:ss.
 */
using System;

namespace Reclipboard.Models
{
    #region メニューアイテム クリップボード文字列格納クラス
    public class TClipOut
    {
        public string _ClipText { get; set; } = "";
        public DateTime _InsDate { get; set; } = Retool.Utils.TDateTimeUtils.DateTimeZero;
        public TClipOut(string s,  DateTime d)
        {
            this._ClipText = s;
            this._InsDate = d;
        }
        public string _InsDateStr
        {
            get
            {
                return _InsDate.ToString("yyyy-MM-dd HH:mm:ss");
            }
        }
    } 
    #endregion
}
