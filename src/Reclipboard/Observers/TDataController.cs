/*
 * Reads the app's JSON configuration and a per-user local settings file, then stores and reads
 * clipboard history and template texts in two SQLite tables. The constructor loads the
 * configuration first, because the DB path, table names, log directory and default history count
 * are all looked up from it through GetConfigurationRoot. Texts go in through StrToSQLText and
 * come back through SQLTextToStr, so line breaks survive as markers inside the stored literal.
 * Rows have no id: the seconds-precision ins_datetime is the key used to update, delete and order
 * them, and GetClipboardAndTemplateList feeds both the trimming and the menus.
 */
#region Imports
using Reclipboard.Models;
using Retool.Utils;
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using static Retool.Utils.TSQliteUtils;

using Microsoft.Extensions.Configuration;
#endregion

namespace Reclipboard.Observers
{
    /// <summary>
    /// Constructed with an empty name for the base TSQliteUtils; the constructor then sets DBName
    /// from DBFilePath once the configuration is loaded.
    /// </summary>
    public class TDataController : TSQliteUtils
    {
        #region Fields/Properties
        /// <summary>
        /// Loaded from visualizeddata_count; it becomes 0 when that key is missing or not a number,
        /// and it seeds _LocalJson.VisualizedDataCount only when no local settings file could be
        /// read.
        /// </summary>
        private int _initVisualizedDataCount;  // 表示する履歴の件数。
        private IConfigurationRoot _ConfigurationRoot;  // json をオブジェクトで持つ

        public string _TableName { get; set; } = "";
        /// <summary>
        /// Last clipboard text recorded or pasted; TMainObserver compares the current clipboard
        /// with it so the same text is not inserted twice in a row.
        /// </summary>
        public string _LastClipText { get; set; } = "";
        public string _TemplateStrTableName { get; set; } = "";

        /// <summary>
        /// Replaced by the file's contents when the local settings file is read; otherwise it keeps
        /// these constructor values and receives the configured count and its own path.
        /// </summary>
        public TLocalAppConf _LocalJson = new TLocalAppConf(0, 0);  // アプリローカルに保存する設定json

        /// <summary>
        /// 一度 sqlite の "clip_text" テキストデータを変換したテキストが再び sqlite のデータと再び一致させるために、一時的に変えるテキスト
        /// </summary>
        public const string DEF_CHANGE_LF = "<!!|_|LF/>";
        /// <summary>
        /// Markers stand in for LF and CR inside stored text; if real clipboard text contains one
        /// of these exact strings, SQLTextToStr turns it into a line break on reading.
        /// </summary>
        public const string DEF_CHANGE_CR = "<!!|_|CR/>";
        #endregion

        #region Methods - Constructor
        /// <summary>
        /// 処理開始。json 設定を読み込む。
        /// </summary>
        /// <param name="jsonFilePath"></param>
        public TDataController(string jsonFilePath) : base("")
        {
            // Must run first: until _ConfigurationRoot is set, every GetConfigurationRoot call
            // returns an empty string, so the DB path and table names below would all be empty.
            _ConfigurationRoot = this.GetJsonToObj(jsonFilePath);   // json 読み込み
            // DBFilePath replaces {AppLocalData} in db:location; if that key is missing the result
            // is an empty string.
            DBName = DBFilePath;                                    // DB ファイルパスもセット。
            _TableName = GetConfigurationRoot("db:table_name");
            _TemplateStrTableName = GetConfigurationRoot("db:template_table_name");
            _initVisualizedDataCount = GetConfigurationInt("visualizeddata_count");
            this.LogSetting();
            // アプリローカルディレクトリ設定
            string appLocalJsonFile = _LocalAppPath + TSystemUtils.GetProductName + ".json";
            // The local settings file is <local app folder><product name>.json; a null result
            // leads to the defaults in the else branch.
            var localConf = TJsonConverter.ReadLocalJsonFileToStruct<TLocalAppConf>(appLocalJsonFile);
            // jsonデータが存在しない場合、json初期設定
            if (localConf != null)
            {
                _LocalJson = localConf;
            }
            else
            {
                _LocalJson.VisualizedDataCount = _initVisualizedDataCount;
            }
            // A stored MyJsonPath is kept; an empty one falls back to the file just looked up,
            // which LocalJsonSave later writes to.
            if (string.IsNullOrEmpty(_LocalJson.MyJsonPath))
            {
                _LocalJson.MyJsonPath = appLocalJsonFile;
            }
        }

