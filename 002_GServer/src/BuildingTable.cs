/*
 * Serializes a list of BuildingTableItem entries, with the table's object key, into a byte array
 * and rebuilds it from one. Serialize() emits the class ID and then calls the writer overload,
 * which writes the key, the entry count and each entry prefixed by its class ID.
 * Deserialize(byte[]) drops the leading ID and passes the reader to DszBuildingTable. That method
 * refills the object GObjectManager already holds under the key, or a new one.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class BuildingTable : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("A75DD3445DAFA301");
        
        
        /// <summary>
        /// Entries may be null; Serialize writes an empty UIN in their place.
        /// </summary>
        public List<BuildingTableItem> Items = new List<BuildingTableItem>();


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

                // The writer overload adds no class ID of its own, which lets a containing object
                // call it after writing the ID itself.
                Serialize(bw);

                // The bytes are copied out inside the using block, before the writer is disposed.
                return bw.ToArray();
            }
        }

        public virtual void Serialize(GBufferWriter bw)
        {
            bw.Write(ObjectKeyID);

            bw.Write(Items.Count);
            foreach (BuildingTableItem element in Items)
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

        public static BuildingTable DszBuildingTable(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            // If GObjectManager returns an object of another type for this key, the explicit cast
            // throws InvalidCastException.
            BuildingTable item = (BuildingTable)GObjectManager.GetObject(keyID);
            if (item == null) item = new BuildingTable { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            item.Items.Clear();
            for (int i = 0; i < count; i++)
            {
                // Has to consume one entry exactly as Serialize wrote it: a class ID followed by
                // the item's body, or an empty UIN alone.
                BuildingTableItem element = (BuildingTableItem)GObjectManager.Deserialize(br);
                item.Items.Add(element);
            }

            return item;
        }

        public static BuildingTable Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszBuildingTable(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "BuildingTable Fields:    " +
                        "Items = " + Items;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
