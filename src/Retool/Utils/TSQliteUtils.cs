using System;
using System.Data.SQLite;
using System.IO;

namespace Retool.Utils
{
    /// <summary>
    /// Runs SQL on the SQLite file named DBName. Each call opens and closes its own connection.
    /// </summary>
    public class TSQliteUtils
    {
        public string DBName { get; set; }

        public TSQliteUtils(string dbName)
        {
            DBName = dbName;
        }

        /// <summary>
        /// SQLite creates no folders, so the file's folder is made first.
        /// </summary>
        SQLiteConnection OpenConnection()
        {
            var dir = Path.GetDirectoryName(DBName);
            if (!string.IsNullOrEmpty(dir)) { Directory.CreateDirectory(dir); }
            var conn = new SQLiteConnection("Data Source=" + DBName);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// Rows affected, or -1 on error.
        /// </summary>
        public int ExecSQL(string sql)
        {
            try
            {
                using var conn = OpenConnection();
                using var cmd = new SQLiteCommand(sql, conn);
                return cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                TLogger.Append("TSQliteUtils.ExecSQL " + ex.Message + " " + sql, TLogger.TType.tError);
            }
            return -1;
        }

        /// <summary>
        /// Hands the reader of sql to reader and returns its result; false on error.
        /// </summary>
        public bool ExecQuery(Func<SQLiteDataReader, bool> reader, string sql)
        {
            try
            {
                using var conn = OpenConnection();
                using var cmd = new SQLiteCommand(sql, conn);
                using var r = cmd.ExecuteReader();
                return reader(r);
            }
            catch (Exception ex)
            {
                TLogger.Append("TSQliteUtils.ExecQuery " + ex.Message + " " + sql, TLogger.TType.tError);
            }
            return false;
        }
    }
}