        #endregion

        #region Methods - Logger
        string _logDir = string.Empty;
        /// <summary>
        /// Resolves log_dir through PathStrToPhysicPath, so tokens such as ~ or {app_local} work,
        /// hands it to TLogger and passes TLogger.DelLog a cutoff of seven days before now.
        /// </summary>
        private void LogSetting()
        {
            _logDir = GetConfigurationRoot("log_dir");
            _logDir = PathStrToPhysicPath(_logDir);
            TLogger._LogDirName = _logDir;
            TLogger.DelLog(DateTime.Now.AddDays(-7));
        }
        #endregion

        #region Methods - JsonSetting
        /// <summary>
        /// Serializes _LocalJson and rewrites MyJsonPath as a single line, deleting any existing
        /// file first; an empty serialization leaves the old file as it was.
        /// </summary>
        public void LocalJsonSave()
        {
            try
            {
                var json = TJsonConverter.StructToJsonStr<TLocalAppConf>(_LocalJson);
                if (!string.IsNullOrEmpty(json))
                {
                    var lines = new List<string>() { json };
                    if (File.Exists(_LocalJson.MyJsonPath)) File.Delete(_LocalJson.MyJsonPath);
                    TFileUtils.StrToFileOut(_LocalJson.MyJsonPath, lines);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
        public string _LocalAppPath
        {
            get
            {
                try {
                    // The company name with spaces turned into underscores and dots dropped forms
                    // a folder name, e.g. "A B." becomes "A_B".
                    var localAppPath = TSystemUtils.GetCompanyName.Replace(" ", "_").Replace(".", "");
                    var localAppProductName = TSystemUtils.GetProductName;
                    // %LOCALAPPDATA% is expanded by PathStrToPhysicPath; the result ends with a
                    // backslash, so callers append a file name directly, as the constructor does.
                    var appDataDir = PathStrToPhysicPath(@"%LOCALAPPDATA%" + localAppPath + @"\" + localAppProductName + @"\");
                    // The folder is created on every read of this property, so a later file write
                    // finds it.
                    TFileUtils.ForceDirectories(appDataDir);
                    return appDataDir;
                }
                catch (Exception e) {
                    TLogger.Append("_LocalAppPath " + e.Message, TLogger.TType.tError);
                }
                // On failure the path is empty, so the constructor's settings file name becomes
                // just the product name plus .json.
                return "";
            }
        }
        /// <summary>
        /// Holds the configured value only; later edits to _LocalJson.VisualizedDataCount do not
        /// change it.
        /// </summary>
        public int _IniVisualizedDataCount => _initVisualizedDataCount;

        public string _LogDir => _logDir;

        /// <summary>
        /// 起動パスに置いてあるファイル例 appsettings.json を取得する。
        /// "ConfigurationRoot" プロパティ (起動時に オブジェクトに保存される)に 保存されたjsonをオブジェクトとしてもち
        /// そのオブジェクトを指定して、object.GetValue<型>(key) でキーを引数に値を返すメソッドで、値を取得するが
        /// こちらでは、indexer で返している。
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public string GetConfigurationRoot(string keyName)
        {
            string rec = "";
            try
            {
                // Without a loaded configuration the empty default is returned; with one, a
                // missing key yields null from the indexer rather than an empty string. Keys such
                // as "db:table_name" address nested JSON objects with ':'.
                if (_ConfigurationRoot != null)
                {
                    return _ConfigurationRoot[keyName];
                }
            }
            catch (System.Exception)
            {
            }
            return rec;
        }
        /// <summary>
        /// Parses the setting with Int32.Parse; a missing key (null), text like "12a", or a value
        /// beyond the Int32 range is logged and gives 0.
        /// </summary>
        public int GetConfigurationInt(string key)
        {
            var r = GetConfigurationRoot(key);
            try
            {
                return Int32.Parse(r);
            }
            catch (Exception e)
            {
                TLogger.Append("GetConfigurationInt " + e.Message, TLogger.TType.tError);
            }
            return 0;
        }
        /// <summary>
        /// json configuration から成型されたファイルパスとその文字列内用部分の置換を行う。
        /// </summary>
        public string DBFilePath
        {
            get
            {
                var s = "";
                try
                {
                    // A missing db:location gives null, so Replace throws; that is logged and the
                    // property returns an empty string.
                    s = GetConfigurationRoot("db:location").Replace("{AppLocalData}", TSystemUtils.GetFolderLocalApplicationData());
                }
                catch (Exception r)
                {
                    TLogger.Append("TDataController.DBFilePath " + r.Message, TLogger.TType.tError);
                }
                return s;
            }
        }

        /// <summary>
        /// json を 指定条件でオブジェクト化する。
        /// </summary>
        /// <param name="jsonFilePath"></param>
        /// <returns></returns>
        IConfigurationRoot GetJsonToObj(string jsonFilePath)
        {
            try
            {
                // 以下 Microsoft.Extensions.Configuration.ConfigurationBuilder の記述。
                if (TFileUtils.FileExists(jsonFilePath))
                {
                    // Returns null when the file does not exist or cannot be parsed;
                    // GetConfigurationRoot then returns an empty string for every key.
                    return new ConfigurationBuilder().AddJsonFile(jsonFilePath).Build();
                }
            }
            catch (Exception r)
            {
                TLogger.Append("TDataController.GetJsonToObj " + r.Message, TLogger.TType.tError);
            }
            return null;
        }
        #endregion

        #region Methods - DB
        /// <summary>
        /// create template table
        /// </summary>
        public int CreateTemplateStrTable()
        {
            // -1 is returned both when the table already exists and on error; after creation it is
            // the result of the index statement, the last one run.
            int rc = -1;
            try
            {
                // GetTableName gives the number of matching sqlite_master rows, 0 when the query
                // call fails and -1 on an exception, so <= 0 also attempts creation after a failed
                // lookup.
                if (GetTableName(_TemplateStrTableName) <= 0)
                {
                    var tbl = new List<string>();
                    // The index on ins_datetime backs the ordering and the timestamp-based update
                    // and delete statements.
                    tbl.Add("CREATE TABLE " + _TemplateStrTableName + "(\"template_text\" VARCHAR(1024) NOT NULL, \"ins_datetime\" DATETIME not NULL)");
                    tbl.Add("CREATE INDEX idx_template_insdate ON " + _TemplateStrTableName + "(ins_datetime)");
                    foreach (var tb in tbl)
                    {
                        rc = ExecSQL(tb);
                    }
                    return rc;
                }
            }
            catch (Exception r)
            {
                TLogger.Append("TDataController.CreateTemplateStrTable " + r.Message, TLogger.TType.tError);
            }
            return rc;
        }
        /// <summary>
        /// アプリ起動時にテーブルが存在しなければ作成する。
        /// </summary>
        public int CreateClipboardTable()
        {
            try
            {
                var rc = -1;
                var tbl = new List<string>();
                // No existence check is made here; callers check GetTableName first, as
                // TMainObserver's constructor does.
                tbl.Add("CREATE TABLE " + _TableName + "(\"clip_text\" VARCHAR(1024) NOT NULL, \"ins_datetime\" DATETIME not NULL)");
                tbl.Add("CREATE INDEX idx_insdate ON " + _TableName + "(ins_datetime)");
                foreach (var tb in tbl)
                {
                    rc = ExecSQL(tb);
                }
                return rc;
            }
            catch (Exception r)
            {
                TLogger.Append("TDataController.CreateClipboardTable " + r.Message, TLogger.TType.tError);
                return -1;
            }
        }
        /// <summary>
        /// dataReader 返り値用のKeyValue要素変換。
        /// </summary>
        /// <param name="r"></param>
        /// <param name="fieldNum"></param>
        /// <returns></returns>
        KeyValuePair<string, string> SQLiteDataRecordToPairStr(SQLiteDataReader r, int fieldNum)
        {
            // The default pair has a null Key, which GetTableName's IsNullOrEmpty test skips.
            KeyValuePair<string, string> rec = new KeyValuePair<string, string>();
            try
            {
                var name = r.GetName(fieldNum);
                var val = Convert.ToString(r.GetValue(fieldNum));
                return new KeyValuePair<string, string>(name, val);
            }
            catch (Exception r2)
            {
                TLogger.Append("TDataController.KeyValuePair " + r2.Message, TLogger.TType.tError);
            }
            return rec;
        }
        /// <summary>
        /// sqlite_master からテーブル情報 を取得する。
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public int GetTableName(string tableName)
        {
            try
            {
                // Single quotes in the name are doubled so it stays inside the SQL literal; a null
                // name becomes an empty one.
                var sql = "select * from sqlite_master WHERE TYPE = 'table' AND name = '" + (tableName ?? "").Replace("'", "''") + "'";
                int iCount = 0;
                List<Dictionary<string, string>> rec = new List<Dictionary<string, string>>();
                // Rows are counted inside the reader callback; the ternary returns that count only
                // when ExecQuery returns true, otherwise 0.
                return (ExecQuery((r) =>
                {
                    try {
                        while (r.Read())
                        {
                            var recDic = new Dictionary<string, string>();
                            for (int i = 0; i < r.FieldCount; i++)
                            {
                                var kVal = SQLiteDataRecordToPairStr(r, i);
                                if (!string.IsNullOrEmpty(kVal.Key))
                                {
                                    recDic.Add(kVal.Key, kVal.Value);
                                }
                            }
                            rec.Add(recDic);
                            iCount++;
                        }
                        return true;
                    }
                    catch (Exception r2) {
                        TLogger.Append("TDataController.GetTableName Action " + r2.Message, TLogger.TType.tError);
                        return false;
                    }
                }, sql)) ? iCount : 0; // SQL の読込が false なら 0 を返す。
            }
            catch (Exception r2)
            {
                TLogger.Append("TDataController.GetTableName " + r2.Message, TLogger.TType.tError);
                return -1;
            }
        }
        /// <summary>
        /// dateString, timeString をフォーマット付けして、"yyyymmdd hh:mm:ss" に変換する。
        /// </summary>
        /// <param name="sd"></param>
        /// <param name="st"></param>
        /// <returns></returns>
        string StrDateTimeToStr(string sd, string st)
        {
            try
            {
                // Passes the date with '/' and the time with ':' to DateOrTimeSplitFmtGenerated,
                // joins the two with a space and parses the result as yyyy/MM/dd HH:mm:ss.
                var rdate = TDateTimeUtils.strToDateTime(TDateTimeUtils.DateOrTimeSplitFmtGenerated(sd, '/') + " " + TDateTimeUtils.DateOrTimeSplitFmtGenerated(st, ':'), "yyyy/MM/dd HH:mm:ss");
                // A DateTimeZero result is treated as no date, so an empty string is returned
                // instead of a formatted zero date.
                if (rdate == TDateTimeUtils.DateTimeZero) return "";
                return rdate.ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch (Exception r)
            {
                TLogger.Append("TDataController.StrDateTimeToStr " + r.Message, TLogger.TType.tError);
                return "";
            }
        }
        /// <summary>
        /// sqlite の テーブル "clip_text" に格納する文字を変換。
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public string StrToSQLText(string s)
        {
            try
            {
                // Example: "a'b\r\nc" becomes "a''b<!!|_|CR/><!!|_|LF/>c". Doubling quotes keeps
                // the text inside the SQL literal, and SQLite stores a single quote again, so
                // SQLTextToStr only has to undo the markers. A null input throws inside the try
                // and is returned as null.
                return s.Replace("'", "''").Replace("\n", DEF_CHANGE_LF).Replace("\r", DEF_CHANGE_CR);
            }
            catch (Exception) { }
            return s;
        }
        /// <summary>
        /// sqlite の テーブル "clip_text" の変換前の元に戻す。
        /// </summary>
        /// <param name="sqlText"></param>
        /// <returns></returns>
        public string SQLTextToStr(string sqlText)
        {
            try
            {
                // Restores CR and LF from the markers; the stored text already holds single
                // quotes, so no quote handling is needed here.
                return sqlText.Replace(DEF_CHANGE_LF, "\n").Replace(DEF_CHANGE_CR, "\r");
            }
            catch (Exception) { }
            return sqlText;
        }
        /// <summary>
        /// DB テンプレートテーブルを 更新
        /// </summary>
        /// <param name="tmpText"></param>
        /// <param name="insDate"></param>
        /// <returns></returns>
        public int TemplateStrUpdate(string tmpText, DateTime insDate)
        {
            // Empty text returns -1 without touching the table.
            if (tmpText.Length == 0) return -1;
            try
            {
                // Every template row whose ins_datetime equals insDate to the second is rewritten,
                // since the timestamp is the only row key.
                string sql = "UPDATE " + _TemplateStrTableName + " set template_text='" + StrToSQLText(tmpText) + "' where ins_datetime=DATETIME('" + insDate.ToString("yyyy-MM-dd HH:mm:ss") + "') ";
                return ExecSQL(sql);
            }
            catch (Exception r)
            {
                TLogger.Append("TDataController.TemplateStrUpdate " + r.Message + " " + tmpText, TLogger.TType.tError);
            }
            return -1;
        }
        /// <summary>
        /// Selects the target table and column: tClip writes clip_text in _TableName, tTemplate
        /// writes template_text in _TemplateStrTableName.
        /// </summary>
        public enum TTableClipOrTemplateMode
        {
            tClip, tTemplate,
        }
        /// <summary>
        /// クリップボード文字列、またはテンプレート文字列を mode に応じたテーブルに INSERT する。
        /// </summary>
        /// <returns></returns>
        public int InsertClipOrTemplate(string clipText, DateTime insdate, TTableClipOrTemplateMode mode)
        {
            if (clipText.Length == 0) return -1;
            // This is set before the insert runs, so a failed insert still counts as the last text
            // and the same clipboard text is not retried until it changes.
            if (mode == TTableClipOrTemplateMode.tClip) _LastClipText = clipText;
            // テーブル ClipOrTemplate Write to Table InsertClipRec
            var sql = "INSERT INTO " + _TableName + "(clip_text, ins_datetime) ";
            if (mode == TTableClipOrTemplateMode.tTemplate)
            {
                sql = "INSERT INTO " + _TemplateStrTableName + "(template_text, ins_datetime) ";
            }
            try {
                // A zero date means now; with seconds precision, two texts stored in the same
                // second share one key for later update and delete.
                if (insdate == TDateTimeUtils.DateTimeZero) insdate = TDateTimeUtils.Now();
                string sdtStr = insdate.ToString("yyyy-MM-dd HH:mm:ss");
                sql = sql + " values('" + StrToSQLText(clipText) + "'," + "DATETIME('" + sdtStr + "'))";
                return ExecSQL(sql);
            }
            catch (Exception r) {
                TLogger.Append("TDataController.InsertClipOrTemplate " + r.Message + " " + clipText, TLogger.TType.tError);
            }
            return -1;
        }

        /// <summary>
        /// Keeps the newest threshold rows: it reads all rows newest first (limit 0) and deletes
        /// each row at position threshold or later by its timestamp, adding up each ExecSQL result.
        /// Example: 302 rows with threshold 300 delete the two oldest. A kept row that shares its
        /// second with a deleted one is removed along with it.
        /// </summary>
        public int DeleteClipAndTemplate(int threshold, string tableName)
        {
            int rec = 0;
            try
            {
                var du = GetClipboardAndTemplateList(tableName, 0);
                var s = 0;
                foreach (var d in du)
                {
                    if (s >= threshold)
                    {
                        rec += DeleteClipAndTemplate(d.Item2, tableName);
                    }
                    s++;
                }
                return rec;
            }
            catch (Exception r)
            {
                TLogger.Append("TDataController.DeleteClipAndTemplate " + r.Message + " " + tableName, TLogger.TType.tError);
            }
            return -1;
        }

        /// <summary>
        /// DB の ins_datetime が d1 のレコードを削除。d1 が DateTimeZero なら全件削除。
        /// </summary>
        /// <param name="d1"></param>
        public int DeleteClipAndTemplate(DateTime d1, string tableName)
        {
            try
            {
                var sql = "delete from " + tableName + " ";
                // Without a date no WHERE clause is added, so the whole table is emptied.
                if (d1 != TDateTimeUtils.DateTimeZero)
                {
                    var d1Str = d1.ToString("yyyy-MM-dd HH:mm:ss");
                    sql = sql + " where ins_datetime = DATETIME('" + d1Str + "')";
                }
                return ExecSQL(sql);
            }
            catch (Exception r)
            {
                TLogger.Append("TDataController.DeleteClipAndTemplate " + r.Message + " " + tableName, TLogger.TType.tError);
            }
            return -1;
        }
        /// <summary>
        /// 指定テーブルのレコードを新しい順に読み込む。limit が 0 以下なら全件。
        /// </summary>
        public List<(string, DateTime)> GetClipboardAndTemplateList(string tableName, int limit = 300)
        {
            try
            {
                var sql = "select * from " + tableName + " order by ins_datetime desc";
                // A limit of 0 or below reads every row; the default of 300 caps what the menus
                // show.
                if (limit > 0)
                {
                    sql = string.Format("{0} limit {1}", sql, limit);
                }
                List<(string, DateTime)> rec = new List<(string, DateTime)>();
                ExecQuery((r) =>
                {
                    try {
                        while (r.Read())
                        {
                            DateTime d = TDateTimeUtils.DateTimeZero;
                            string s = "";
                            for (int i = 0; i < r.FieldCount; i++)
                            {
                                // Columns are read by position: 0 is the text, decoded through
                                // SQLTextToStr, and 1 is ins_datetime in the yyyy-MM-dd HH:mm:ss
                                // form that SQLite's DATETIME() stores.
                                switch (i) {
                                case 0: s = SQLTextToStr(r.GetString(i)); break;
                                case 1: d = TDateTimeUtils.strToDateTime(r.GetString(i), "yyyy-MM-dd HH:mm:ss"); break;
                                }
                            }
                            rec.Add((s, d));
                        }
                        return true;
                    }
                    catch (Exception r2) {
                        TLogger.Append("TDataController.GetClipboardAndTemplateList " + r2.Message + " " + tableName, TLogger.TType.tError);
                        return false;
                    }
                }, sql);
                // If reading stops on an error, the rows read before it are still returned.
                return rec;
            }
            catch (Exception) { }
            return new List<(string, DateTime)>();
        }
        #endregion

        #region パスフォーマットを 物理パスに変換 
        /// <summary>
        /// Expands path tokens in order: ~ becomes the program's directory; {app_name}, {temp},
        /// {user_name}, {mydocuments}, {roaming} and {app_local} become their names or folders;
        /// %LOCALAPPDATA%, %HOMEPATH% and %shell:local documents% are replaced the same way; and
        /// every / becomes the platform separator. Unknown tokens stay as written. Null or empty
        /// input gives an empty string, and on error the partly converted path is returned.
        /// </summary>
        public static string PathStrToPhysicPath(string orgPath)
        {
            try
            {
                if (string.IsNullOrEmpty(orgPath)) return "";
                // {~} を カレントフォルダに変換する場合。
                orgPath = orgPath.Contains("~") ? orgPath.Replace("~", TFileUtils.GetMyDirPath()) : orgPath;
                // {xx} 変換
                var localAppData = TFileUtils.GetDocumentDirPath(Environment.SpecialFolder.LocalApplicationData);
                var userProfile = TFileUtils.GetDocumentDirPath(Environment.SpecialFolder.UserProfile);
                var mydocument = TFileUtils.GetDocumentDirPath();
                if (orgPath.Contains("{") || orgPath.Contains("}"))
                {
                    // {temp} is localAppData followed directly by "Temp" and a separator, so
                    // "{temp}a/b" becomes localAppData + "Temp\a\b" on Windows.
                    var temp = string.Format(@"{0}Temp{1}", localAppData, System.IO.Path.DirectorySeparatorChar);
                    var app_name = TSystemUtils.GetAppName();
                    var user_name = TSystemUtils.WinUserName();
                    var app_roaming = TFileUtils.GetDocumentDirPath(Environment.SpecialFolder.ApplicationData);
                    orgPath = orgPath.Replace("{app_name}", app_name);
                    orgPath = orgPath.Replace("{temp}", temp);
                    orgPath = orgPath.Replace("{user_name}", user_name);
                    orgPath = orgPath.Replace("{mydocuments}", mydocument);
                    orgPath = orgPath.Replace("{roaming}", app_roaming);
                    orgPath = orgPath.Replace("{app_local}", localAppData);
                }
                // %xx% 変換
                if (orgPath.Contains("%"))
                {
                    orgPath = orgPath.Replace("%LOCALAPPDATA%", localAppData);
                    orgPath = orgPath.Replace("%HOMEPATH%", userProfile);
                    orgPath = orgPath.Replace("%shell:local documents%", mydocument);
                }
                orgPath = orgPath.Replace('/', System.IO.Path.DirectorySeparatorChar);
            }
            catch (Exception r)
            {
                TLogger.Append("PathStrToPhysicPath(" + orgPath + ") -> " + r.Message, TLogger.TType.tError);
            }
            return orgPath;
        }
        #endregion
    }
}
