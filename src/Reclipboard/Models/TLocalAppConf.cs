/*
 * Holds local settings: a JSON path, how many items to show and the shortcut pattern, under data
 * contract names for serialization.
 */
using System.Text.Json;

namespace Reclipboard.Models {

  [System.Runtime.Serialization.DataContract]
  public class TLocalAppConf {

    public TLocalAppConf () { }

    public TLocalAppConf ( int visualizedDataCount, int shortcutPtn ) {
      VisualizedDataCount = visualizedDataCount;
      ShortcutPtnInt = shortcutPtn;
    }

    [System.Runtime.Serialization.DataMember ( Name = "my_path" )]
    public string MyJsonPath = "";

    [System.Runtime.Serialization.DataMember ( Name = "visualized_data_count" )]
    public int VisualizedDataCount;

    [System.Runtime.Serialization.DataMember ( Name = "shortcut_ptn" )]
    public int ShortcutPtnInt;
    /// <summary>
    /// Casts the stored number with no range check, so a value such as 3 gives an unnamed
    /// TShortcutPtn.
    /// </summary>
    public TShortcutPtn ShortcutPtn => ( TShortcutPtn ) ShortcutPtnInt;
  }
}
