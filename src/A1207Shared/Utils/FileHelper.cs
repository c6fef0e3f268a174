/*
 * Places measurement files under an A1207 folder on external storage: images, raw packets and
 * B-scans each have a subfolder, and the grid is saved as Const.DATA_FILE at the top. Saves create
 * their folder on demand. Packet and B-scan saves catch exceptions, log them and return false,
 * while SaveMeasureData lets I/O errors reach the caller. Loaders return null for a missing file
 * or unparsable JSON.
 */
using System;
using A1207Shared;
using Android.OS;
using System.IO;
using EVROLIN.Utils;
using Newtonsoft.Json;

namespace A1207Shared.Utils
{
    public class FileHelper
    {
        /// <summary>
        /// Each absolute path is rebuilt from the external storage root on every access.
        /// </summary>
        public static string DirectoryPath => Android.OS.Environment.ExternalStorageDirectory.AbsolutePath + "/A1207/";
        public static string ImagesRelativePath => "images/";
        public static string PacketsRelativePath => "packets/";
        public static string BscansRelativePath => "bscans/";
        public static string ImagesAbsolutePath => Path.Combine(DirectoryPath, ImagesRelativePath);
        public static string PacketsAbsolutePath => Path.Combine(DirectoryPath, PacketsRelativePath);
        public static string BscansAbsolutePath => Path.Combine(DirectoryPath, BscansRelativePath);

        public static string GetImagePath(string fileName)
        {
            return Path.Combine(ImagesAbsolutePath, fileName);
        }

        public static string GetPacketPath(string fileName)
        {
            return Path.Combine(PacketsAbsolutePath, fileName);
        }

        public static string GetBscanPath(string fileName)
        {
            return Path.Combine(BscansAbsolutePath, fileName);
        }

        /// <summary>
        /// Writes the bytes the packet was built from, not a re-encoding of its fields. A null
        /// packet returns false without touching the disk.
        /// </summary>
        public static bool MakePacketAndSave(Packet packet, string fileName)
        {
            if (packet == null)
            { 
                return false; 
            }
            try
            {
                var path = GetPacketPath(fileName);

                var directoryName = Path.GetDirectoryName(path);
                if (directoryName != null && !Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                File.WriteAllBytes(path, packet.Bytes);
                return true;
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
            return false;
        }

        public static bool MakeBscanAndSave(MeasureBscan bscan)
        {
            try
            {
                // The name is the current time turned into a timestamp by DateTimeHelper, and its
                // .json extension is what ListBscanFiles matches.
                var path = GetBscanPath($"{DateTimeHelper.DatetimeToTimestamp(DateTime.Now)}.json");

                var directoryName = Path.GetDirectoryName(path);
                if (directoryName != null && !Directory.Exists(directoryName))
                {
                    Directory.CreateDirectory(directoryName);
                }

                var data = MeasureBscan.Serialize(bscan);
                File.WriteAllText(path, data);
                return true;
            }
            catch (Exception e)
            {
                Log.Error(e.Message);
            }
            return false;
        }

        public static MeasureBscan LoadBscanFromFile(string fileName)
        {
            var path = GetBscanPath(fileName);
            if (File.Exists(path))
            {
                // Only JsonException is caught here; errors from reading the file reach the
                // caller.
                var dataString = File.ReadAllText(path);
                try
                {
                    return MeasureBscan.Deserialize(dataString);
                }
                catch (JsonException e)
                {
                    Log.Error(e.Message);
                }
                return null;
            }
            return null;
        }

        public static FileInfo[] ListBscanFiles()
        {
            // A missing folder gives an empty array instead of an exception, so listing works
            // before anything has been saved.
            var d = new DirectoryInfo(BscansAbsolutePath);
            if (!d.Exists)
            {
                return new FileInfo[] { };
            }
            return d.GetFiles("*.json");
        }

        public static void SaveMeasureData(MeasureData data)
        {
            if (data == null)
            { 
                return; 
            }

            if (!Directory.Exists(DirectoryPath))
            {
                Directory.CreateDirectory(DirectoryPath);
            }

            var json = MeasureData.Serialize(data);
            // Replaces the whole file with the current groups; the Group and Cell selection is not
            // part of it.
            File.WriteAllText(Path.Combine(DirectoryPath, Const.DATA_FILE), json);
        }

        public static MeasureData LoadDataFromFile()
        {
            var path = Path.Combine(DirectoryPath, Const.DATA_FILE);
            if (File.Exists(path))
            {
                var dataString = File.ReadAllText(path);
                try
                {
                    // Invalid JSON also yields null, so callers see the same result as for a
                    // missing file.
                    return MeasureData.Deserialize(dataString);
                }
                catch (JsonException e)
                {
                    Log.Error(e.Message);
                }
                return null;
            }
            return null;
        }
    }
}
