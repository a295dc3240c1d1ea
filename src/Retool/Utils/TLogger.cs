/*
 * Writes timestamped log lines to one file per application and day, named by LOG_NAME_FORMAT, and
 * can read a day's file back or delete old files. The static Append entry points lock flock, take
 * the directory held in _LogDirName, and build a short-lived TLogger whose TargetDate setter picks
 * the file name and whose AppendLog does the write. No file is written until _LogDirName is set.
 * TextStaticEncrypt and DecryptLogText wrap messages as "IV_ciphertext" through TAesCryptoUtils.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Retool.Utils
{
    public class TLogger
    {
        // ログファイル名書式
        private const string LOG_NAME_FORMAT = @"{0}-{1:yyyyMMdd}.log";
        private DateTime _LogDate;                 // AppendLogメソッドが書き込むファイルを決めるのに使用
        private string _LogFileName;              // 書式からメンバ作成時に生成
        private string _LogDirectory;

        /// <summary>
        /// AppendLog skips the file only when this flag is 2.
        /// </summary>
        private int _LogOutFlg;

        public TLogger(string dirName, DateTime targetDate, int _logOutFlg = 0)
        {
            _LogOutFlg = _logOutFlg;
            TargetDate = targetDate;

            // An empty dirName falls back to the Documents folder plus LOG_DIR_NAME, both ending
            // in a separator. AppendLog relies on that trailing separator because it joins
            // directory and file name without adding one.
            _LogDirectory = string.IsNullOrEmpty(dirName) ? TFileUtils.GetDocumentDirPath() + LOG_DIR_NAME : dirName;
            // Runs on every construction, so each static Append call makes sure the directory
            // exists.
            TFileUtils.ForceDirectories(_LogDirectory);
        }

        /// <summary>
        /// Write a log in note format.
        /// </summary>
        /// <param name="logMessage">Text for log</param>
        public void AppendLog(string logMessage)
        {
            Console.WriteLine(logMessage);
            if (_LogOutFlg == 2) { return; }    // 2: Console only
            string filePath = string.Format("{0}{1}", _LogDirectory, _LogFileName);
            string[] logMessages = { string.Format("{0:HH:mm:ss.fff}\t{1}", DateTime.Now, logMessage) };
            // AppendAllLines creates the file on first use and appends afterwards; each line is
            // "HH:mm:ss.fff", a tab, then the message.
            System.IO.File.AppendAllLines(filePath, logMessages);
        }
        private const string LOG_DIR_NAME = @"retool-log\";
        /// <summary>
        /// Target date of the log.
        /// </summary>
        public DateTime TargetDate
        {
            get
            {
                return _LogDate;
            }
            set
            {
                // Setting the date also rebuilds the file name, so one instance can switch to
                // another day's log.
                _LogDate = TDateTimeUtils.DateOf(value);
                _LogFileName = string.Format(LOG_NAME_FORMAT, TSystemUtils.GetAppName(), _LogDate);
            }
        }

        public static string TargetDateLogName(DateTime targetDt, string appName)
        {
            try
            {
                // A null or empty appName falls back to this assembly's name, the same name the
                // instance logger puts in its file names.
                if (string.IsNullOrEmpty(appName))
                {
                    appName = TSystemUtils.GetAppName();
                }
                // 出力ファイル名
                return string.Format(LOG_NAME_FORMAT, appName, targetDt);
            }
            catch (Exception ex)
            {
                Console.WriteLine("TargetDateLogName " + ex.Message);
                return "";
            }
        }
        /// <summary>
        /// Read the log file of the date given as an argument and return its contents as an array of strings.
        /// </summary>
        /// <param name="targetDate"></param>
        /// <param name="appName"></param>
        public static (string dirPathFName, List<string> logStrings) LogFileTexts(DateTime targetDate, string appName)
        {
            // ログファイル名 ex)appName-20151020.log
            string filePath = string.Empty;
            List<string> fileTexts = new();
            try
            {
                string fName = TargetDateLogName(targetDate, appName);
                // The directory comes from the static _LogDirName, not from an instance, and must
                // end with a separator. A missing file gives an empty list, and the path is still
                // returned.
                filePath = _LogDirName + fName;
                if (TFileUtils.FileExists(filePath))
                {
                    fileTexts = TFileUtils.LoadText(filePath, System.Text.Encoding.UTF8);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(string.Format("{0}", ex));
            }
            return (filePath, fileTexts);
        }

        static string _logDirName = "";
        public static string _LogDirName
        {
            get
            {
                return _logDirName;
            }
            set
            {
                // Shares flock with Append, so the directory cannot change while a message is
                // being written.
                lock (flock)
                {
                    try
                    {
                        _logDirName = value;
                    }
                    catch
                    { }
                    return;
                }
            }
        }

        /// <summary>
        /// Log type. tError writes the log as output flag 1 does.
        /// </summary>
        public enum TType { tError = 1 }

        public static void Append(string logMsg, TType logType) => Append(logMsg, (int)logType);

        /// <param name="logMsg">log message</param>
        /// <param name="logOutFlg">Output flag 0: Exit output flag 1: Output 2: Console only </param>
        public static void Append(string logMsg, int logOutFlg)
        {
            if (logOutFlg == 0) { return; }

            lock (flock)
            {
                int id = System.Threading.Thread.CurrentThread.ManagedThreadId; // thread id
                // Messages are dropped silently until _LogDirName has been set.
                if (string.IsNullOrEmpty(_logDirName)) { return; }

                TLogger log = new(_logDirName, DateTime.Now, logOutFlg);
                try
                {
                    // The managed thread id in parentheses shows which thread wrote each line.
                    log.AppendLog(string.Format("({0}){1}", id, logMsg));
                }
                catch (Exception ex) { Console.WriteLine(ex.Message, 1); }
                return;
            }
        }
        //暗号化/復号化するための32byte秘密鍵
        public static byte[] _LogAesKey => new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };


        /// <summary>
        /// Encrypts first and then logs through Append, so the file holds only the "IV_ciphertext"
        /// form.
        /// </summary>
        public static void AppendEncrypt(string logMsg, int logOutFlg = 1)
        {
            Append(TextStaticEncrypt(logMsg), logOutFlg);
        }

        private static object flock = new();
        /// <summary>
        /// Encrypt with static encryption key
        /// </summary>
        /// <param name="s"></param>
        public static string TextStaticEncrypt(string s)
        {
            try
            {
                if (string.IsNullOrEmpty(s)) { return ""; }

                //暗号化/復号化するための32byte秘密鍵
                byte[] key = _LogAesKey;
                // Each read of _LogAesKey returns a new array, so this reversal changes only the
                // local copy. DecryptLogText reverses the same way, which keeps both sides on one
                // key.
                Array.Reverse(key);
                string NewIVString = TAesCryptoUtils.IVGenerator();
                byte[] iv = Convert.FromBase64String(NewIVString);
                string Encrypted = TAesCryptoUtils.Encrypt(s, iv, key);
                // The IV is Base64, whose alphabet has no '_', so the first underscore always
                // separates the IV from the ciphertext.
                return NewIVString + "_" + Encrypted;
            }
            catch (Exception ex)
            {
                Append("TextStaticEncrypt " + ex.Message, TType.tError);
            }
            // On failure the message is returned unencrypted.
            return s;
        }

        public static string DecryptLogText(string underSplitText)
        {
            try
            {
                var wordAry = underSplitText.Split('_');
                // Text without an underscore gives "".
                if (wordAry.Length <= 1) { return ""; }

                byte[] key = _LogAesKey;
                Array.Reverse(key);
                //暗号文をbyte配列を文字列に戻し復号化処理実行して文字列に復号化
                byte[] iv = Convert.FromBase64String(wordAry[0]);
                return TAesCryptoUtils.Decrypt(wordAry[1], iv, key);
            }
            catch (Exception ex)
            {
                // Errors come back as text rather than as an exception.
                return "DecryptText " + ex.Message;
            }
        }

        public static Task DelLog(DateTime expired)
        {
            string logDir;
            try
            {
                logDir = _LogDirName;
                if (string.IsNullOrEmpty(logDir))
                {
                    logDir = TFileUtils.GetDocumentDirPath() + LOG_DIR_NAME;
                }
                TFileUtils.ForceDirectories(logDir);

                // Deletion runs on a pool thread, and the returned task completes when the scan
                // ends. The completed task at the end is returned only when the setup before
                // Task.Run threw.
                return Task.Run(() =>
                {
                    try
                    {
                        // false asks for a full recursive listing, so files in subfolders are
                        // checked too.
                        var _fileInfoList = TFileUtils.PathToFileInfoList(logDir, false);
                        foreach (var item in _fileInfoList)
                        { // Delete the extracted files that have expired
                            if (item.LastWriteTime < expired)
                            {
                                // Logged before deleting, so the entry names the file even if
                                // Delete then throws into the catch.
                                Append(string.Format("Deleted the {0} file.", item.FullName), 1);
                                item.Delete();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Append(ex.Message, TType.tError);
                    }
                });
            }
            catch (Exception ex)
            {
                Append(ex.Message, TType.tError);
            }
            return Task.CompletedTask;
        }
        /// <summary>
        /// Being async void, this cannot be awaited by callers, so failures are caught and logged
        /// here. The cutoff is TDateTimeUtils.IncMonth applied to the current time and
        /// expiredMonth.
        /// </summary>
        public static async void DelLog(int expiredMonth)
        {
            try
            {
                await DelLog(TDateTimeUtils.IncMonth(DateTime.Now, expiredMonth));
            }
            catch (Exception ex)
            {
                Append(ex.Message, TType.tError);
            }
        }
    }
}
