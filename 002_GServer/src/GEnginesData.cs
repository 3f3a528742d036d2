/*
 * Defines small value types, a three-component vector, a rectangle, camera settings built from two
 * vectors and a rectangle, and a three-language level name, each with a GBuffer binary round trip.
 * None writes a class id or its ObjectKeyID, so each can be read back only by a caller that
 * already knows the type. The parts nest: CameraSettings serializes its two vectors and its
 * rectangle one after another. Each Deserialize builds the value with an object initializer, whose
 * assignments run in written order, so reading order matches writing order.
 */
using System;

namespace GServer
{
  [Serializable]
  public struct Vector : IGSerialize
  {
    /// <summary>
    /// Not written by Serialize, so it is lost in a round trip and comes back as its default value.
    /// </summary>
    private UIN objectKeyID;
    public UIN ObjectKeyID
    {
        get { return objectKeyID; }
        set { objectKeyID = value;}
    }
    
    public float X;
    public float Y;
    public float Z;
    
    public byte[] Serialize()
    {
      using (GBufferWriter bw = new GBufferWriter())
      {
        Serialize(bw);
        return bw.ToArray();
      }
    }
  
    /// <summary>
    /// Writes X, Y, Z with no header; Deserialize(GBufferReader) consumes exactly these three
    /// values.
    /// </summary>
    public void Serialize(GBufferWriter bw)
    {
      bw.Write(X);
  		bw.Write(Y);
  		bw.Write(Z);
    }
    
    /// <summary>
    /// The array must begin with the vector itself, since no header is expected.
    /// </summary>
    public static Vector Deserialize(byte[] b)
    {
      using (GBufferReader br = new GBufferReader(b))
      {
        return Deserialize(br);
      }
    }
  
    /// <summary>
    /// Initializer members are evaluated left to right, which is what makes X, Y, Z come off the
    /// reader in order.
    /// </summary>
    public static Vector Deserialize(GBufferReader br)
    {
      return new Vector 
  		{
  							
  			X = br.ReadSingle(),
  			Y = br.ReadSingle(),
  			Z = br.ReadSingle()
  		};
    }
  }
  
  [Serializable]
  public struct Rectangle : IGSerialize
  {
    /// <summary>
    /// Like the vector's id, never serialized.
    /// </summary>
    private UIN objectKeyID;
    public UIN ObjectKeyID
    {
        get { return objectKeyID; }
        set { objectKeyID = value;}
    }
    
    public float X;
    public float Y;
    public float Width;
    public float Height;
    
    public byte[] Serialize()
    {
      using (GBufferWriter bw = new GBufferWriter())
      {
        Serialize(bw);
        return bw.ToArray();
      }
    }
  
    /// <summary>
    /// Four single values, X, Y, Width, Height, in the order Deserialize reads them.
    /// </summary>
    public void Serialize(GBufferWriter bw)
    {
      bw.Write(X);
  		bw.Write(Y);
  		bw.Write(Width);
  		bw.Write(Height);
    }
    
    public static Rectangle Deserialize(byte[] b)
    {
      using (GBufferReader br = new GBufferReader(b))
      {
        return Deserialize(br);
      }
    }
  
    public static Rectangle Deserialize(GBufferReader br)
    {
      return new Rectangle 
  		{
  							
  			X = br.ReadSingle(),
  			Y = br.ReadSingle(),
  			Width = br.ReadSingle(),
  			Height = br.ReadSingle()
  		};
    }
  }
  
  [Serializable]
  public struct CameraSettings : IGSerialize
  {
    private UIN objectKeyID;
    public UIN ObjectKeyID
    {
        get { return objectKeyID; }
        set { objectKeyID = value;}
    }
    
    public Vector Element1;
    public Vector Element2;
    public Rectangle DragLimit;
    
    public byte[] Serialize()
    {
      using (GBufferWriter bw = new GBufferWriter())
      {
        Serialize(bw);
        return bw.ToArray();
      }
    }
  
    /// <summary>
    /// Delegates to the parts in field order, so the stream is Element1's three values, Element2's
    /// three, then DragLimit's four: ten values in total.
    /// </summary>
    public void Serialize(GBufferWriter bw)
    {
      this.Element1.Serialize(bw);
  		this.Element2.Serialize(bw);
  		this.DragLimit.Serialize(bw);
    }
    
    public static CameraSettings Deserialize(byte[] b)
    {
      using (GBufferReader br = new GBufferReader(b))
      {
        return Deserialize(br);
      }
    }
  
    /// <summary>
    /// Reads the parts in the order Serialize wrote them; swapping any two would misassign values
    /// without raising an error, since all are single values.
    /// </summary>
    public static CameraSettings Deserialize(GBufferReader br)
    {
      return new CameraSettings 
  		{
  				Element1 = Vector.Deserialize(br),			Element2 = Vector.Deserialize(br),			DragLimit = Rectangle.Deserialize(br)
  		};
    }
  }
  
  [Serializable]
  public struct LevelName : IGSerialize
  {
    private UIN objectKeyID;
    public UIN ObjectKeyID
    {
        get { return objectKeyID; }
        set { objectKeyID = value;}
    }
    
    public string Rus;
    public string Eng;
    public string Editor;
    
    public byte[] Serialize()
    {
      using (GBufferWriter bw = new GBufferWriter())
      {
        Serialize(bw);
        return bw.ToArray();
      }
    }
  
    /// <summary>
    /// Writes the three strings in the order Rus, Eng, Editor, which Deserialize reads back.
    /// </summary>
    public void Serialize(GBufferWriter bw)
    {
      bw.Write(Rus);
  		bw.Write(Eng);
  		bw.Write(Editor);
    }
    
    public static LevelName Deserialize(byte[] b)
    {
      using (GBufferReader br = new GBufferReader(b))
      {
        return Deserialize(br);
      }
    }
  
    /// <summary>
    /// Each string is read by the initializer in the written order.
    /// </summary>
    public static LevelName Deserialize(GBufferReader br)
    {
      return new LevelName 
  		{
  							
  			Rus = br.ReadString(),
  			Eng = br.ReadString(),
  			Editor = br.ReadString()
  		};
    }
  }
}
