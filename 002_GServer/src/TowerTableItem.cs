/*
 * Holds two strings, eight floats and two booleans under an object key, and serializes them in a
 * fixed order. The writer overload writes the key and then every field in declaration order.
 * DszTowerTableItem reads them back in the same order into an object found by key or newly
 * created. Serialize() prefixes the class ID, the same ID TowerTable writes before each entry.
 */
using System;
using GServer;

namespace GServer
{
    [Serializable]
    public class TowerTableItem : IGSerialize
    {
        private UIN objectKeyID = UIN.NewUin;
        /// <summary>
        /// TowerTable writes this before each entry so the reader knows a TowerTableItem body
        /// follows.
        /// </summary>
        private static UIN _ClassID = UIN.LoadFromString("D75DD2047DB61E04");
        
        public string NameRus;
        public string NameEng;
        public float CostEnergy;
        public float FireRate;
        public float Damage;
        public float Radius;
        /// <summary>
        /// SplashDamage and SplashRadius are written and read whatever this flag holds, so they
        /// keep their values when it is false.
        /// </summary>
        public bool Splash;
        public float SplashDamage;
        public float SplashRadius;
        /// <summary>
        /// Like Splash, it does not gate the two fields after it; ResidualDamage and ResidualTime
        /// are serialized either way.
        /// </summary>
        public bool Residual;
        public float ResidualDamage;
        public float ResidualTime;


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


            // This order defines the byte layout: two strings, four floats, a bool, two floats, a
            // bool, two floats. DszTowerTableItem reads the same sequence.
            bw.Write(NameRus);
            bw.Write(NameEng);
            bw.Write(CostEnergy);
            bw.Write(FireRate);
            bw.Write(Damage);
            bw.Write(Radius);
            // The booleans sit between floats, so Write(bool) and ReadBoolean must agree on size
            // for the later floats to line up.
            bw.Write(Splash);
            bw.Write(SplashDamage);
            bw.Write(SplashRadius);
            bw.Write(Residual);
            bw.Write(ResidualDamage);
            bw.Write(ResidualTime);
        }

        /// <summary>
        /// Expects the stream positioned after the class ID. An object already registered under the
        /// read key is reused and overwritten in place, otherwise a new one is made under that key.
        /// </summary>
        public static TowerTableItem DszTowerTableItem(GBufferReader br)
        {
            UIN keyID = br.ReadUIN();

            TowerTableItem item = (TowerTableItem)GObjectManager.GetObject(keyID);
            if (item == null) item = new TowerTableItem { ObjectKeyID = keyID };

            // A new field has to be added at the same position here and in Serialize; otherwise
            // every later value shifts.
            item.NameRus = br.ReadString();
            item.NameEng = br.ReadString();
            item.CostEnergy = br.ReadSingle();
            item.FireRate = br.ReadSingle();
            item.Damage = br.ReadSingle();
            item.Radius = br.ReadSingle();
            item.Splash = br.ReadBoolean();
            item.SplashDamage = br.ReadSingle();
            item.SplashRadius = br.ReadSingle();
            item.Residual = br.ReadBoolean();
            item.ResidualDamage = br.ReadSingle();
            item.ResidualTime = br.ReadSingle();

            return item;
        }

        /// <summary>
        /// Takes the bytes from the parameterless Serialize and skips the class ID they start with.
        /// </summary>
        public static TowerTableItem Deserialize(byte[] data)
        {
            using (GBufferReader br = new GBufferReader(data))
            {
                br.ReadUIN();
                return DszTowerTableItem(br);
            }
        }

        /// <summary>
        /// Floats are turned into text by their default ToString, so the decimal separator follows
        /// the current culture.
        /// </summary>
        public virtual string GetProfilerString()
        {
            return "TowerTableItem Fields:    " +
                        "NameRus = " + NameRus + "   " +
                        "NameEng = " + NameEng + "   " +
                        "CostEnergy = " + CostEnergy + "   " +
                        "FireRate = " + FireRate + "   " +
                        "Damage = " + Damage + "   " +
                        "Radius = " + Radius + "   " +
                        "Splash = " + Splash + "   " +
                        "SplashDamage = " + SplashDamage + "   " +
                        "SplashRadius = " + SplashRadius + "   " +
                        "Residual = " + Residual + "   " +
                        "ResidualDamage = " + ResidualDamage + "   " +
                        "ResidualTime = " + ResidualTime;
        }

        public override string ToString()
        {
            return GetProfilerString();
        }
    }
}
