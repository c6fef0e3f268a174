/*
 * Saves a PNG snapshot of a view's drawing cache at the path GetImagePath builds from the given
 * name, creating the folder first. It returns true once the file is written; any exception is
 * logged by message only and reported as false.
 */
using A1207Shared;
using Android.Graphics;
using Android.Views;
using EVROLIN;
using System;
using System.IO;

namespace GaugeMonitor.Utils {
    public class FileHelper : A1207Shared.Utils.FileHelper {
        /// <summary>
        /// Сделать скриншот View и сохранить под указанным именем
        /// </summary>
        public static bool MakeScreenshotAndSave(View view, string fileName) {
            try {
                string path = GetImagePath(fileName);
                string dir = Path.GetDirectoryName(path);
                if (dir != null && !Directory.Exists(dir)) {
                    Directory.CreateDirectory(dir);
                }
                // The cache must be turned on before DrawingCache is read, and CreateBitmap copies
                // it so the copy survives turning the cache off again on the next line.
                view.DrawingCacheEnabled = true;
                using Bitmap bitmap = Bitmap.CreateBitmap(view.DrawingCache);
                view.DrawingCacheEnabled = false;
                // FileMode.Create overwrites any file already saved under the same name.
                using var fs = new FileStream(path, FileMode.Create);
                bitmap.Compress(Bitmap.CompressFormat.Png, 100, fs);
                fs.Flush();
                bitmap.Recycle();
                return true;
            } catch (Exception e) {
                EVROLIN.Utils.Log.Error(e.Message);
            }
            return false;
        }

    }
}
