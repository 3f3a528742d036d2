/*
 * Holds a LevelName, a CameraSettings and a list of CreepWaveTableItem entries under an object
 * key, and serializes them to and from a byte stream. The writer overload writes the key, then
 * Name and Camera through their own Serialize methods with no class ID before them. It then writes
 * the wave count and each wave, prefixed by its class ID or replaced by an empty UIN.
 * DszLevelTableItem reads the same sequence, using LevelName.Deserialize and
 * CameraSettings.Deserialize for the two inline values.
 */
using System;
using System.Collections.Generic;
using GServer;

namespace GServer
{
    [Serializable]
    public class LevelTableItem : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        private static UIN _ClassID = UIN.LoadFromString("E75DD78BC3989B0A");
        
        public LevelName Name;
        public CameraSettings Camera;
        /// <summary>
        /// Waves are stored inside the item, so they travel with it inside LevelTable's byte form.
        /// </summary>
        public List<CreepWaveTableItem> CreepWaves = new List<CreepWaveTableItem>();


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


            // Name and Camera carry no class ID or null marker, so the reader has to know their
            // types in advance and read them at this exact position.
            Name.Serialize(bw);
            Camera.Serialize(bw);
            bw.Write(CreepWaves.Count);
            foreach (CreepWaveTableItem element in CreepWaves)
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

        public static LevelTableItem DszLevelTableItem(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            LevelTableItem item = (LevelTableItem)GObjectManager.GetObject(keyID);
            if (item == null) item = new LevelTableItem { ObjectKeyID = keyID };

            // These two reads mirror the order of Name.Serialize and Camera.Serialize; the wave
            // count is only reached after both.
            item.Name = LevelName.Deserialize(br);
            item.Camera = CameraSettings.Deserialize(br);
            int count = br.ReadInt32();
            // A reused item would otherwise keep the waves from its previous contents.
            item.CreepWaves.Clear();
            for (int i = 0; i < count; i++)
            {
                // Each wave is read with the same class-ID-plus-body layout that CreepWaveTable
                // uses for its entries.
                CreepWaveTableItem element = (CreepWaveTableItem)GObjectManager.Deserialize(br);
                item.CreepWaves.Add(element);
            }

            return item;
        }

        /// <summary>
        /// Takes the bytes from Serialize() and skips the class ID they start with.
        /// </summary>
        public static LevelTableItem Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                br.ReadUIN();
                return DszLevelTableItem(br);
            }
        }

        public virtual string GetProfilerString()
        {
            return "LevelTableItem Fields:    " +
                        "Name = " + Name + "   " +
                        "Camera = " + Camera + "   " +
                        "CreepWaves = " + CreepWaves;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
