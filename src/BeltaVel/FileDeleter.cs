using System;
using System.IO;

namespace BeltaVel
{
    public static class FileDeleter
    {
        /// <summary>
        /// Deletes the file; false when it does not exist or can't be deleted.
        /// </summary>
        public static bool DeleteFile(string path)
        {
            if (!File.Exists(path))
            {
                return false;
            }
            try
            {
                File.Delete(path);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
