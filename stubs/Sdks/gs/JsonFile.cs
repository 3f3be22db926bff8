// Stand-in for the game's backend client (gs): reads and writes the JSON files that replace the network.
using System.Collections.Generic;
using System.IO;

namespace gs.data.web
{
    public static class JsonFile
    {
        /// <summary>
        /// The object stored in the file, or an empty one when the file is absent.
        /// </summary>
        public static Dictionary<string, object> Read(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return new Dictionary<string, object>();
            }
            return JSON.Parse<Dictionary<string, object>>(File.ReadAllText(path)) ?? new Dictionary<string, object>();
        }

        public static void Write(string path, object value)
        {
            string folder = Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllText(path, JSON.Stringify(value, true));
        }
    }
}
