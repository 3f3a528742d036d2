/*
 * Wraps a list of LevelTableItem entries with an object key and round-trips it through a byte
 * buffer. The byte form is the class ID, the key and the entry count. Each entry follows as its
 * class ID and body, or as an empty UIN for null. DszLevelTable finds the table under the read key
 * through GObjectManager, creates one if none is returned, and replaces its entries with those
 * read.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class LevelTable : IGSerialize
    {
        /// <summary>
        /// Part of the byte form: Serialize writes it before the count, and DszLevelTable uses it
        /// to look the table up.
        /// </summary>
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("D75DDBCA5F77CE0B");
        
        public List<LevelTableItem> Items = new List<LevelTableItem>();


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

                // Calls the virtual writer overload, so a subclass override also changes what this
                // method returns.
                Serialize(bw);

                return bw.ToArray();
            }
        }

        public virtual void Serialize(GBufferWriter bw)
        {
            bw.Write(ObjectKeyID);

            bw.Write(Items.Count);
            foreach (LevelTableItem element in Items)
            {
                if (element == null)
                {
                    bw.Write(UIN.EmptyUin);
                }
                else
                {
                    // The nested item writes its own key, name, camera and wave list, so one entry
                    // can span many values in the stream.
                    bw.Write(element.ClassID);
                    element.Serialize(bw);
                }
            }
        }

        public static LevelTable DszLevelTable(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            LevelTable item = (LevelTable)GObjectManager.GetObject(keyID);
            if (item == null) item = new LevelTable { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            item.Items.Clear();
            // A count of zero skips the loop, leaving Items empty after the Clear.
            for (int i = 0; i < count; i++)
            {
                LevelTableItem element = (LevelTableItem)GObjectManager.Deserialize(br);
                item.Items.Add(element);
            }

            return item;
        }

        public static LevelTable Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszLevelTable(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "LevelTable Fields:    " +
                        "Items = " + Items;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
