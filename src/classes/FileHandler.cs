/*
 * Writes, reads and deletes whole files in the application's isolated storage as byte arrays,
 * opening the per-application store anew for each call and disposing it afterwards.
 */
using System.IO;
using System.IO.IsolatedStorage;

namespace WP7_VoiceRecorder.classes
{
    public static class FileHandler
    {
        public static void WriteByteFile(string name, byte[] bytes)
        {
            // FileMode.CreateNew throws if a file with this name already exists, so an old file
            // must be removed first, for example through DeleteFile.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (IsolatedStorageFileStream stream = new IsolatedStorageFileStream(name, FileMode.CreateNew, FileAccess.Write, store))
            {
                foreach (byte value in bytes)
                {
                    stream.WriteByte(value);
                }
                stream.Flush();
                stream.Close();
            }
        }

        public static byte[] ReadByteFile(string name)
        {
            byte[] data;
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // A missing file gives null rather than an exception, so callers must check for
                // null.
                if (!store.FileExists(name))
                {
                    return null;
                }

                IsolatedStorageFileStream stream = store.OpenFile(name, FileMode.Open, FileAccess.Read);
                data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                stream.Dispose();
            }
            return data;
        }

        public static void DeleteFile(string name)
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                // A name that does not exist is quietly ignored.
                if (store.FileExists(name))
                {
                    store.DeleteFile(name);
                }
            }
        }
    }
}
