/*
 * Keeps a list of strings under an object key and serializes it as the key, a count and the
 * strings in order. Unlike the typed tables, it writes no class ID or null marker per entry, so
 * DszStringList reads each entry straight with ReadString. Serialize() puts the class ID in front,
 * which TableRange also writes before every row it stores.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class StringList : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("C77AFE3B6D544101");
        
        
        /// <summary>
        /// Entries carry no type prefix, so only plain strings are stored.
        /// </summary>
        public List<string> Items = new List<string>();


        public virtual UIN ClassID
        {
            get { return _ClassID; }
        }

        public UIN ObjectKeyID
        {
            get { return objectKeyID; }
            set { objectKeyID = value; }
        }

        public virtual byte[] Serialize()
        {
            using (GBufferWriter bw = new GBufferWriter())
            {
                bw.Write(ClassID);

                Serialize(bw);

                return bw.ToArray();
            }
        }

        public virtual void Serialize(GBufferWriter bw)
        {
            bw.Write(ObjectKeyID);

            // Example: ["a", "b"] becomes the key, 2, "a", "b".
            bw.Write(Items.Count);
            foreach (string element in Items)
            {
                bw.Write(element);
            }
        }

        public static StringList DszStringList(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            StringList item = (StringList)GObjectManager.GetObject(keyID);
            if (item == null) item = new StringList { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            // Needed because the object from GObjectManager may already hold strings from an
            // earlier read.
            item.Items.Clear();
            for (int i = 0; i < count; i++)
            {
                // Reads exactly count strings, so the stream ends up just past the last one, where
                // a containing TableRange continues with its next row.
                string element = br.ReadString();
                item.Items.Add(element);
            }

            return item;
        }

        public static StringList Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszStringList(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "StringList Fields:    " +
                        "Items = " + Items;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
