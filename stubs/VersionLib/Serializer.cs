// Stand-in for the outside VersionLib library: saves and reads object graphs in files of this
// stand-in's own binary format (see BinaryGraph). A file that does not exist, or that is not in
// this format, reads as null.
using System;
using System.IO;

namespace VersionLib
{
    public static class Serializer
    {
        /// <summary>Extension added to record names that do not already end with it.</summary>
        public const string Extension = ".bin";

        /// <summary>
        /// Saves a record as NAME.bin in the program folder (AppContext.BaseDirectory).
        /// </summary>
        public static void SaveToBinary(VersionInformation information, string name)
        {
            SaveToBinary(information, name, null);
        }

        /// <summary>
        /// Saves a record as NAME.bin in the given folder, created if missing. A rooted name is
        /// used as it is.
        /// </summary>
        public static void SaveToBinary(VersionInformation information, string name, string folder)
        {
            SaveBinFile(information, RecordPath(name, folder));
        }

        /// <summary>
        /// Reads NAME.bin from the program folder; a rooted name (a full path) is used as it is.
        /// Returns null when the file is missing or holds no VersionInformation.
        /// </summary>
        public static VersionInformation ReadFromBinary(string name)
        {
            return ReadFromBinary(name, null);
        }

        public static VersionInformation ReadFromBinary(string name, string folder)
        {
            return ReadBinFile(RecordPath(name, folder)) as VersionInformation;
        }

        /// <summary>
        /// Writes any object graph (public and private fields, arrays, lists, dictionaries) to
        /// the exact path given.
        /// </summary>
        public static void SaveBinFile(object graph, string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                throw new ArgumentException("A file path is needed.", nameof(path));
            }
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            using (FileStream stream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                BinaryGraph.Write(stream, graph);
            }
        }

        /// <summary>
        /// Reads the object graph saved by SaveBinFile; null when the file is missing or is not
        /// in this format.
        /// </summary>
        public static object ReadBinFile(string path)
        {
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path))
            {
                return null;
            }
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return BinaryGraph.Read(stream);
            }
        }

        private static string RecordPath(string name, string folder)
        {
            if (string.IsNullOrWhiteSpace(name))
            {
                throw new ArgumentException("A record name is needed.", nameof(name));
            }
            if (!name.EndsWith(Extension, StringComparison.OrdinalIgnoreCase))
            {
                name += Extension;
            }
            return Path.Combine(folder ?? AppContext.BaseDirectory, name);
        }
    }
}
