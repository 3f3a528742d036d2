using System;
using System.Collections.Generic;

namespace GServer
{
    /// <summary>
    /// Commands sent together. On the wire: the Int32 length of the rest, then each command as its
    /// Int32 length and its bytes (lengths little-endian).
    /// </summary>
    public class GCommandPacket
    {
        public List<byte[]> Commands = new List<byte[]>();

        public void Add(IGCommand com)
        {
            Commands.Add(com.Build());
        }

        public byte[] ToArray()
        {
            int size = 4;
            foreach (byte[] com in Commands)
            {
                size += 4 + com.Length;
            }
            byte[] res = new byte[size];
            BitConverter.GetBytes(size - 4).CopyTo(res, 0);
            int pos = 4;
            foreach (byte[] com in Commands)
            {
                BitConverter.GetBytes(com.Length).CopyTo(res, pos);
                Array.Copy(com, 0, res, pos + 4, com.Length);
                pos += 4 + com.Length;
            }
            return res;
        }
    }
}
