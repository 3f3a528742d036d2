/*
 * Converts a list of CreepWaveTableItem entries plus the table's object key to and from bytes. The
 * outer Serialize writes the class ID and delegates to the writer overload for the key, count and
 * entries. Each entry carries its own class ID, or an empty UIN when null. On the way back,
 * Deserialize skips the ID, and DszCreepWaveTable looks the key up in GObjectManager and then
 * replaces the list contents with the entries it reads.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class CreepWaveTable : IGSerialize
    {
        /// <summary>
        /// Carried through serialization: the key written here is the one DszCreepWaveTable uses to
        /// find an existing object.
        /// </summary>
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("A75DD76BCE254809");
        
        
        public List<CreepWaveTableItem> Items = new List<CreepWaveTableItem>();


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
                // The class ID leads the array so that Deserialize(byte[]) can skip it and
                // DszCreepWaveTable can start at the key.
                bw.Write(ClassID);

                Serialize(bw);

                return bw.ToArray();
            }
        }

        public virtual void Serialize(GBufferWriter bw)
        {
            bw.Write(ObjectKeyID);

            // Entries are written in list order and read back in the same order, so their
            // positions survive the round trip.
            bw.Write(Items.Count);
            foreach (CreepWaveTableItem element in Items)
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

        public static CreepWaveTable DszCreepWaveTable(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            // Yields the object to refill; a null result means a new table is made with the read
            // key.
            CreepWaveTable item = (CreepWaveTable)GObjectManager.GetObject(keyID);
            if (item == null) item = new CreepWaveTable { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            item.Items.Clear();
            for (int i = 0; i < count; i++)
            {
                CreepWaveTableItem element = (CreepWaveTableItem)GObjectManager.Deserialize(br);
                item.Items.Add(element);
            }

            // The returned table may be an object that already existed, now holding the read
            // entries, rather than a new one.
            return item;
        }

        public static CreepWaveTable Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszCreepWaveTable(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "CreepWaveTable Fields:    " +
                        "Items = " + Items;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
