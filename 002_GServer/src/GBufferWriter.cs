using System;
using System.IO;
using System.Text;

namespace GServer
{
    /// <summary>
    /// Writes fields in order; GBufferReader reads them back with the matching calls. Plain writes
    /// have a fixed size (strings: Int32 length, -1 for null, then UTF-8). Optimized writes are
    /// compact: 7-bit varints, a one-byte flag for a null or empty UIN, and strings and bytes as a
    /// varint of length + 1 (0 for null) then the data.
    /// </summary>
    public class GBufferWriter : IDisposable
    {
        private MemoryStream stream = new MemoryStream();
        private BinaryWriter writer;

        public GBufferWriter()
        {
            writer = new BinaryWriter(stream, Encoding.UTF8);
        }

        public byte[] ToArray()
        {
            writer.Flush();
            return stream.ToArray();
        }

        public void Dispose()
        {
            writer.Dispose();
        }

        /// <summary>
        /// Eight bytes, most significant first, so the bytes read in the order of the hex text.
        /// Null is written as the empty id.
        /// </summary>
        public void Write(UIN value)
        {
            ulong v = (value ?? UIN.EmptyUin).Value;
            for (int shift = 56; shift >= 0; shift -= 8)
            {
                writer.Write((byte)(v >> shift));
            }
        }

        public void Write(int value)
        {
            writer.Write(value);
        }

        public void Write(string value)
        {
            if (value == null)
            {
                writer.Write(-1);
                return;
            }
            byte[] b = Encoding.UTF8.GetBytes(value);
            writer.Write(b.Length);
            writer.Write(b);
        }

        public void Write(float value)
        {
            writer.Write(value);
        }

        public void Write(double value)
        {
            writer.Write(value);
        }

        public void Write(bool value)
        {
            writer.Write(value);
        }

        /// <summary>
        /// One byte: 0 null, 1 the empty id, 2 followed by the eight bytes.
        /// </summary>
        public void WriteOptimized(UIN value)
        {
            if (value == null || value == UIN.EmptyUin)
            {
                writer.Write((byte)(value == null ? 0 : 1));
                return;
            }
            writer.Write((byte)2);
            Write(value);
        }

        public void WriteOptimized(string value)
        {
            WriteOptimized(value == null ? null : Encoding.UTF8.GetBytes(value));
        }

        public void WriteOptimized(int value)
        {
            varint(value);
        }

        public void WriteOptimized(bool value)
        {
            writer.Write(value);
        }

        /// <summary>
        /// 7 bits a byte, least significant first; the high bit says another byte follows.
        /// </summary>
        private void varint(int value)
        {
            uint v = (uint)value;
            while (v >= 0x80)
            {
                writer.Write((byte)(v | 0x80));
                v >>= 7;
            }
            writer.Write((byte)v);
        }

        public void WriteOptimized(byte[] value)
        {
            varint(value == null ? 0 : value.Length + 1);
            if (value != null)
            {
                writer.Write(value);
            }
        }
    }
}
