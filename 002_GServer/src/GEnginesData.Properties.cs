/*
 * Holds one building-table row, with localized names and descriptions, level, costs, build time,
 * boost and capacities, and converts it to and from the GBuffer binary form. Serialize(bw) writes
 * the object id and then each field, and DszBuildingTableItem reads them back in the same order,
 * reusing a registered object with that id when one exists. The byte-array Serialize adds the
 * class id in front, which Deserialize(byte[]) skips.
 */
using System;

namespace GServer
{
  [Serializable]
  public class BuildingTableItem : IGSerialize
  {
    /// <summary>
    /// A new instance starts with a fresh id, which deserialization replaces.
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
    private static UIN _ClassID = UIN.LoadFromString("F75DD042A90EDE02");
    
    public BuildingTableItem()
    {
      
    }
    public String NameRus;
    public String NameEng;
    public int Level;
    public int CostTau;
    public int CostArg;
    /// <summary>
    /// The only double in the row; it is written with the double overload and read with ReadDouble,
    /// so changing its type means changing both sides.
    /// </summary>
    public double Time;
    public int BoostTau;
    public int CapacityArg;
    public int CapacityAnt;
    public String DescriptionRus;
    public String DescriptionEng;
    public int CostAnt;
    
    public virtual byte[] Serialize()
    {
      using (GBufferWriter bw = new GBufferWriter())
      {
        bw.Write(ClassID); 
        Serialize(bw);
        return bw.ToArray();
      }
    }
  
    /// <summary>
    /// Wire order is id, two names, three ints, Time, three more ints, two descriptions, then
    /// CostAnt last even though it is declared after them; DszBuildingTableItem must read exactly
    /// this sequence.
    /// </summary>
    public virtual void Serialize(GBufferWriter bw)
    {
      bw.Write(ObjectKeyID);
  		bw.Write(this.NameRus);
  		bw.Write(this.NameEng);
  		bw.Write(this.Level);
  		bw.Write(this.CostTau);
  		bw.Write(this.CostArg);
  		bw.Write(this.Time);
  		bw.Write(this.BoostTau);
  		bw.Write(this.CapacityArg);
  		bw.Write(this.CapacityAnt);
  		bw.Write(this.DescriptionRus);
  		bw.Write(this.DescriptionEng);
  		bw.Write(this.CostAnt);
    }
    
    public static BuildingTableItem DszBuildingTableItem(GBufferReader br)
    {
      UIN id = br.ReadUIN();
      // Reuses a registered object with this id so the update applies in place; a registered
      // object of another type makes the cast throw.
      BuildingTableItem result = (BuildingTableItem)GObjectManager.GetObject(id) ?? new BuildingTableItem { ObjectKeyID = id };
  		result.NameRus = br.ReadString();
  		result.NameEng = br.ReadString();
  		result.Level = br.ReadInt32();
  		result.CostTau = br.ReadInt32();
  		result.CostArg = br.ReadInt32();
  		result.Time = br.ReadDouble();
  		result.BoostTau = br.ReadInt32();
  		result.CapacityArg = br.ReadInt32();
  		result.CapacityAnt = br.ReadInt32();
  		result.DescriptionRus = br.ReadString();
  		result.DescriptionEng = br.ReadString();
  		result.CostAnt = br.ReadInt32();
      return result;
    }
    
    public static BuildingTableItem Deserialize(byte[] data)
    {
      using (GBufferReader reader = new GBufferReader (data)) 
  		{
  			// Skips the class ID that Serialize() writes first.
  			reader.ReadUIN();
  			return DszBuildingTableItem(reader);
  		}
    }
    
    /// <summary>
    /// One-line dump of the data fields; ObjectKeyID is left out.
    /// </summary>
    public virtual string GetProfilerString()
    {
      return String.Concat(new object[]
      {
				"BuildingTableItem Fields: "   + "   NameRus = " + this.NameRus+ "   NameEng = " + this.NameEng+ "   Level = " + this.Level+ "   CostTau = " + this.CostTau+ "   CostArg = " + this.CostArg+ "   Time = " + this.Time+ "   BoostTau = " + this.BoostTau+ "   CapacityArg = " + this.CapacityArg+ "   CapacityAnt = " + this.CapacityAnt+ "   DescriptionRus = " + this.DescriptionRus+ "   DescriptionEng = " + this.DescriptionEng+ "   CostAnt = " + this.CostAnt
					+""
      });
    }
    public override string ToString()
    {
    	return GetProfilerString();
    }
    
  }
}
