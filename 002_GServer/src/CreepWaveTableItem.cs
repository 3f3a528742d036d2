/*
 * Stores two integers, a string and a float under an object key and serializes them to a byte
 * stream. The writer overload writes the key and then Index, Creep, Count and DelayTime.
 * DszCreepWaveTableItem reads them back in that order into an object found by key or newly made.
 * Serialize() adds the class ID in front, and Deserialize(byte[]) drops it.
 */
using System;
using GServer;

namespace GServer
{
    [Serializable]
    public class CreepWaveTableItem : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        /// <summary>
        /// CreepWaveTable and LevelTableItem write this before each instance, ahead of the key this
        /// type writes itself.
        /// </summary>
        private static UIN _ClassID = UIN.LoadFromString("E75DD6259C6B3208");
        
        public int Index;
        public string Creep;
        public int Count;
        public float DelayTime;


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


            bw.Write(Index);
            // The string sits between two integers, so ReadString has to consume exactly what this
            // Write produced for Count and DelayTime to line up.
            bw.Write(Creep);
            bw.Write(Count);
            bw.Write(DelayTime);
        }

        public static CreepWaveTableItem DszCreepWaveTableItem(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            // An instance already registered under the key is reused, so its fields are
            // overwritten in place.
            CreepWaveTableItem item = (CreepWaveTableItem)GObjectManager.GetObject(keyID);
            if (item == null) item = new CreepWaveTableItem { ObjectKeyID = keyID };

            item.Index = br.ReadInt32();
            item.Creep = br.ReadString();
            item.Count = br.ReadInt32();
            // DelayTime is a float, so it is read with ReadSingle to match the float overload of
            // Write used in Serialize.
            item.DelayTime = br.ReadSingle();

            return item;
        }

        /// <summary>
        /// Takes the bytes from Serialize() and skips the class ID they start with.
        /// </summary>
        public static CreepWaveTableItem Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                br.ReadUIN();
                return DszCreepWaveTableItem(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "CreepWaveTableItem Fields:    " +
                        "Index = " + Index + "   " +
                        "Creep = " + Creep + "   " +
                        "Count = " + Count + "   " +
                        "DelayTime = " + DelayTime;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
