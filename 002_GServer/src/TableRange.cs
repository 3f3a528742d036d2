/*
 * Holds rows, each a StringList, under an object key, and writes them to or reads them from bytes.
 * Each row is written as StringList's class ID followed by its own key, string count and strings,
 * or as an empty UIN when null. DszTableRange reads the row count and hands each row to
 * GObjectManager.Deserialize. It stores the rows on the object found for the range's key, or on a
 * new one.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class TableRange : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("D77AFF6541463802");
        
        
        /// <summary>
        /// Rows may differ in length because each StringList writes its own count.
        /// </summary>
        public List<StringList> Rows = new List<StringList>();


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

            bw.Write(Rows.Count);
            // Example with one row ["x"]: key, 1, StringList's class ID, the row's key, 1, "x".
            foreach (StringList element in Rows)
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

        public static TableRange DszTableRange(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            TableRange item = (TableRange)GObjectManager.GetObject(keyID);
            if (item == null) item = new TableRange { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            // Clearing first stops rows from a previous read of a reused range from staying in the
            // list.
            item.Rows.Clear();
            for (int i = 0; i < count; i++)
            {
                // This call has to consume one whole row as written, since the next row starts
                // right after it.
                StringList element = (StringList)GObjectManager.Deserialize(br);
                item.Rows.Add(element);
            }

            return item;
        }

        public static TableRange Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszTableRange(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "TableRange Fields:    " +
                        "Rows = " + Rows;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
