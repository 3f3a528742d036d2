/*
 * Turns a list of PlayerTableItem entries and the table's object key into bytes and back. The byte
 * form is the class ID, the key and the number of entries. Each entry follows as its class ID and
 * body, or as an empty UIN when the entry is null. Deserialize skips the ID. DszPlayerTable then
 * reuses the object GObjectManager returns for the key, or makes a new one, and reloads its list
 * from the stream.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class PlayerTable : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("C75DD377A6295D03");
        
        
        /// <summary>
        /// Null entries are allowed; they are written as an empty UIN and take no further values.
        /// </summary>
        public List<PlayerTableItem> Items = new List<PlayerTableItem>();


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

                // ToArray is called inside the using block, so the bytes are taken before the
                // writer is disposed.
                return bw.ToArray();
            }
        }

        public virtual void Serialize(GBufferWriter bw)
        {
            bw.Write(ObjectKeyID);

            bw.Write(Items.Count);
            foreach (PlayerTableItem element in Items)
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

        public static PlayerTable DszPlayerTable(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            // A different type returned for this key makes the cast throw InvalidCastException.
            PlayerTable item = (PlayerTable)GObjectManager.GetObject(keyID);
            if (item == null) item = new PlayerTable { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            // Entries left on a reused table are dropped here before the new ones are added.
            item.Items.Clear();
            for (int i = 0; i < count; i++)
            {
                PlayerTableItem element = (PlayerTableItem)GObjectManager.Deserialize(br);
                item.Items.Add(element);
            }

            // The caller can receive an existing object with replaced contents, not necessarily a
            // new one.
            return item;
        }

        public static PlayerTable Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszPlayerTable(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "PlayerTable Fields:    " +
                        "Items = " + Items;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
