/*
 * Carries a list of DonatePriceElement records with an object key and converts it to and from
 * bytes. Serialize() writes the class ID, then the key, the list length and each element as class
 * ID plus body, with an empty UIN for a null element. Deserialize skips the ID. DszDonatePriceList
 * then rebuilds priceList on the object GObjectManager yields for the key, or on a new list
 * created under that key.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class DonatePriceList : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("A797E56C16391B01");
        
        
        /// <summary>
        /// Element order survives a round trip because elements are written and read back in list
        /// order.
        /// </summary>
        public List<DonatePriceElement> priceList = new List<DonatePriceElement>();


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

            // Example with one element: class ID, key, 1, then the element's class ID, key,
            // typeClient, three counts and ItemID.
            bw.Write(priceList.Count);
            foreach (DonatePriceElement element in priceList)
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

        public static DonatePriceList DszDonatePriceList(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            DonatePriceList item = (DonatePriceList)GObjectManager.GetObject(keyID);
            if (item == null) item = new DonatePriceList { ObjectKeyID = keyID };

            int count = br.ReadInt32();
            // Without this, reading into a reused list would append after the elements it already
            // had.
            item.priceList.Clear();
            for (int i = 0; i < count; i++)
            {
                // If the object returned is of another type, the cast throws InvalidCastException.
                DonatePriceElement element = (DonatePriceElement)GObjectManager.Deserialize(br);
                item.priceList.Add(element);
            }

            return item;
        }

        public static DonatePriceList Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszDonatePriceList(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "DonatePriceList Fields:    " +
                        "priceList = " + priceList;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
