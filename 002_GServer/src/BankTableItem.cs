/*
 * Holds three integers under an object key and writes them to or reads them from a byte stream.
 * Serialize without arguments prefixes the class ID. The overload taking a writer emits only the
 * key and fields, which is the form a containing table writes right after putting down the ID
 * itself. DszBankTableItem reads the key, reuses an object registered under it if there is one,
 * and overwrites its fields in write order.
 */
using System;
using GServer;

namespace GServer
{
    [Serializable]
    public class BankTableItem : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        /// <summary>
        /// One value shared by every instance. BankTable writes it before each entry so the reader
        /// can tell which type follows.
        /// </summary>
        private static UIN _ClassID = UIN.LoadFromString("F78AE4A2F7DF8101");
        
        public int Voice;
        public int Tau;
        public int Bonus;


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


            bw.Write(Voice);
            bw.Write(Tau);
            bw.Write(Bonus);
        }

        public static BankTableItem DszBankTableItem(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            BankTableItem item = (BankTableItem)GObjectManager.GetObject(keyID);
            // The field initializer runs first, and the object initializer then replaces
            // objectKeyID with the key read from the stream.
            if (item == null) item = new BankTableItem { ObjectKeyID = keyID };

            // Reads follow the write order Voice, Tau, Bonus. All three are Int32 values, so a
            // swapped pair would load into the wrong fields without any error.
            item.Voice = br.ReadInt32();
            item.Tau = br.ReadInt32();
            item.Bonus = br.ReadInt32();

            return item;
        }

        public static BankTableItem Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                // Skips the class ID that Serialize() writes first.
                br.ReadUIN();
                return DszBankTableItem(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "BankTableItem Fields:    " +
                        "Voice = " + Voice + "   " +
                        "Tau = " + Tau + "   " +
                        "Bonus = " + Bonus;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
