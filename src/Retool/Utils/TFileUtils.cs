using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using static Retool.Utils.TFileUtils;

namespace Retool.Utils
{
    /// <summary>
    /// Pairs a file system entry with its kind. GetInfo is null when GetFileType is none.
    /// </summary>
    public struct FileOrDirInfo<T> where T : FileSystemInfo
    {
        public FileOrDirInfo(T fileOrDirInfo, FileOrDir fileOrDir)
        {
            GetInfo = fileOrDirInfo;
            GetFileType = fileOrDir;
        }
        public T GetInfo { get; }
        public FileOrDir GetFileType { get; }
    }
    public class TFileUtils
    {
        /// <summary>
        /// Convert pathName to a directory list of 1 or more. If NG is empty.
        /// </summary>
        /// <param name="pathName"></param>
        /// <returns>Returns an empty list when processing fails.</returns> 
        public static IList<DirectoryInfo> PathToDirectoryList(string pathName)
        {
            List<DirectoryInfo> dirs = new List<DirectoryInfo>();
            try
            {
                // An empty path returns an empty list. A null path throws here, is caught and also
                // yields an empty list.
                if (pathName.Length > 0)
                {
                    string dirRoot = Directory.GetDirectoryRoot(pathName); // C:\
                    // With a trailing separator the first parent is pathName itself.
                    string p = pathName.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                    // Each pass adds the parent of p and climbs one level until the root is
                    // reached. Example: C:\a\b collects C:\a\b, C:\a, C:\. A root path alone
                    // returns an empty list.
                    while (dirRoot != p)
                    {
                        DirectoryInfo? pDir = Directory.GetParent(p);
                        dirs.Add(pDir!);
                        p = pDir!.FullName;
                    }
                    // Root first, so ForceDirectories creates each parent before its children.
                    dirs.Reverse();
                    return dirs;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return dirs;
        }


        /// <summary>
        /// Make all missing directories.
        /// </summary>
        /// <param name="fullPathDirName"></param>
        public static void ForceDirectories(string fullPathDirName)
        {
            try
            {
                // Failures are printed and swallowed, so callers cannot tell from this call
                // whether the directory now exists.
                var dirs = PathToDirectoryList(fullPathDirName);
                foreach (DirectoryInfo dir in dirs)
                {
                    if (!Directory.Exists(dir.FullName))
                    {
                        DirectoryInfo di = Directory.CreateDirectory(dir.FullName);
                        if (di.Exists)
                        {
                            Console.WriteLine("ディレクトリ作成 = {0}", di.FullName);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }
        public static String GetDocumentDirPath()
        {
            String sDocumentDirPath = "";
            try
            {
                sDocumentDirPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // Always appends a backslash, not Path.DirectorySeparatorChar. If the folder is
                // unavailable, GetFolderPath returns an empty string and the result is a lone
                // backslash.
                sDocumentDirPath += "\\";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }

            return sDocumentDirPath;
        }
        /// <summary>
        /// Returning the user profile of the current user.
        /// </summary>
        public static string GetMyDirPath() => Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
        /// <summary>
        /// Getting a file object.
        /// </summary>
        /// <param name="filePathName"></param>
        public static FileInfo GetFileInfo(string filePathName) => new(filePathName);
        /// <summary>
        /// Getting a directory object.
        /// </summary>
        /// <param name="dirPathName"></param>
        public static DirectoryInfo GetDirectory(string dirPathName) => new(dirPathName);
        /// <summary>
        /// This means the file exists. TargetType is FileInfo or DirectoryInfo.
        /// </summary>
        /// <param name="info"></param>
        public static bool PathExists<T1>(ref T1 info) where T1 : FileSystemInfo
        {
            if (info is null) { return false; }
            return info.Exists;
        }
        /// <summary>
        /// Determine if the file exists.
        /// </summary>
        /// <param name="fileInfo"></param>
        public static bool FileExists(ref FileInfo fileInfo) => PathExists(ref fileInfo);
        public static bool FileExists(string fileName)
        {
            FileInfo fileInfo = new(fileName);
            return FileExists(ref fileInfo);
        }
        /// <summary>
        /// Determine if the directory exists.
        /// </summary>
        /// <param name="directoryInfo"></param>
        public static bool DirectoryExists(ref DirectoryInfo directoryInfo) => PathExists(ref directoryInfo);
        public static bool DirectoryExists(string directoryName)
        {
            DirectoryInfo directoryInfo = new(directoryName);
            return DirectoryExists(ref directoryInfo);
        }

        /// <summary>
        /// Returns the file name as a string.
        /// </summary>
        /// <param name="fullPath"></param>
        public static string GetFileName(string fullPath) => Path.GetFileName(fullPath);
        /// <summary>
        /// This returns a "FileInfo" or "DirectoryInfo" object.
        /// returns an object with the function responsible for determining if the file or folder exists.
        /// </summary>
        /// <param name="fileName"></param>
        public static FileOrDirInfo<FileSystemInfo> FileNameToFileOrDirInfo(string fileName)
        {
            var result = new FileOrDirInfo<FileSystemInfo>(null, FileOrDir.none);
            try
            {
                // Directories are tested first, so a directory path is never reported as a file. A
                // path that is neither returns none with null info.
                if (DirectoryExists(fileName))
                {
                    return new(new DirectoryInfo(fileName), FileOrDir.dir);
                }
                else if (FileExists(fileName))
                {
                    return new(new FileInfo(fileName), FileOrDir.file);
                }
                return result;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return result;
            }
        }

        private static string[] DirGetFileNames(string path, string searchPattern)
        {
            // The first pass searches recursively. If it throws, e.g. on an unreadable
            // subdirectory, the second pass lists only the top level. If both fail, each failure
            // is logged and an empty array is returned.
            for (int i = 0; i < 2; i++)
            {
                try
                {
                    switch (i)
                    {
                        case 0:
                            return Directory.GetFiles(path, searchPattern, System.IO.SearchOption.AllDirectories);
                        case 1:
                            return Directory.GetFiles(path, searchPattern, System.IO.SearchOption.TopDirectoryOnly);
                    }
                }
                catch (Exception ex)
                {
                    TLogger.Append("DirGetFileNames " + path + "\t" + ex.Message, TLogger.TType.tError);
                }
            }
            return [];
        }
        /// <summary>
        /// Convert pathName by, file1.txt, /path1/file1.txt to fileInfo a list of 1 or more.
        /// </summary>
        /// <param name="pathName"></param>
        /// <returns>Returns an empty list when processing fails.</returns>
        public static IList<FileInfo> PathToFileInfoList(string pathName, bool autoMode)
        {
            List<FileInfo> FileInfoList = new();
            try
            {
                // \\?\ long paths.
                foreach (var item in autoMode ? DirGetFileNames(pathName, "*") : Directory.GetFiles(pathName, "*", System.IO.SearchOption.AllDirectories))
                {
                    var fileOrDir = FileNameToFileOrDirInfo(item);
                    switch (fileOrDir.GetFileType)
                    {
                        case FileOrDir.file:
                            {
                                FileInfo fileInfo = (FileInfo)fileOrDir.GetInfo;
                                FileInfoList.Add(fileInfo);
                                break;
                            }
                        case FileOrDir.dir:
                            break;
                    }
                }
                return FileInfoList;
            }
            catch (Exception ex)
            {
                TLogger.Append("PathToFileInfoList " + pathName + "\t" + ex.Message, TLogger.TType.tError);
            }
            return FileInfoList;
        }
        /// <summary>
        /// Keeps only files written strictly after thresholdDateTime, keyed by full path. Unlike
        /// the other overloads, it returns null rather than an empty collection on failure.
        /// </summary>
        public static IDictionary<string, FileInfo>? PathToFileInfoList(string pathName, DateTime thresholdDateTime, string searchPtn = "*")
        {
            try
            {
                Dictionary<string, FileInfo> FileInfoList = new();

                // \\?\ long paths.
                foreach (var item in Directory.GetFiles(pathName, searchPtn, System.IO.SearchOption.AllDirectories))
                {
                    var fileOrDir = FileNameToFileOrDirInfo(item);
                    switch (fileOrDir.GetFileType)
                    {
                        case FileOrDir.file:
                            {
                                FileInfo fileInfo = (FileInfo)fileOrDir.GetInfo;
                                if (fileInfo.LastWriteTime > thresholdDateTime)
                                {
                                    FileInfoList.Add(fileInfo.FullName, fileInfo);
                                }
                                break;
                            }
                        case FileOrDir.dir:
                            break;
                    }
                }
                return FileInfoList;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Convert pathName by, file1.txt, /path1/file1.txt to fileInfo a list of 1 or more.
        /// </summary>
        /// <param name="pathName"></param>
        /// <returns>Returns an empty list when processing fails.</returns>
        public static IList<FileInfo> PathToFileInfoList(string pathName)
        {
            List<FileInfo> FileInfoList = new();
            try
            {
                // \\?\ long paths.
                foreach (var item in Directory.GetFiles(pathName, "*", System.IO.SearchOption.AllDirectories))
                {
                    var fileOrDir = FileNameToFileOrDirInfo(item);
                    switch (fileOrDir.GetFileType)
                    {
                        case FileOrDir.file:
                            {
                                FileInfo fileInfo = (FileInfo)fileOrDir.GetInfo;
                                FileInfoList.Add(fileInfo);
                                break;
                            }
                        case FileOrDir.dir:
                            break;
                    }
                }
                return FileInfoList;
            }
            catch (Exception)
            {
                return FileInfoList;
            }
        }
        /// <summary>
        /// Concatenate dirBase and newValue with the system standard delimiter.
        /// </summary>
        /// <param name="dirBase"></param>
        /// <param name="newValue"></param>
        public static string BaseDirConcatValuethroughSeparator(string dirBase, string newValue)
        {
            try
            {
                // Only Path.DirectorySeparatorChar counts as a trailing separator. Both "C:\dir\"
                // and "C:\dir" with "a.txt" give "C:\dir\a.txt". An empty dirBase makes Substring
                // throw, which returns "".
                string compareStr = dirBase.Substring(dirBase.Length - 1);
                string seStr = string.Format("{0}", Path.DirectorySeparatorChar);
                if (compareStr == seStr)
                {
                    return string.Format("{0}{1}", dirBase, newValue);
                }
                return string.Format("{0}{1}{2}", dirBase, Path.DirectorySeparatorChar, newValue);
            }
            catch (Exception)
            {
                return "";
            }
        }

        // ファイル拡張子置換
        // C:\PathToFile\file1.png, "" => "file1"
        // C:\PathToFile\file2.png, ".bmp" => "file2.bmp"
        public static string ChangeExtension(string fName, string ext)
        {
            // The directory part is dropped too, and ext must carry its own leading dot.
            string fileName = Path.GetFileNameWithoutExtension(fName);
            if (!string.IsNullOrEmpty(ext))
            {
                return fileName + ext;
            }
            return fileName;
        }
        /// <summary>
        /// Load the text line by line and return it as a list. 
        /// </summary>
        /// <param name="fullPathFName"></param>
        /// <param name="enc"></param>
        public static List<string> LoadText(string fullPathFName, Encoding enc)
        {
            List<string> strings = new();
            try
            {
                // A missing file gives an empty list. Other I/O errors propagate to the caller.
                if (FileExists(fullPathFName))
                {
                    StreamReader sr = new(fullPathFName, enc);
                    string? line = sr.ReadLine();
                    while (line != null)
                    {
                        strings.Add(line);
                        line = sr.ReadLine();
                    }
                    sr.Close();
                }
            }
            catch (Exception)
            {
                throw;
            }
            return strings;
        }
        /// <summary>
        /// Return the path of the special folder.
        /// </summary>
        /// <param name="specialFolderNum">Specify the Environment.SpecialFolder with an enum.</param>
        public static string GetDocumentDirPath(Environment.SpecialFolder specialFolderNum = Environment.SpecialFolder.Personal)
        {
            String sDocumentDirPath = "";
            try
            {
                sDocumentDirPath = Environment.GetFolderPath(specialFolderNum);
                sDocumentDirPath += "\\";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            return sDocumentDirPath;
        }

        /// <summary>
        /// Read the whole file as a string and return it.
        /// </summary>
        /// <param name="filePath"></param>
        public static string FilePathToTextStr(string filePath)
        {
            try
            {
                // A missing file returns "" instead of throwing. The content is decoded as UTF-8.
                if (FileExists(filePath))
                {
                    StreamReader? sr = new(filePath, Encoding.UTF8);
                    string result = sr.ReadToEnd();
                    sr.Close();
                    return result;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return "";
        }
        /// <summary>
        /// This will write all the strings to the file.
        /// Make sure the directory exists before you call it.
        /// </summary>
        /// <param name="fullPathFileName"></param>
        /// <param name="strings"></param>
        public static void StrToFileOut(string fullPathFileName, IList<string> strings)
        {
            try
            {
                // Replaces any existing file. Encoding.UTF8 makes the writer emit a byte order
                // mark, and each string ends with Environment.NewLine.
                StreamWriter sw = new(fullPathFileName, false, System.Text.Encoding.UTF8);
                foreach (string str in strings)
                {

                    sw.WriteLine(str);
                }
                sw.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }
    }
}
