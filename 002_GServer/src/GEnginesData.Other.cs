/*
 * Holds one rank-table row, with level, experience, reward text, localized rank names and an
 * insignia, and moves it through the GBuffer binary form.
 */
using System;

namespace GServer
{
  /// <summary>
  /// Rank table row. The byte-array Serialize writes the class id first, which Deserialize(byte[])
  /// skips before DszPlayerTableItem reads from the object id.
  /// </summary>
  [Serializable]
  public class PlayerTableItem : IGSerialize
  {
    /// <summary>
    /// Fresh id per new instance, replaced by the id read when a row is deserialized.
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
    /// Shared by every instance; only the byte-array Serialize writes it.
    /// </summary>
    private static UIN _ClassID = UIN.LoadFromString("B75DCFB6F02D1D01");
    
    public PlayerTableItem()
    {
      
    }
    public int Level;
    public int Experience;
    public String Reward;
    public String RankEng;
    public String Insignia;
    public String RankRus;
    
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
    /// Field order here must match DszPlayerTableItem exactly: object id, two ints, then four
    /// strings.
    /// </summary>
    public virtual void Serialize(GBufferWriter bw)
    {
      bw.Write(ObjectKeyID);
  		bw.Write(this.Level);
  		bw.Write(this.Experience);
  		bw.Write(this.Reward);
  		bw.Write(this.RankEng);
  		bw.Write(this.Insignia);
  		bw.Write(this.RankRus);
    }
    
    public static PlayerTableItem DszPlayerTableItem(GBufferReader br)
    {
      UIN id = br.ReadUIN();
      // An already registered object with this id is updated in place rather than duplicated; if
      // the registry holds another type under the id, the cast throws.
      PlayerTableItem result = (PlayerTableItem)GObjectManager.GetObject(id) ?? new PlayerTableItem { ObjectKeyID = id };
  		result.Level = br.ReadInt32();
  		result.Experience = br.ReadInt32();
  		result.Reward = br.ReadString();
  		result.RankEng = br.ReadString();
  		result.Insignia = br.ReadString();
  		result.RankRus = br.ReadString();
      return result;
    }
    
    public static PlayerTableItem Deserialize(byte[] data)
    {
      using (GBufferReader reader = new GBufferReader (data)) 
  		{
  			// Skips the class ID that Serialize() writes first.
  			reader.ReadUIN();
  			return DszPlayerTableItem(reader);
  		}
    }
    
    /// <summary>
    /// Lists every data field except ObjectKeyID on one line; ToString returns the same text.
    /// </summary>
    public virtual string GetProfilerString()
    {
      return String.Concat(new object[]
      {
				"PlayerTableItem Fields: "   + "   Level = " + this.Level+ "   Experience = " + this.Experience+ "   Reward = " + this.Reward+ "   RankEng = " + this.RankEng+ "   Insignia = " + this.Insignia+ "   RankRus = " + this.RankRus
					+""
      });
    }
    public override string ToString()
    {
    	return GetProfilerString();
    }
    
  }
}
