namespace Retool.Utils {

  /// <summary>
  /// file または dir を判定するための列挙型
  /// </summary>
  public enum FileOrDir {
    /// <summary>
    /// none is the default value, used when neither file nor dir applies.
    /// </summary>
    none,
    file,
    dir
  }
}
