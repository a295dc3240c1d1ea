/*
 * Gathers small helpers about the running environment and assembly: machine and user names,
 * version, product and company attributes, and data folders. It also offers string parsing,
 * process lookup and HMAC signing. Most members catch exceptions and return a default such as
 * null, "", an empty list or iDef; CreateSignature does not.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;

namespace Retool.Utils
{
    /// <summary>
    /// Environment Information Utilities
    /// </summary>
    public class TSystemUtils
    {
        /// <summary>
        /// Convert strings to memory stream.
        /// </summary>
        /// <param name="str1"></param>
        public static MemoryStream StrToMemStream(string str1) => new(System.Text.Encoding.UTF8.GetBytes(str1));

        /// <summary>
        /// Converting the memory stream to a string of characters.
        /// </summary>
        /// <param name="memoryStream"></param>
        public static string MemStreamToAnsiStr(MemoryStream memoryStream)
        {
            // ToArray ignores Position and copies the whole buffer; ASCII decoding turns each byte
            // above 0x7F into '?'.
            return System.Text.Encoding.ASCII.GetString(memoryStream.ToArray());
        }

        public static string MachineName() => Environment.MachineName;
        public static string WinUserName() => Environment.UserName;
        /// <summary>
        /// Get the Product Version from the executable.
        /// </summary>
        public static FileVersionInfo? GetAppVersion(string appPath = "")
        {
            try
            {
                if (appPath.Length == 0)
                {
                    // GetExecutingAssembly is the assembly holding this code, so its file is read
                    // unless appPath names another.
                    appPath = Assembly.GetExecutingAssembly().Location;
                }
                FileVersionInfo fVer = FileVersionInfo.GetVersionInfo(appPath);
                return fVer;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }
        public static string? GetAppVersionStr(string appPath = "")
        {
            try
            {
                // If GetAppVersion returned null, the dereference throws, and the catch turns that
                // into null.
                return GetAppVersion(appPath)!.FileVersion;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;

            }
        }
        public static string GetDotnetVersion() => Environment.Version.ToString();
        /// <summary>
        /// Also names the assembly holding this code; TLogger uses this name in log file names.
        /// </summary>
        public static string GetAppName() => Assembly.GetExecutingAssembly().GetName().Name!;

        public static Process? GetProcessesByName(string appName)
        {
            try
            {
                // The name is the process name without the ".exe" extension.
                Process[] process = System.Diagnostics.Process.GetProcessesByName(appName);
                if (process.Count() > 0)
                {
                    bool firstFlg = true;
                    foreach (var item in process)
                    {
                        if (firstFlg)
                        {
                            firstFlg = false;
                            // Only the first match is kept and the rest are disposed here; the
                            // caller owns and disposes the returned Process.
                            foreach (var other in process.Skip(1)) { other.Dispose(); }
                            return process[0];
                        }
                    }
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }

        }
        /// <summary>
        /// This method returns an array type of list string type by parsing a delimiter-separated string value. 
        /// </summary>
        /// <param name="value"></param>
        /// <param name="delimiterStr"></param>
        public static IList<string> CommaTextToListString(string value, char delimiterStr = ',')
        {
            List<string> list = new();
            try
            {
                // Empty fields are kept, so "a,,b" gives "a", "" and "b". A null value throws
                // inside the try and yields an empty list.
                foreach (var item in value.Split(delimiterStr))
                {
                    list.Add(item);
                }
            }
            catch (Exception)
            { }
            return list;
        }

        /// <summary>
        /// Create an HMAC-SHA256 signature of the text.
        /// </summary>
        /// <param name="inputStr"></param>
        /// <param name="secretKey"></param>
        public static string CreateSignature(string inputStr, string secretKey)
        {
            using HMACSHA256 HMACSHA = new(System.Text.Encoding.UTF8.GetBytes(secretKey));
            // Both key and message are UTF-8 encoded, and the 32-byte hash becomes a 44-character
            // Base64 string.
            byte[] computedHashBytes = HMACSHA.ComputeHash(System.Text.Encoding.UTF8.GetBytes(inputStr));
            return Convert.ToBase64String(computedHashBytes);
        }

        public static string GetFolderLocalApplicationData()
        {
            try
            {
                return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return "";
        }
        /// <summary>
        /// Returns the position of the first indexList entry found anywhere in value, or -1 if none
        /// is found: for "disk error" and {"warn", "error"} the result is 1. IndexOf(string)
        /// compares culture-sensitively.
        /// </summary>
        public static int StrIndexListOf(string value, string[] indexList)
        {
            int idx = 0;
            foreach (var item in indexList)
            {
                if (value.IndexOf(item) >= 0) { return idx; }
                idx++;
            }
            return -1;
        }
        /// <param name="value"></param>
        /// <param name="iDef"></param>
        public static int StrToInt(string value, int iDef = 0)
        {
            try
            {
                // Convert.ToInt32 returns 0 for a null string; text that is not an integer, or
                // does not fit in an int, falls to iDef.
                return Convert.ToInt32(value);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return iDef;
            }
        }

        /// <summary>
        /// get ProductName
        /// </summary>
        public static string GetProductName
        {
            get
            {
                try
                {
                    var appAss = Assembly.GetExecutingAssembly();
                    // A missing AssemblyProductAttribute makes the next line throw; the catch logs
                    // it and returns "".
                    var prodAts = appAss.GetCustomAttribute<AssemblyProductAttribute>()!;
                    return prodAts.Product;
                }
                catch (Exception ex)
                {
                    TLogger.Append("GetProductName " + ex.Message, TLogger.TType.tError);
                }
                return "";
            }
        }

        /// <summary>
        /// get CompanyName
        /// </summary>
        public static string GetCompanyName
        {
            get
            {
                try
                {
                    // https://stackoverflow.com/questions/2396169/retrieving-a-company-name-attribute-from-an-assembly
                    var assembly = Assembly.GetExecutingAssembly();
                    var companyAts = assembly.GetCustomAttribute<AssemblyCompanyAttribute>();
                    // Unlike GetProductName, a missing AssemblyCompanyAttribute does not throw
                    // here: the ?. yields null and that null is returned.
                    return companyAts?.Company!;
                }
                catch (Exception ex)
                {
                    TLogger.Append("GetCompanyName " + ex.Message, TLogger.TType.tError);
                }
                return "";
            }
        }
    }
}
