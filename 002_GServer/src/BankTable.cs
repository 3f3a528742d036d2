/*
 * Keeps a list of BankTableItem entries and turns it into bytes and back, together with the
 * table's own object key. The parameterless Serialize writes the class ID and then the body.
 * Deserialize skips that ID and passes the reader to DszBankTable, which reads the key, reuses any
 * object GObjectManager holds under it, and refills its list. Each entry goes out as its class ID
 * and fields, or as an empty UIN alone when the entry is null.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class BankTable : IGSerialize
    {
        /// <summary>
        /// Starts as UIN.NewUin for tables built in code. DszBankTable sets it to the key read from
        /// the stream when it has to create the table.
        /// </summary>
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("E78AFFC57BABA101");
        
        
        public List<BankTableItem> Items = new List<BankTableItem>();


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

            // The count precedes the entries so the reader knows how many to take. With two
            // entries where the second is null, the body is the key, 2, the first item's class ID,
            // key, Voice, Tau and Bonus, and then an empty UIN.
            bw.Write(Items.Count);
            foreach (BankTableItem element in Items)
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

        public static BankTable DszBankTable(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            BankTable item = (BankTable)GObjectManager.GetObject(keyID);
            if (item == null) item = new BankTable { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            // A table reused from GObjectManager still holds its earlier entries, so without this
            // the read ones would be appended after them.
            item.Items.Clear();
            for (int i = 0; i < count; i++)
            {
                BankTableItem element = (BankTableItem)GObjectManager.Deserialize(br);
                item.Items.Add(element);
            }

            return item;
        }

        public static BankTable Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszBankTable(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "BankTable Fields:    " +
                        "Items = " + Items;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
