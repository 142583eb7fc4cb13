// Stand-in for the outside VersionLib library: the file format Serializer uses, written for this
// stand-in (BinaryFormatter is gone from .NET). Layout, all little-endian through BinaryWriter:
//   header  "VLBG" and format version byte 1
//   value   one tag byte, then:
//     Null                 nothing
//     Reference            int32 index of an object written earlier in the same file
//     Boolean .. String    the value as BinaryWriter writes it (string: length-prefixed UTF-8)
//     Enum                 type name, then the underlying number as a value
//     Bytes                int32 length, the bytes
//     Array                element type name, int32 length, each element as a value
//     Dictionary           type name, int32 count, each key and value as values
//     Object               type name, int32 field count, each field as name string and value
// Type names are "Full.Name, AssemblyName". Objects hold every instance field (public or
// private, base classes included) except delegates, pointers and [NonSerialized] ones; they are
// read back without running a constructor. Reference types are numbered in the order written,
// so shared and cyclic references come back as they were.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace VersionLib
{
    internal static class BinaryGraph
    {
        private static readonly byte[] Header = { (byte)'V', (byte)'L', (byte)'B', (byte)'G', 1 };

        private enum Tag : byte
        {
            Null = 0,
            Reference = 1,
            Boolean = 2,
            Byte = 3,
            SByte = 4,
            Int16 = 5,
            UInt16 = 6,
            Int32 = 7,
            UInt32 = 8,
            Int64 = 9,
            UInt64 = 10,
            Single = 11,
            Double = 12,
            Char = 13,
            String = 14,
            Enum = 15,
            Bytes = 16,
            Array = 17,
            Dictionary = 18,
            Object = 19
        }

        public static void Write(Stream stream, object graph)
        {
            using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write(Header);
                new GraphWriter(writer).WriteValue(graph);
            }
        }

        /// <summary>Returns null when the stream does not start with this format's header.</summary>
        public static object Read(Stream stream)
        {
            using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8, true))
            {
                byte[] head = reader.ReadBytes(Header.Length);
                if (head.Length != Header.Length)
                {
                    return null;
                }
                for (int i = 0; i < Header.Length; i++)
                {
                    if (head[i] != Header[i])
                    {
                        return null;
                    }
                }
                try
                {
                    return new GraphReader(reader).ReadValue();
                }
                catch (EndOfStreamException e)
                {
                    throw new InvalidDataException("The file ends in the middle of a record.", e);
                }
            }
        }

        private static List<FieldInfo> FieldsOf(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                foreach (FieldInfo field in t.GetFields(flags))
                {
                    Type ft = field.FieldType;
                    if (field.IsDefined(typeof(NonSerializedAttribute), false)
                        || typeof(Delegate).IsAssignableFrom(ft)
                        || ft.IsPointer || ft == typeof(IntPtr) || ft == typeof(UIntPtr))
                    {
                        continue;
                    }
                    fields.Add(field);
                }
            }
            return fields;
        }

        private static string FieldKey(FieldInfo field)
        {
            return field.DeclaringType.Name + "." + field.Name;
        }

        private static string TypeName(Type type)
        {
            return type.FullName + ", " + type.Assembly.GetName().Name;
        }

        private static Type ResolveType(string name)
        {
            Type type = Type.GetType(name, false);
            if (type == null)
            {
                int comma = name.LastIndexOf(", ", StringComparison.Ordinal);
                string fullName = comma < 0 ? name : name.Substring(0, comma);
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(fullName, false);
                    if (type != null)
                    {
                        break;
                    }
                }
            }
            if (type == null)
            {
                throw new InvalidDataException("The file names a type that cannot be found: " + name);
            }
            return type;
        }

        private class GraphWriter
        {
            private readonly BinaryWriter writer;
            private readonly Dictionary<object, int> written = new Dictionary<object, int>(ReferenceEqualityComparer.Instance);

            public GraphWriter(BinaryWriter writer)
            {
                this.writer = writer;
            }

            public void WriteValue(object value)
            {
                if (value == null)
                {
                    WriteTag(Tag.Null);
                    return;
                }
                Type type = value.GetType();
                if (type.IsEnum)
                {
                    WriteTag(Tag.Enum);
                    writer.Write(TypeName(type));
                    WriteValue(Convert.ChangeType(value, Enum.GetUnderlyingType(type)));
                    return;
                }
                if (WritePrimitive(value))
                {
                    return;
                }
                if (value is Delegate || value is MemberInfo || type.IsPointer)
                {
                    throw new NotSupportedException("A value of type " + type + " cannot be saved.");
                }
                if (!type.IsValueType)
                {
                    int index;
                    if (written.TryGetValue(value, out index))
                    {
                        WriteTag(Tag.Reference);
                        writer.Write(index);
                        return;
                    }
                    written.Add(value, written.Count);
                }
                if (value is byte[] bytes)
                {
                    WriteTag(Tag.Bytes);
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                }
                else if (value is Array array)
                {
                    if (array.Rank != 1 || array.GetLowerBound(0) != 0)
                    {
                        throw new NotSupportedException("Only one-dimensional arrays starting at 0 can be saved.");
                    }
                    WriteTag(Tag.Array);
                    writer.Write(TypeName(type.GetElementType()));
                    writer.Write(array.Length);
                    foreach (object item in array)
                    {
                        WriteValue(item);
                    }
                }
                else if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
                {
                    WriteTag(Tag.Dictionary);
                    writer.Write(TypeName(type));
                    writer.Write(dictionary.Count);
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        WriteValue(entry.Key);
                        WriteValue(entry.Value);
                    }
                }
                else
                {
                    List<FieldInfo> fields = FieldsOf(type);
                    WriteTag(Tag.Object);
                    writer.Write(TypeName(type));
                    writer.Write(fields.Count);
                    foreach (FieldInfo field in fields)
                    {
                        writer.Write(FieldKey(field));
                        WriteValue(field.GetValue(value));
                    }
                }
            }

            private bool WritePrimitive(object value)
            {
                switch (value)
                {
                    case bool v: WriteTag(Tag.Boolean); writer.Write(v); return true;
                    case byte v: WriteTag(Tag.Byte); writer.Write(v); return true;
                    case sbyte v: WriteTag(Tag.SByte); writer.Write(v); return true;
                    case short v: WriteTag(Tag.Int16); writer.Write(v); return true;
                    case ushort v: WriteTag(Tag.UInt16); writer.Write(v); return true;
                    case int v: WriteTag(Tag.Int32); writer.Write(v); return true;
                    case uint v: WriteTag(Tag.UInt32); writer.Write(v); return true;
                    case long v: WriteTag(Tag.Int64); writer.Write(v); return true;
                    case ulong v: WriteTag(Tag.UInt64); writer.Write(v); return true;
                    case float v: WriteTag(Tag.Single); writer.Write(v); return true;
                    case double v: WriteTag(Tag.Double); writer.Write(v); return true;
                    case char v: WriteTag(Tag.Char); writer.Write((ushort)v); return true;
                    case string v: WriteTag(Tag.String); writer.Write(v); return true;
                    default: return false;
                }
            }

            private void WriteTag(Tag tag)
            {
                writer.Write((byte)tag);
            }
        }

        private class GraphReader
        {
            private readonly BinaryReader reader;
            private readonly List<object> read = new List<object>();

            public GraphReader(BinaryReader reader)
            {
                this.reader = reader;
            }

            public object ReadValue()
            {
                Tag tag = (Tag)reader.ReadByte();
                switch (tag)
                {
                    case Tag.Null: return null;
                    case Tag.Reference: return ReadReference();
                    case Tag.Boolean: return reader.ReadBoolean();
                    case Tag.Byte: return reader.ReadByte();
                    case Tag.SByte: return reader.ReadSByte();
                    case Tag.Int16: return reader.ReadInt16();
                    case Tag.UInt16: return reader.ReadUInt16();
                    case Tag.Int32: return reader.ReadInt32();
                    case Tag.UInt32: return reader.ReadUInt32();
                    case Tag.Int64: return reader.ReadInt64();
                    case Tag.UInt64: return reader.ReadUInt64();
                    case Tag.Single: return reader.ReadSingle();
                    case Tag.Double: return reader.ReadDouble();
                    case Tag.Char: return (char)reader.ReadUInt16();
                    case Tag.String: return reader.ReadString();
                    case Tag.Enum: return ReadEnum();
                    case Tag.Bytes: return ReadBytes();
                    case Tag.Array: return ReadArray();
                    case Tag.Dictionary: return ReadDictionary();
                    case Tag.Object: return ReadObject();
                    default: throw new InvalidDataException("Unknown value tag " + (byte)tag + ".");
                }
            }

            private object ReadReference()
            {
                int index = reader.ReadInt32();
                if (index < 0 || index >= read.Count)
                {
                    throw new InvalidDataException("A reference points to no earlier object.");
                }
                return read[index];
            }

            private object ReadEnum()
            {
                Type type = ResolveType(reader.ReadString());
                object number = ReadValue();
                return Enum.ToObject(type, number);
            }

            private object ReadBytes()
            {
                int length = ReadLength();
                byte[] bytes = reader.ReadBytes(length);
                if (bytes.Length != length)
                {
                    throw new EndOfStreamException();
                }
                read.Add(bytes);
                return bytes;
            }

            private object ReadArray()
            {
                Type elementType = ResolveType(reader.ReadString());
                int length = ReadLength();
                Array array = Array.CreateInstance(elementType, length);
                read.Add(array);
                for (int i = 0; i < length; i++)
                {
                    object item = ReadValue();
                    if (Fits(elementType, item))
                    {
                        array.SetValue(item, i);
                    }
                }
                return array;
            }

            private object ReadDictionary()
            {
                Type type = ResolveType(reader.ReadString());
                int count = ReadLength();
                IDictionary dictionary = (IDictionary)Activator.CreateInstance(type);
                read.Add(dictionary);
                for (int i = 0; i < count; i++)
                {
                    object key = ReadValue();
                    object value = ReadValue();
                    dictionary[key] = value;
                }
                return dictionary;
            }

            private object ReadObject()
            {
                Type type = ResolveType(reader.ReadString());
                int count = ReadLength();
                object instance = RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType)
                {
                    read.Add(instance);
                }
                Dictionary<string, FieldInfo> fields = new Dictionary<string, FieldInfo>();
                foreach (FieldInfo field in FieldsOf(type))
                {
                    fields[FieldKey(field)] = field;
                }
                for (int i = 0; i < count; i++)
                {
                    string key = reader.ReadString();
                    object value = ReadValue();
                    FieldInfo field;
                    if (fields.TryGetValue(key, out field) && Fits(field.FieldType, value))
                    {
                        field.SetValue(instance, value);
                    }
                }
                return instance;
            }

            private int ReadLength()
            {
                int length = reader.ReadInt32();
                if (length < 0)
                {
                    throw new InvalidDataException("A negative length was read.");
                }
                return length;
            }

            private static bool Fits(Type type, object value)
            {
                if (value == null)
                {
                    return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
                }
                return type.IsInstanceOfType(value);
            }
        }
    }
}
