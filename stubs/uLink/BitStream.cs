// Stand-in for uLink's BitStream: values written and read in order; each value carries a type code, so a stream read
// without knowing its types (RPC arguments, login data) gives them back, and a read into another numeric type converts.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace uLink
{
    public class BitStream
    {
        enum Code : byte
        {
            Null, Bool, Byte, SByte, Short, UShort, Int, UInt, Long, ULong, Float, Double, String, Char,
            Vector2, Vector3, Vector4, Quaternion, Color, Player, ViewID, Stream, Array, Enum
        }

        readonly MemoryStream m_Data;
        readonly BinaryWriter m_Writer;
        readonly BinaryReader m_Reader;
        long m_ReadAt;

        public bool isWriting { get; internal set; }
        public bool isReading { get { return !isWriting; } }

        public BitStream() : this(false) { }
        /// <summary>
        /// isTypeSafe is ignored in this stub, so every value carries its type code either way,
        /// unlike uLink, where only a type-safe stream writes type codes and a plain one holds bare
        /// values.
        /// </summary>
        public BitStream(bool isTypeSafe)
        {
            m_Data = new MemoryStream();
            m_Writer = new BinaryWriter(m_Data, Encoding.UTF8, true);
            m_Reader = new BinaryReader(m_Data, Encoding.UTF8, true);
            isWriting = true;
        }

        // A stream to read the bytes that another stream wrote.
        internal BitStream(byte[] data) : this(false)
        {
            m_Data.Write(data, 0, data.Length);
            isWriting = false;
        }

        internal byte[] ToArray() { return m_Data.ToArray(); }
        internal bool hasData { get { return m_Data.Length > 0; } }
        internal bool atEnd { get { return m_ReadAt >= m_Data.Length; } }

        /// <summary>
        /// codecOptions are ignored by Write and Read in this stub, while uLink hands them on to
        /// the codec that serializes the value's type.
        /// </summary>
        public void Write<T>(T value, params object[] codecOptions) { WriteObject(value); }

        public T Read<T>(params object[] codecOptions)
        {
            object value;
            if (!TryConvert(ReadObject(), typeof(T), out value))
                throw new InvalidCastException("BitStream: the next value is not a " + typeof(T).Name);
            return (T)value;
        }

        public bool TryRead<T>(out T value)
        {
            value = default(T);
            if (atEnd) return false;
            long at = m_ReadAt;
            object read;
            try
            {
                if (TryConvert(ReadObject(), typeof(T), out read)) { value = (T)read; return true; }
            }
            catch (EndOfStreamException) { }
            m_ReadAt = at;
            return false;
        }

        public void Serialize<T>(ref T value, params object[] codecOptions)
        {
            if (isWriting) Write(value); else value = Read<T>();
        }

        // Writes append at the end and reads go on from where the last read stopped.
        internal void WriteObject(object value)
        {
            m_Data.Position = m_Data.Length;
            Put(value);
        }

        internal object ReadObject()
        {
            m_Data.Position = m_ReadAt;
            try { return Take(); }
            finally { m_ReadAt = m_Data.Position; }
        }

        void Put(object value)
        {
            BinaryWriter w = m_Writer;
            switch (value)
            {
                case null: w.Write((byte)Code.Null); break;
                case bool v: w.Write((byte)Code.Bool); w.Write(v); break;
                case byte v: w.Write((byte)Code.Byte); w.Write(v); break;
                case sbyte v: w.Write((byte)Code.SByte); w.Write(v); break;
                case short v: w.Write((byte)Code.Short); w.Write(v); break;
                case ushort v: w.Write((byte)Code.UShort); w.Write(v); break;
                case int v: w.Write((byte)Code.Int); w.Write(v); break;
                case uint v: w.Write((byte)Code.UInt); w.Write(v); break;
                case long v: w.Write((byte)Code.Long); w.Write(v); break;
                case ulong v: w.Write((byte)Code.ULong); w.Write(v); break;
                case float v: w.Write((byte)Code.Float); w.Write(v); break;
                case double v: w.Write((byte)Code.Double); w.Write(v); break;
                case string v: w.Write((byte)Code.String); w.Write(v); break;
                case char v: w.Write((byte)Code.Char); w.Write(v); break;
                case Vector2 v: w.Write((byte)Code.Vector2); w.Write(v.x); w.Write(v.y); break;
                case Vector3 v: w.Write((byte)Code.Vector3); w.Write(v.x); w.Write(v.y); w.Write(v.z); break;
                case Vector4 v: w.Write((byte)Code.Vector4); w.Write(v.x); w.Write(v.y); w.Write(v.z); w.Write(v.w); break;
                case Quaternion v: w.Write((byte)Code.Quaternion); w.Write(v.x); w.Write(v.y); w.Write(v.z); w.Write(v.w); break;
                case Color v: w.Write((byte)Code.Color); w.Write(v.r); w.Write(v.g); w.Write(v.b); w.Write(v.a); break;
                case NetworkPlayer v: w.Write((byte)Code.Player); w.Write(v.id); break;
                case NetworkViewID v: w.Write((byte)Code.ViewID); w.Write(v.id); break;
                case BitStream v: w.Write((byte)Code.Stream); byte[] b = v.ToArray(); w.Write(b.Length); w.Write(b); break;
                case Enum v: w.Write((byte)Code.Enum); w.Write(Convert.ToInt64(v)); break;
                case System.Collections.IList v:
                    w.Write((byte)Code.Array); w.Write(v.Count);
                    foreach (object item in v) Put(item);
                    break;
                // A type with no case here throws, even where uLink would write it through a codec
                // the project registered for that type.
                default: throw new NotSupportedException("BitStream can't write a " + value.GetType().Name);
            }
        }

        object Take()
        {
            BinaryReader r = m_Reader;
            Code code = (Code)r.ReadByte();
            switch (code)
            {
                case Code.Null: return null;
                case Code.Bool: return r.ReadBoolean();
                case Code.Byte: return r.ReadByte();
                case Code.SByte: return r.ReadSByte();
                case Code.Short: return r.ReadInt16();
                case Code.UShort: return r.ReadUInt16();
                case Code.Int: return r.ReadInt32();
                case Code.UInt: return r.ReadUInt32();
                case Code.Long: return r.ReadInt64();
                case Code.ULong: return r.ReadUInt64();
                case Code.Float: return r.ReadSingle();
                case Code.Double: return r.ReadDouble();
                case Code.String: return r.ReadString();
                case Code.Char: return r.ReadChar();
                case Code.Vector2: return new Vector2(r.ReadSingle(), r.ReadSingle());
                case Code.Vector3: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case Code.Vector4: return new Vector4(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case Code.Quaternion: return new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case Code.Color: return new Color(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
                case Code.Player: return new NetworkPlayer(r.ReadInt32());
                case Code.ViewID: return new NetworkViewID(r.ReadInt32());
                case Code.Stream: return new BitStream(r.ReadBytes(r.ReadInt32()));
                case Code.Enum: return r.ReadInt64();
                case Code.Array:
                    object[] items = new object[r.ReadInt32()];
                    for (int i = 0; i < items.Length; i++) items[i] = Take();
                    return items;
                default: throw new InvalidDataException("BitStream: unknown type code " + code);
            }
        }

        // Fits a value read without its type to the type asked for: numbers and enums convert, object arrays become
        // typed arrays or lists.
        internal static bool TryConvert(object value, Type to, out object result)
        {
            result = value;
            if (value == null) return !to.IsValueType || Nullable.GetUnderlyingType(to) != null;
            if (to.IsInstanceOfType(value)) return true;
            try
            {
                if (to.IsEnum) { result = Enum.ToObject(to, value); return true; }
                if (value is object[] items && (to.IsArray || typeof(System.Collections.IList).IsAssignableFrom(to)))
                {
                    Type element = to.IsArray ? to.GetElementType() : to.IsGenericType ? to.GetGenericArguments()[0] : typeof(object);
                    Array array = Array.CreateInstance(element, items.Length);
                    for (int i = 0; i < items.Length; i++)
                    {
                        object item;
                        if (!TryConvert(items[i], element, out item)) return false;
                        array.SetValue(item, i);
                    }
                    result = to.IsArray ? array : Activator.CreateInstance(to, array);
                    return true;
                }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(to) && to != typeof(string))
                {
                    result = Convert.ChangeType(value, to);
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }
    }
}
