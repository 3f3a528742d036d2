/*
 * Wraps a BinaryReader over a byte array and reads fixed-width values in BinaryReader's
 * little-endian form, UINs as eight big-endian bytes, and the optimized forms with a
 * variable-length count or a flag byte. Every public read goes through read(), which rewrites an
 * end-of-data exception with the label.
 */
using System;
using System.IO;
using System.Text;

namespace GServer
{
    /// <summary>
    /// Reads what GBufferWriter wrote, call for call. When the data ends, the exception names the
    /// field given as label (or the type read).
    /// </summary>
    public class GBufferReader : IDisposable
    {
        private BinaryReader reader;

        public GBufferReader(byte[] data)
        {
            reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8);
        }

        public void Dispose()
        {
            reader.Dispose();
        }

        private T read<T>(Func<T> f, string label, string type)
        {
            try
            {
                return f();
            }
            catch (EndOfStreamException)
            {
                throw new EndOfStreamException("Data ended while reading " + (label ?? type));
            }
        }

        /// <summary>
        /// ReadBytes returns fewer bytes at the end without throwing, so a short result is turned
        /// into EndOfStreamException for read() to relabel.
        /// </summary>
        private byte[] bytes(int count)
        {
            byte[] b = reader.ReadBytes(count);
            if (b.Length < count)
            {
                throw new EndOfStreamException();
            }
            return b;
        }

        private UIN uin()
        {
            ulong value = 0;
            // The first byte is most significant: 01 followed by seven zero bytes gives 2^56.
            foreach (byte b in bytes(8))
            {
                value = value << 8 | b;
            }
            return new UIN(value);
        }

        /// <summary>
        /// 7 bits a byte, least significant first; the high bit says another byte follows.
        /// </summary>
        private int varint()
        {
            // Example: bytes AC 02 give 0x2C | (0x02 << 7) = 44 + 256 = 300. At most five bytes
            // are read; a sixth continuation raises FormatException, which read() does not
            // relabel.
            int value = 0;
            for (int shift = 0; shift < 35; shift += 7)
            {
                byte b = reader.ReadByte();
                value |= (b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    return value;
                }
            }
            throw new FormatException("Bad 7-bit encoded Int32");
        }

        private byte[] optimizedBytes()
        {
            int len = varint();
            // The length is stored plus one: 0 means null, 1 an empty array, 4 means three bytes
            // follow.
            return len == 0 ? null : bytes(len - 1);
        }

        public UIN ReadUIN(string label = null)
        {
            return read(uin, label, "UIN");
        }

        public int ReadInt32(string label = null)
        {
            return read(reader.ReadInt32, label, "Int32");
        }

        public string ReadString(string label = null)
        {
            return read(() =>
            {
                // This form has a fixed four-byte length, where a negative value means null.
                int len = reader.ReadInt32();
                return len < 0 ? null : Encoding.UTF8.GetString(bytes(len));
            }, label, "String");
        }

        public float ReadSingle(string label = null)
        {
            return read(reader.ReadSingle, label, "Single");
        }

        public double ReadDouble(string label = null)
        {
            return read(reader.ReadDouble, label, "Double");
        }

        public bool ReadBoolean(string label = null)
        {
            return read(reader.ReadBoolean, label, "Boolean");
        }

        public UIN ReadOptimizedUIN(string label = null)
        {
            return read(() =>
            {
                byte flag = reader.ReadByte();
                // Flag 0 gives null, 1 gives EmptyUin, and any other value means eight UIN bytes
                // follow.
                return flag == 0 ? null : flag == 1 ? UIN.EmptyUin : uin();
            }, label, "UIN");
        }

        public string ReadOptimizedString(string label = null)
        {
            byte[] b = read(optimizedBytes, label, "String");
            return b == null ? null : Encoding.UTF8.GetString(b);
        }

        public int ReadOptimizedInt32(string label = null)
        {
            return read(varint, label, "Int32");
        }

        public bool ReadOptimizedBoolean(string label = null)
        {
            // Reads the same single byte as ReadBoolean.
            return read(reader.ReadBoolean, label, "Boolean");
        }

        public byte[] ReadOptimizedBytes(string label = null)
        {
            return read(optimizedBytes, label, "Bytes");
        }
    }
}
