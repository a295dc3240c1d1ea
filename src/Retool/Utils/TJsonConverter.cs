/*
 * Converts between JSON and objects with two serializers: System.Text.Json for DeserializeStruct
 * and DictSerialize, and DataContractJsonSerializer for the JsonToStruct overloads and the
 * StructToJson pair. The string and byte[] overloads of JsonToStruct both build a MemoryStream and
 * pass it to the stream overload, and ReadLocalJsonFileToStruct reads a file's text into that
 * chain. Errors are caught and turned into null or an empty string, logged through TLogger or the
 * console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.Json;
//System.Text.Encodings.Web,System.Text.Json.

namespace Retool.Utils
{
    /// <summary>
    /// Convert to platform-dependent path format.
    /// When environment variables are written in json, they should be otherwise blank.
    /// </summary>
    internal class TJsonConverter
    {
        /// <summary>
        /// On Windows "conf/app/data" becomes "conf\app\data"; where the separator is already '/',
        /// the value comes back unchanged. Null or empty input gives "".
        /// </summary>
        public static string JsonValueSlashSeparatorToPlatformStr(string value)
        {
            try
            {
                if (string.IsNullOrEmpty(value)) { return ""; }
                value = value.Replace('/', Path.DirectorySeparatorChar);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return value;
        }

        #region System.Json usage
        /// <summary>
        /// Retrieve a structure from a json string.
        /// </summary>
        /// <typeparam name="T1"></typeparam>
        /// <param name="jsonStr"></param>
        public static T1? DeserializeStruct<T1>(string jsonStr) where T1 : class
        {
            try
            {
                // Gives null for the JSON literal null as well as for a parse failure.
                return JsonSerializer.Deserialize<T1>(jsonStr);
            }
            catch (Exception ex)
            {
                TLogger.Append(ex.Message, TLogger.TType.tError);
                return null;
            }
        }
        #endregion

        #region Runtime.Serialization.Json usage
        /// <summary>
        /// Retrieve the structure from the json string.
        /// </summary>
        /// <param name="jsonStr"></param>
        public static T1? JsonToStruct<T1>(string jsonStr) where T1 : class
        {
            try
            {
                // StrToMemStream encodes the text as UTF-8 bytes.
                return JsonToStruct<T1>(TSystemUtils.StrToMemStream(jsonStr));
            }
            catch (Exception ex)
            {
                TLogger.Append(ex.Message, TLogger.TType.tError);
                return null;
            }
        }

        /// <summary>
        /// Retrieve the structure from the memory stream.
        /// </summary>
        /// <param name="jsonMem"></param>
        public static T1? JsonToStruct<T1>(MemoryStream jsonMem) where T1 : class
        {
            DataContractJsonSerializer json = new(typeof(T1));

            try
            {
                // Rewinds first, because a stream that was just written, as in the byte[]
                // overload, sits at its end and ReadObject would find no data.
                jsonMem.Position = 0;
                // ReadObject needs T1 to be serializable by DataContractJsonSerializer; a type
                // mismatch or malformed JSON ends in the catch and gives null.
                return (T1)json.ReadObject(jsonMem);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Retrieve the structure from the byte array.
        /// </summary>
        /// <param name="jsonArray"></param>
        public static T1? JsonToStruct<T1>(byte[] jsonArray) where T1 : class
        {
            MemoryStream jsonMem = new();
            try
            {
                jsonMem.Write(jsonArray, 0, jsonArray.Length);
                return JsonToStruct<T1>(jsonMem);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }
        public static MemoryStream? StructToJsonMem<T1>(T1 structInstance) where T1 : class
        {
            MemoryStream ms = new();
            DataContractJsonSerializer json = new(typeof(T1));
            try
            {
                // On success the stream holds UTF-8 JSON and is positioned at its end; the caller
                // owns it.
                json.WriteObject(ms, structInstance);
                return ms;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return null;
            }
        }
        public static string StructToJsonStr<T1>(T1 structInstance) where T1 : class
        {
            try
            {
                MemoryStream? ms = StructToJsonMem(structInstance);
                if (ms != null)
                {
                    ms.Position = 0;
                    // ToArray copies the whole buffer regardless of Position, and
                    // DataContractJsonSerializer writes UTF-8, so the bytes decode straight to the
                    // JSON text.
                    return Encoding.UTF8.GetString(ms.ToArray());
                }
            }
            catch (Exception ex)
            {
                TLogger.Append("StructToJsonStr = " + ex.Message, TLogger.TType.tError);
            }
            return "";
        }
        #endregion
        public static T? ReadLocalJsonFileToStruct<T>(string jsonPath) where T : class
        {
            try
            {
                if (string.IsNullOrEmpty(jsonPath)) { return null; }
                // FilePathToTextStr gives empty text for a missing file, which fails to parse and
                // so yields null.
                return JsonToStruct<T>(TFileUtils.FilePathToTextStr(jsonPath));
            }
            catch (Exception ex)
            {
                TLogger.Append("ReadLocalJsonFile" + "\t" + ex.Message, TLogger.TType.tError);
            }
            return null;
        }
        public static string DictSerialize<T1, T2>(IDictionary<T1, T2> dic)
        {
            string str = "";
            try
            {
                // On failure str stays empty and the error is logged.
                str = JsonSerializer.Serialize(dic);
            }
            catch (Exception ex)
            {
                TLogger.Append("DictSerialize" + "\t" + ex.Message, TLogger.TType.tError);
            }
            return str;
        }
    }
}
