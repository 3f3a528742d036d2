/*
 * Writes a list of CreepTableItem entries and the table's object key to bytes and reads them back.
 * The byte form begins with the class ID, then the key and a count. After that comes either each
 * entry's class ID with its body, or an empty UIN for a null entry. DszCreepTable refills
 * whichever object GObjectManager returns for the key and creates one only when that lookup yields
 * null, so a reused object is overwritten in place rather than replaced.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class CreepTable : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        /// <summary>
        /// Written first by Serialize(). ClassID is virtual, so a subclass that overrides it writes
        /// its own ID there instead.
        /// </summary>
        private static UIN _ClassID = UIN.LoadFromString("D75DD35FECE41802");
        
        
        public List<CreepTableItem> Items = new List<CreepTableItem>();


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

            // With an empty list, only the key and a zero count follow the class ID, and reading
            // that back leaves Items empty.
            bw.Write(Items.Count);
            foreach (CreepTableItem element in Items)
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

        public static CreepTable DszCreepTable(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            CreepTable item = (CreepTable)GObjectManager.GetObject(keyID);
            if (item == null) item = new CreepTable { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            // Clearing first keeps entries from an earlier read of a reused table from surviving
            // alongside the new ones.
            item.Items.Clear();
            for (int i = 0; i < count; i++)
            {
                // If the manager returns null, the cast keeps it null and a null entry is added,
                // matching the null entries Serialize accepts.
                CreepTableItem element = (CreepTableItem)GObjectManager.Deserialize(br);
                item.Items.Add(element);
            }

            return item;
        }

        public static CreepTable Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszCreepTable(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "CreepTable Fields:    " +
                        "Items = " + Items;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
