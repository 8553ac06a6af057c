/*
 * Reads and writes small named files in a gamedata folder under temporaryCachePath, or in
 * PlayerPrefs when SaveContentToPrefs is set. With SaveContentToPrefs false and HaveDictionary
 * true, the file branch runs and names keep their slashes as subfolders. Every path is built as
 * TempDictionary + "/" + AddDictionary + name, so all methods resolve a name to the same file.
 * Text is encoded as UTF-8 on write, and the read methods catch failures and return a default or
 * null.
 */
using System;
using System.IO;
using UnityEngine;
using Galletor.Framework.Log;
using System.Text;

namespace Galletor.Hunter.Framework.Util
{
    class SFile
    {
        public static void file_write_contents(string fileName, string data)
        {

            if(string.IsNullOrEmpty(fileName))
            {
                return;
            }

            try
            {
                // Failures in either branch are caught and logged, so the caller gets no
                // exception.
                if (SaveContentToPrefs)
                {
                    fileName = UpdateFileName(fileName);
                    SavePlayerPref(fileName, data);
                }
                else
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(data);
                    file_write_contents(fileName, bytes);
                }
            }
            catch (Exception e)
            {
                MLogger.LogError(string.Format("Write file failed -> {0} {1}", fileName, e));
            }
        }

        public static void deleteFile(string fileName)
        {
            if(string.IsNullOrEmpty(fileName))
            {
                return;
            }
            fileName = UpdateFileName(fileName);
            if (SaveContentToPrefs)
            {
                if (PlayerPrefs.HasKey(fileName))
                {
                    PlayerPrefs.DeleteKey(fileName);
                }
            }
            else
            {
                // The path is built as in file_write_contents, so a name deletes the file that was
                // written under it.
                string pathfile = TempDictionary + "/" + AddDictionary + fileName;
                if (File.Exists(pathfile))
                {
                    File.Delete(pathfile);
                }
            }
        }
        
        public static bool check_file_exsit(string fileName)
        {
            fileName = UpdateFileName(fileName);
            if (SaveContentToPrefs)
            {
                return PlayerPrefs.HasKey(fileName);
            }
            else
            {
                string pathfile = TempDictionary + "/" + AddDictionary + fileName;
                return File.Exists(pathfile);
            }
        }
        public static string file_get_contents(string fileName, string defaultstr = null)
        {
            // defaultstr comes back for an empty name, a missing or empty PlayerPrefs value, or
            // any read failure; ResourceSystem passes string.Empty and treats that as no saved
            // file.
            string fileBuffer = defaultstr;
            if (!string.IsNullOrEmpty(fileName))
            {
                fileName = UpdateFileName(fileName);
                if (SaveContentToPrefs)
                {
                    fileBuffer = GetPlayerPref(fileName);
                    if (string.IsNullOrEmpty(fileBuffer))
                    {
                        fileBuffer = defaultstr;
                    }
                }
                else
                {
                    MLogger.Log("read " + TempDictionary + "/" + AddDictionary + fileName);
                    try
                    {
                        string pathfile = TempDictionary + "/" + AddDictionary + fileName;
                        // A missing file throws here and is reported through the catch as not
                        // found.
                        FileStream file = new FileStream(pathfile, FileMode.Open);
                        StreamReader sr = new StreamReader(file);
                        fileBuffer = sr.ReadToEnd();
                        sr.Close();
                        file.Close();
                        file.Dispose();
                        sr.Dispose();
                    }
                    catch(Exception Exception)
                    {
                        MLogger.Log("file not found " + TempDictionary + "/" + AddDictionary + fileName + " " +Exception.ToString());
                        fileBuffer = defaultstr;
                    }
                }
            }
            return fileBuffer;
        }
        public static byte[] file_get_contents_byte(string fileName)
        {
            // Returns null for an empty name or any read failure.
            byte[] fileBuffer = null;
            if (!string.IsNullOrEmpty(fileName))
            {
                fileName = UpdateFileName(fileName);
                MLogger.Log("read " + TempDictionary + "/" + AddDictionary + fileName);
                try
                {
                    string pathfile = TempDictionary + "/" + AddDictionary + fileName;
                    fileBuffer = File.ReadAllBytes(pathfile);
                }
                catch (Exception Exception)
                {
                    MLogger.Log("file not found " + TempDictionary + "/" + AddDictionary + fileName + " " + Exception.ToString());
                }
            }
            return fileBuffer;
        }
        static string AddDictionary
        {
            get
            {
                if(HaveDictionary)
                {
                    return "gamedata/";
                }
                return string.Empty;
            }
        }

