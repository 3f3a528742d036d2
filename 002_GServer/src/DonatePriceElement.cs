/*
 * Holds a TypeClient value, three integer counts and a string ItemID under an object key, and
 * serializes them. The writer overload puts the enum down as an int, followed by the counts and
 * ItemID. DszDonatePriceElement reads the same sequence into an object looked up by key or newly
 * created. Serialize() prefixes the class ID, which DonatePriceList also writes before each
 * element it holds.
 */
using System;
using GServer;

namespace GServer
{
    [Serializable]
    public class DonatePriceElement : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("C797E5132FF14001");
        
        /// <summary>
        /// Stored in the byte form as its int value, not its name.
        /// </summary>
        public TypeClient typeClient;
        public int purchaseCount;
        public int freeCount;
        public int priceCount;
        public string ItemID;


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


            // The enum goes out as its underlying number, so renumbering or reordering
            // TypeClient's members changes what stored bytes mean.
            bw.Write((int)typeClient);
            bw.Write(purchaseCount);
            bw.Write(freeCount);
            bw.Write(priceCount);
            bw.Write(ItemID);
        }

        public static DonatePriceElement DszDonatePriceElement(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            DonatePriceElement item = (DonatePriceElement)GObjectManager.GetObject(keyID);
            if (item == null) item = new DonatePriceElement { ObjectKeyID = keyID };

            // Casting an int to an enum does not check it against the defined members, so an
            // unknown number becomes a TypeClient value with no name.
            item.typeClient = (TypeClient)br.ReadInt32();
            item.purchaseCount = br.ReadInt32();
            item.freeCount = br.ReadInt32();
            item.priceCount = br.ReadInt32();
            // ItemID is read last, matching its place after the three counts in Serialize.
            item.ItemID = br.ReadString();

            return item;
        }

        public static DonatePriceElement Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszDonatePriceElement(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "DonatePriceElement Fields:    " +
                        "typeClient = " + typeClient + "   " +
                        "purchaseCount = " + purchaseCount + "   " +
                        "freeCount = " + freeCount + "   " +
                        "priceCount = " + priceCount + "   " +
                        "ItemID = " + ItemID;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
