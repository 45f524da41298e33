/*
 * A ScriptableObject holding animation images and compositions deserialized from a ByteStream.
 * read takes an image count and that many images, then a composition count and that many
 * compositions, each element reading its own fields, and finally pads to a 4-byte boundary. Each
 * count is checked first against the bytes remaining.
 */
using System;
using sys.res;
using UnityEngine;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

[Serializable]
public class xml_AEAnim:ScriptableObject
{
	public xml_AEImage[] animImage;
	public xml_AEComp[] animComp;
	
	
	public void read(ByteStream s)
	{


		/////////// Animation data
		int numImages = checkCount(s, s.readInt());
		animImage = new xml_AEImage[numImages];
		for (int i = 0; i < numImages; ++i){
			animImage[i] = new xml_AEImage();
			animImage[i].read(s);
		}
	   
		int numComps = checkCount(s, s.readInt());
		animComp = new xml_AEComp[numComps];
		for (int i = 0; i < numComps; ++i){
			animComp[i] = new xml_AEComp();
			animComp[i].read(s);
		}
		
		/////////// Finish reading animation data.
		s.seek((s.position()+3)&~3 );
	}

	private static int checkCount(ByteStream s, int count)
	{
		if (count < 0 || count > s.size() - s.position())
		{
			throw new System.IO.InvalidDataException("Invalid element count in animation data: " + count);
		}
		return count;
	}
   
    [Conditional("DEBUG")]
	public void dump(String prefix)
	{

		for (int i = 0; i < animImage.Length; ++i){
			Debug.LogFormat("{0}animImage[i]:",prefix);
		}

		for (int i = 0; i < animComp.Length; ++i){
		   Debug.LogFormat("{0}animComp[i]:",prefix);
		}


	  
	}



}
