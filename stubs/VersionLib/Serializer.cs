// Stand-in for the outside VersionLib library: saves an object to a file and reads it back. The
// file holds the object's type name ("Full.Name, AssemblyName") on its first line and the object
// as XmlSerializer writes it after that. A file that does not exist, or that does not hold such a
// record, reads as null.
using System;
using System.IO;
using System.Xml.Serialization;

namespace VersionLib
{
    public static class Serializer
    {
        /// <summary>The types VersionInformation's object members hold besides int.</summary>
        private static readonly Type[] ExtraTypes = { typeof(string[]), typeof(byte[]) };

        /// <summary>
        /// Saves a record as NAME.bin in the program folder (AppContext.BaseDirectory).
        /// </summary>
        public static void SaveToBinary(VersionInformation information, string name)
        {
            SaveToBinary(information, name, null);
        }

        /// <summary>
        /// Saves a record as NAME.bin in the given folder. A rooted name is used as it is.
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
        /// Writes an object (its public properties and fields) to the exact path given.
        /// </summary>
        public static void SaveBinFile(object graph, string path)
        {
            Type type = graph.GetType();
            using (StreamWriter writer = new StreamWriter(path))
            {
                writer.WriteLine(type.FullName + ", " + type.Assembly.GetName().Name);
                new XmlSerializer(type, ExtraTypes).Serialize(writer, graph);
            }
        }

        /// <summary>
        /// Reads the object saved by SaveBinFile; null when the file is missing or holds no such
        /// record.
        /// </summary>
        public static object ReadBinFile(string path)
        {
            if (!File.Exists(path))
            {
                return null;
            }
            using (StreamReader reader = new StreamReader(path))
            {
                try
                {
                    // A first line that is no type name gives null, or FileLoadException when
                    // its assembly part is malformed; XML that does not fit the type gives
                    // InvalidOperationException.
                    Type type = Type.GetType(reader.ReadLine() ?? string.Empty, false);
                    return type == null ? null : new XmlSerializer(type, ExtraTypes).Deserialize(reader);
                }
                catch (Exception e) when (e is InvalidOperationException || e is FileLoadException)
                {
                    return null;
                }
            }
        }

        private static string RecordPath(string name, string folder)
        {
            if (!name.EndsWith(".bin", StringComparison.OrdinalIgnoreCase))
            {
                name += ".bin";
            }
            return Path.Combine(folder ?? AppContext.BaseDirectory, name);
        }
    }
}
