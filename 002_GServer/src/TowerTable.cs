/*
 * Serializes a list of TowerTableItem entries and the table's object key to bytes, and rebuilds
 * the table from them. Serialize() writes the class ID, then the key, the count, and for each
 * entry either its class ID and body or an empty UIN if it is null. Deserialize(byte[]) drops the
 * ID. DszTowerTable then refills the object GObjectManager returns for the key, or creates one
 * with that key.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class TowerTable : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("C75DD3BA146A2604");
        
        
        /// <summary>
        /// May contain nulls; each is written as an empty UIN with no body.
        /// </summary>
        public List<TowerTableItem> Items = new List<TowerTableItem>();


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
                // The ID goes first so Deserialize(byte[]) can skip it and the key starts right
                // after.
                bw.Write(ClassID);

                Serialize(bw);

                return bw.ToArray();
            }
        }

        public virtual void Serialize(GBufferWriter bw)
        {
            bw.Write(ObjectKeyID);

            // Example: one entry gives the key, 1, TowerTableItem's class ID, that item's key and
            // its twelve field values.
            bw.Write(Items.Count);
            foreach (TowerTableItem element in Items)
            {
                if (element == null)
                {
                    bw.Write(UIN.EmptyUin);
                }
                else
                {
                    bw.Write(element.ClassID);
                    element.Serialize(bw);
                }
            }
        }

        public static TowerTable DszTowerTable(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            TowerTable item = (TowerTable)GObjectManager.GetObject(keyID);
            if (item == null) item = new TowerTable { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            // A reused table would otherwise keep its earlier entries in front of the new ones.
            item.Items.Clear();
            for (int i = 0; i < count; i++)
            {
                // Must consume one entry exactly as written, or every following entry is read from
                // the wrong position.
                TowerTableItem element = (TowerTableItem)GObjectManager.Deserialize(br);
                item.Items.Add(element);
            }

            return item;
        }

        public static TowerTable Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszTowerTable(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "TowerTable Fields:    " +
                        "Items = " + Items;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
