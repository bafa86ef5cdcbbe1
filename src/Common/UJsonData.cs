/*
 * Reads and writes objects of type T as JSON through LitJson. Reads come from a Unity Resources
 * text asset or from a file under Application.persistentDataPath. The persist methods resolve a
 * relative path against that folder and then use the private Load and Store.
 */
using System.IO;

using UnityEngine;
using LitJson;

namespace Common {
    /// <summary>
    /// JSON utility.
    /// </summary>
    public class UJsonData<T> {
        /// <summary>
        /// Load from resource.
        /// </summary>
        public T LoadResource(string path) {
            // Only the file name, without folder or extension, is the resource key, so
            // "cfg/lang.json" loads "lang". A missing asset makes text null, and text.text then
            // throws.
            string key = Path.GetFileNameWithoutExtension(path);
            TextAsset text = Resources.Load(key, typeof(TextAsset)) as TextAsset;
            JsonReader reader = new JsonReader(text.text);
            return JsonMapper.ToObject<T>(reader);
        }

        /// <summary>
        /// Load from platform persist folder.
        /// </summary>
        public T LoadPersist(string path) {
            string path1 = PersistPath(path);
            return Load(path1);
        }

        /// <summary>
        /// Store to platform persist folder.
        /// </summary>
        public void StorePersist(string path, T data) {
            string path1 = PersistPath(path);
            // Creates any missing parent folders first, since File.OpenWrite needs the folder to
            // exist.
            Directory.CreateDirectory(Path.GetDirectoryName(path1));
            Store(path1, data);
        }

        public string PersistPath(string path) {
            // Following Path.Combine, an absolute path replaces the persistent folder entirely.
            return Path.Combine(Application.persistentDataPath, path);
        }

        /// <summary>
        /// Load from file system.
        /// </summary>
        private static T Load(string path) {
            using (FileStream fd = File.OpenRead(path)) {
                using (StreamReader stream = new StreamReader(fd)) {
                    JsonReader reader = new JsonReader(stream);
                    return JsonMapper.ToObject<T>(reader);
                }
            }
        }

        /// <summary>
        /// Store to file system.
        /// </summary>
        private static void Store(string path, T data) {
            using (FileStream fd = File.OpenWrite(path)) {
                // OpenWrite does not truncate, so this clears old bytes that a shorter JSON would
                // otherwise leave at the end.
                fd.SetLength(0);
                // Disposing the writer flushes it before the file stream closes.
                using (StreamWriter stream = new StreamWriter(fd)) {
                    JsonWriter writer = new JsonWriter(stream);
                    writer.PrettyPrint = true;
                    JsonMapper.ToJson(data, writer);
                }
            }
        }
    }
}