        static string UpdateFileName(string fileName)
        {
            // With HaveDictionary true, names pass unchanged; otherwise slashes become
            // underscores, so a/b.txt becomes a_b.txt and everything lands in one folder.
            if (HaveDictionary)
            {
                return fileName;
            }
            if (!string.IsNullOrEmpty(fileName))
            {
                return fileName.Replace("/", "_");
            }
            return fileName;
        }

        internal static bool HaveDictionary
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both switches are constants, so each method takes only one of its storage branches.
        /// </summary>
        public static bool SaveContentToPrefs
        {
            get
            {
                return false;
            }
        }
        static public string TempDictionary
        {
            get
            {
                return Application.temporaryCachePath;
            }
        }
        internal static void SavePlayerPref(string label,string content)
        {
            // The existing key is deleted before SetString, and Save writes PlayerPrefs to disk at
            // once.
            if (PlayerPrefs.HasKey(label))
            {
                PlayerPrefs.DeleteKey(label);
            }
            PlayerPrefs.SetString(label, content);
            PlayerPrefs.Save();
        }
        internal static string GetPlayerPref(string label)
        {
            if (PlayerPrefs.HasKey(label))
            {
                return PlayerPrefs.GetString(label);
            }
            return null;
        }
        internal static void file_write_contents(string fileName, byte[] data)
        {
            fileName = UpdateFileName(fileName);
            MLogger.Log("write " + TempDictionary + "/" + AddDictionary + fileName);
            string pathfile = TempDictionary + "/" + AddDictionary + fileName;
            int at;
            // A name with a folder part gets that folder created first, so ui/a.txt creates
            // gamedata/ui/; otherwise only the gamedata folder itself is ensured.
            if ((at = fileName.LastIndexOf("/")) >= 0)
            {
                string path = fileName.Substring(0, at + 1);
                if (!Directory.Exists(TempDictionary + "/" + AddDictionary + path))
                {
                    Directory.CreateDirectory(TempDictionary + "/" + AddDictionary + path);
                }
            }
            else if (!Directory.Exists(TempDictionary + "/" + AddDictionary))
            {
                Directory.CreateDirectory(TempDictionary + "/" + AddDictionary);
            }
            // FileMode.Create overwrites an existing file; errors here are not caught in this
            // method, unlike in the string overload.
            FileStream file = new FileStream(pathfile, FileMode.Create);
            file.Write(data, 0, data.Length);
            file.Close();
            file.Dispose();
        }
        public static void DeleteFilesWithNameStart(string prefix)
        {
            string path = TempDictionary + "/" + AddDictionary;
            if (!Directory.Exists(path))
            { return; }
            string[] files = Directory.GetFiles(path);
            foreach(string it in files)
            {
                // Directory.GetFiles returns full paths that begin with path, so finding prefix
                // exactly at path.Length means the file name starts with it. With prefix LOCAL,
                // gamedata/LOCAL_ASSETVERSION matches and gamedata/x_LOCAL does not; only files
                // directly in the folder are checked.
                if (it.IndexOf(prefix, path.Length) == path.Length)
                {
                    File.Delete(it);
                }
            }
        }
        public static void DeleteAllFilesInDictionary(string path)
        {
            string pathDic = TempDictionary + "/" + AddDictionary + path;
            if (!Directory.Exists(pathDic))
            {
                Debug.LogError("不存在");
                return;
            }
            // Only top-level files are deleted; subfolders and their files remain.
            string[] files = Directory.GetFiles(pathDic);
            foreach (string it in files)
            {
                File.Delete(it);
            }
        }
        public static int GetFileNumInDic(string path)
        {
            string pathDic = TempDictionary + "/" + AddDictionary + path;
            // A missing folder counts as zero files, and subfolders are not counted.
            if (!Directory.Exists(pathDic))
            {
                return 0;
            }
            string[] files = Directory.GetFiles(pathDic);
            return files.Length;
        }
        public static string GetPath()
        {
            // Returns the folder that holds every file, ending in gamedata/.
            return TempDictionary + "/" + AddDictionary;
        }
    }
}
