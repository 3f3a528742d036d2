/*
 * Stores a list of strings under an object key and serializes it to bytes with the same layout as
 * StringList but its own class ID. The writer overload emits the key, the number of strings and
 * each string directly. DszTableNamesList reads the key and reuses the object GObjectManager
 * returns for it, or makes one. It then clears that object's list and reads the stated number of
 * strings back.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class TableNamesList : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        /// <summary>
        /// Distinguishes this type from StringList, whose byte layout after the ID is the same.
        /// </summary>
        private static UIN _ClassID = UIN.LoadFromString("B77B073BCD554303");
        
        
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

            // A zero count writes nothing after it, and reading that back yields an empty list.
            bw.Write(Items.Count);
            foreach (string element in Items)
            {
                bw.Write(element);
            }
        }

        public static TableNamesList DszTableNamesList(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            // If an object of another type is returned for this key, the cast throws
            // InvalidCastException.
            TableNamesList item = (TableNamesList)GObjectManager.GetObject(keyID);
            if (item == null) item = new TableNamesList { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            item.Items.Clear();
            for (int i = 0; i < count; i++)
            {
                string element = br.ReadString();
                item.Items.Add(element);
            }

            // The result may be an object that already existed, with its list replaced by the
            // strings just read.
            return item;
        }

        public static TableNamesList Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszTableNamesList(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "TableNamesList Fields:    " +
                        "Items = " + Items;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
