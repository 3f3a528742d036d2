/*
 * Holds one creep-table row, with localized names, hit points, energy cost, a flying flag, speeds
 * and resistance values, and converts it to and from the GBuffer binary form. Serialize(bw) and
 * DszCreepTableItem list the fields in the same order, so adding or reordering a field means
 * changing both, while the byte-array Serialize and Deserialize wrap them with a leading class id.
 */
using System;

namespace GServer
{
  [Serializable]
  public class CreepTableItem : IGSerialize
  {
    /// <summary>
    /// Each new instance gets a fresh id; deserialization overwrites it with the id read from the
    /// stream.
    /// </summary>
    private UIN objectKeyID = UIN.NewUin;
    public UIN ObjectKeyID
    {
        get { return objectKeyID; }
        set { objectKeyID = value;}
    }
    public virtual UIN ClassID
    {
        get { return _ClassID; }
    }
    /// <summary>
    /// Shared by every instance and written ahead of the row by the byte-array Serialize.
    /// </summary>
    private static UIN _ClassID = UIN.LoadFromString("E75DD104DE37FB03");
    
    public CreepTableItem()
    {
      
    }
    public String NameRus;
    public String NameEng;
    public float HitPoints;
    public float CostEnergy;
    public bool Fly;
    public float ResourceCare;
    public float Speed;
    public float TurnSpeed;
    public float ResistDamage;
    public ResistType Resist;
    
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
      // Object id first, then each data field; DszCreepTableItem reads exactly this sequence.
      bw.Write(ObjectKeyID);
  		bw.Write(this.NameRus);
  		bw.Write(this.NameEng);
  		bw.Write(this.HitPoints);
  		bw.Write(this.CostEnergy);
  		bw.Write(this.Fly);
  		bw.Write(this.ResourceCare);
  		bw.Write(this.Speed);
  		bw.Write(this.TurnSpeed);
  		bw.Write(this.ResistDamage);
  		// The enum is stored as a 32-bit int and cast back on read.
  		bw.Write((int)this.Resist);
    }
    
    public static CreepTableItem DszCreepTableItem(GBufferReader br)
    {
      // Reads the object id that Serialize(bw) writes first.
      UIN id = br.ReadUIN();
      // A registered instance with this id is refreshed in place; otherwise a new row is created
      // under the read id.
      CreepTableItem result = (CreepTableItem)GObjectManager.GetObject(id) ?? new CreepTableItem { ObjectKeyID = id };
  		result.NameRus = br.ReadString();
  		result.NameEng = br.ReadString();
  		result.HitPoints = br.ReadSingle();
  		result.CostEnergy = br.ReadSingle();
  		result.Fly = br.ReadBoolean();
  		result.ResourceCare = br.ReadSingle();
  		result.Speed = br.ReadSingle();
  		result.TurnSpeed = br.ReadSingle();
  		result.ResistDamage = br.ReadSingle();
  		result.Resist = (ResistType)br.ReadInt32();
      return result;
    }
    
    public static CreepTableItem Deserialize(byte[] data)
    {
      using (GBufferReader reader = new GBufferReader (data)) 
  		{
  			// Skips the class ID that Serialize() writes first.
  			reader.ReadUIN();
  			return DszCreepTableItem(reader);
  		}
    }
    
    /// <summary>
    /// Readable dump of the data fields on one line; ObjectKeyID is not included, and ToString
    /// returns the same text.
    /// </summary>
    public virtual string GetProfilerString()
    {
      return String.Concat(new object[]
      {
				"CreepTableItem Fields: "   + "   NameRus = " + this.NameRus+ "   NameEng = " + this.NameEng+ "   HitPoints = " + this.HitPoints+ "   CostEnergy = " + this.CostEnergy+ "   Fly = " + this.Fly+ "   ResourceCare = " + this.ResourceCare+ "   Speed = " + this.Speed+ "   TurnSpeed = " + this.TurnSpeed+ "   ResistDamage = " + this.ResistDamage+ "   Resist = " + this.Resist
					+""
      });
    }
    public override string ToString()
    {
    	return GetProfilerString();
    }
    
  }
}
