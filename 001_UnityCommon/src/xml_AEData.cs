/*
 * Reads animation compositions from a ByteStream in a fixed field order. A composition holds layer
 * objects, each object holds keyframes, and each keyframe holds one record per animated property,
 * with every record starting with a signed byte that sets its interpolation mode. Each read
 * consumes exactly the bytes of its fields, so the stream must sit at the start of a record and
 * the order of read calls must match the stored layout. The dump methods log fields under a prefix
 * and, being Conditional on DEBUG, are dropped from builds without that symbol.
 */
using System;
using UnityEngine;
using System.Diagnostics;
using sys.res;
using Debug = UnityEngine.Debug;

/// <summary>
/// Record holding only the interpolation mode byte.
/// </summary>
[Serializable]
public class xml_AEDataType {

	public	xml_Immediate	immediate;

	public	void	read( ByteStream s ) {
		// The values -1, 0 and 1 map to UNSET, LINEAR and NONE; any other byte leaves immediate at
		// its previous value, which is the enum's default on a fresh object.
		switch (s.readSByte())
		{
			case -1: immediate = xml_Immediate.UNSET; break;
			case 0: immediate = xml_Immediate.LINEAR; break;
			case 1: immediate = xml_Immediate.NONE; break;
		}
	}

	/// <summary>
	/// Conditional removes calls to this method, along with the evaluation of their arguments,
	/// unless DEBUG is defined where the calling code is compiled.
	/// </summary>
	[Conditional("DEBUG")]
	public	void	dump( string prefix ) {
		Debug.LogFormat( "{0} immediate: {1}", prefix, immediate );
	}
}

[Serializable]
public class xml_AEDataRect {

	public	xml_Immediate	immediate;
	public	float	x, y, w, h;

	/// <summary>
	/// Layout: the mode byte, then four floats in the order x, y, w, h.
	/// </summary>
	public	void	read( ByteStream s ) {
		switch (s.readSByte())
		{
			case -1: immediate = xml_Immediate.UNSET; break;
			case 0: immediate = xml_Immediate.LINEAR; break;
			case 1: immediate = xml_Immediate.NONE; break;
		}
		x = s.readFloat();
		y = s.readFloat();
		w = s.readFloat();
		h = s.readFloat();
	}

	[Conditional("DEBUG")]
	public	void	dump( string prefix ) {
		Debug.LogFormat( "{0} immediate: {1}", prefix, immediate );
		Debug.LogFormat( "{0}x: {1}", prefix, x );
		Debug.LogFormat( "{0}y: {1}", prefix, y );
		Debug.LogFormat( "{0}w: {1}", prefix, w );
		Debug.LogFormat( "{0}h: {1}", prefix, h );
	}
}

[Serializable]
public class xml_AEDataXY {

	public	xml_Immediate	immediate;
	public	float	x, y;

	public	void	read( ByteStream s ) {
		// Layout: the mode byte, then the x and y floats; anchor, position, scale and cell in a
		// frame all use this layout.
		switch (s.readSByte())
		{
			case -1: immediate = xml_Immediate.UNSET; break;
			case 0: immediate = xml_Immediate.LINEAR; break;
			case 1: immediate = xml_Immediate.NONE; break;
		}
		x = s.readFloat();
		y = s.readFloat();
	}

	[Conditional("DEBUG")]
	public	void	dump( string prefix ) {
		Debug.LogFormat( "{0}immediate: {1}", prefix, immediate );
		Debug.LogFormat( "{0}x: {1}", prefix, x );
		Debug.LogFormat( "{0}y: {1}", prefix, y );
	}
}

[Serializable]
public class xml_AEDataValue {

	public	xml_Immediate	immediate;
	public	float	value;

	/// <summary>
	/// Layout: the mode byte followed by one float.
	/// </summary>
	public	void	read( ByteStream s ) {
		switch (s.readSByte())
		{
			case -1: immediate = xml_Immediate.UNSET; break;
			case 0: immediate = xml_Immediate.LINEAR; break;
			case 1: immediate = xml_Immediate.NONE; break;
		}
		value = s.readFloat();
	}

	[Conditional("DEBUG")]
	public	void	dump( string prefix ) {
		Debug.LogFormat( "{0}immediate: {1}", prefix, immediate );
		Debug.LogFormat( "{0}value: {1}", prefix, value );
	}
}

[Serializable]
public class xml_AEDataString {

	public	xml_Immediate	immediate;
	public	string	value;

	public	void	read( ByteStream s ) {
		switch (s.readSByte())
		{
			case -1: immediate = xml_Immediate.UNSET; break;
			case 0: immediate = xml_Immediate.LINEAR; break;
			case 1: immediate = xml_Immediate.NONE; break;
		}
		value = s.readString();
	}

	[Conditional("DEBUG")]
	public	void	dump( string prefix ) {
		Debug.LogFormat( "{0}immediate: {1}", prefix, immediate );
		Debug.LogFormat( "{0}value: \"{1}\"", prefix, value );
	}
}

[Serializable]
public class xml_AEDataFont {

	public	xml_Immediate	immediate;
	public	sbyte	size;
	public	int	align;
	public	byte	r, g, b;
	public	xml_AEFontType	type;
	public	string	name;
	public	float	w, h;

	/// <summary>
	/// Layout: the mode byte, size as a signed byte, align as an int, three colour bytes in r, g, b
	/// order, the font type as an int, the name string, then the w and h floats.
	/// </summary>
	public	void	read( ByteStream s ) {
		switch (s.readSByte())
		{
			case -1: immediate = xml_Immediate.UNSET; break;
			case 0: immediate = xml_Immediate.LINEAR; break;
			case 1: immediate = xml_Immediate.NONE; break;
		}
		size = s.readSByte();
		align = s.readInt();
		r = s.readByte();
		g = s.readByte();
		b = s.readByte();
		// The int is cast straight to the enum, so a number with no named member is kept as it is.
		type = (xml_AEFontType) s.readInt();
		name = s.readString();
		w = s.readFloat();
		h = s.readFloat();
	}

	[Conditional("DEBUG")]
	public	void	dump( string prefix ) {
		Debug.LogFormat( "{0}immediate: {1}", prefix, immediate );
		Debug.LogFormat( "{0}size: {1}", prefix, size );
		Debug.LogFormat( "{0}align: {1}", prefix, align );
		Debug.LogFormat( "{0}r: {1}", prefix, r );
		Debug.LogFormat( "{0}g: {1}", prefix, g );
		Debug.LogFormat( "{0}b: {1}", prefix, b );
		Debug.LogFormat( "{0}type: {1}", prefix, type );
		Debug.LogFormat( "{0}name: \"{1}\"", prefix, name );
		Debug.LogFormat( "{0}w: {1}", prefix, w );
		Debug.LogFormat( "{0}h: {1}", prefix, h );
	}
}

[Serializable]
public class xml_AEImage {

	public	string	name;
	public	short	id, width, height;

	/// <summary>
	/// Layout: the name string, then id, width and height as shorts.
	/// </summary>
	public	void	read( ByteStream s ) {
		name = s.readString();
		id = s.readShort();
		width = s.readShort();
		height = s.readShort();
	}

	[Conditional("DEBUG")]
	public	void	dump( string prefix ) {
		Debug.LogFormat( "{0}name: \"{1}\"", prefix, name );
		Debug.LogFormat( "{0}id: {1}", prefix, id );
		Debug.LogFormat( "{0}width: {1}", prefix, width );
		Debug.LogFormat( "{0}height: {1}", prefix, height );
	}
}

[Serializable]
public class xml_AEFrame {

	public	float	time;
	public	xml_AEDataRect	animMask;
	public	xml_AEDataXY	animAnchor;
	public	xml_AEDataXY	animPosition;
	public	xml_AEDataXY	animScale;
	public	xml_AEDataValue	animRotation;
	public	xml_AEDataValue	animOpacity;
	public	xml_AEDataXY	animCell;
	public	xml_AEDataValue	animIndex;
	public	xml_AEDataValue	animDepth;
	public	xml_AEDataString	animIndexNew;
	public	xml_AEDataFont	animFont;

	public	void	read( ByteStream s ) {
		// Time comes first, and the property records then follow in exactly this order, each
		// reading its own mode byte.
		time = s.readFloat();
		( animMask = new xml_AEDataRect() ).read( s );
		( animAnchor = new xml_AEDataXY() ).read( s );
		( animPosition = new xml_AEDataXY() ).read( s );
		( animScale = new xml_AEDataXY() ).read( s );
		( animRotation = new xml_AEDataValue() ).read( s );
		( animOpacity = new xml_AEDataValue() ).read( s );
		( animCell = new xml_AEDataXY() ).read( s );
		( animIndex = new xml_AEDataValue() ).read( s );
		( animDepth = new xml_AEDataValue() ).read( s );
		( animIndexNew = new xml_AEDataString() ).read( s );
		( animFont = new xml_AEDataFont() ).read( s );
	}

	[Conditional("DEBUG")]
	public	void	dump( string prefix ) {
		Debug.LogFormat( "{0}time: {1}", prefix, time );
		Debug.LogFormat( "{0}animMask:", prefix );
		Debug.LogFormat( "{0}animAnchor:", prefix );
		Debug.LogFormat( "{0}animPosition:", prefix );
		Debug.LogFormat( "{0}animScale:", prefix );
		Debug.LogFormat( "{0}animRotation:", prefix );
		Debug.LogFormat( "{0}animOpacity:", prefix );
		Debug.LogFormat( "{0}animCell:", prefix );
		Debug.LogFormat( "{0}animIndex:", prefix );
		Debug.LogFormat( "{0}animDepth:", prefix );
		Debug.LogFormat( "{0}animIndexNew:", prefix );
		Debug.LogFormat( "{0}animFont:", prefix );
	}
}

[Serializable]
public class xml_AEObj {

	public	string	name;
	public	string	parent;
	public	short	id;
	public	xml_AEType	type;
	public	short	refId;
	public	xml_AEBlend	blend;
	public	xml_AEFrame[]	animFrame;
	/// <summary>
	/// The tint channels are not read from the stream and start at 255.
	/// </summary>
	public	int tintR = 255;
	public	int tintG = 255;
	public	int tintB = 255;

	public	void read( ByteStream s ) {
		name = s.readString();
		parent = s.readString();
		id = s.readShort();
		type = (xml_AEType) s.readInt();
		refId = s.readShort();
		blend = (xml_AEBlend) s.readInt();
		// A frame count as an int is followed by that many frames back to back; a count of 0 gives
		// an empty array.
		int frameCount = s.readInt();
		animFrame = new xml_AEFrame[ frameCount ];
		for ( int i = 0; i < frameCount; i++ ) {
			animFrame[ i ] = new xml_AEFrame();
			animFrame[ i ].read( s );
		}
		// Rounds the position up to the next multiple of 4 so the next object starts aligned: 13
		// becomes 16, while 16 stays 16.
		s.seek( ( s.position() + 3 ) & ~0x3 );
	}

	[Conditional("DEBUG")]
	public	void	dump( string prefix ) {
		Debug.LogFormat( "{0}name: \"{1}\"", prefix, name );
		Debug.LogFormat( "{0}parent: \"{1}\"", prefix, parent );
		Debug.LogFormat( "{0}id: {1}", prefix, id );
		Debug.LogFormat( "{0}type: {1}", prefix, type );
		Debug.LogFormat( "{0}refId: {1}", prefix, refId );
		Debug.LogFormat( "{0}blend: {1}", prefix, blend );
		for ( int i = 0; i < animFrame.Length; ++i )
		{
			Debug.LogFormat( "{0}animFrame[i]:", prefix );
		}
	}
}

[Serializable]
public class xml_AEComp {

	public	string	name;
	public	int	width;
	public	int	height;
	public	float	loopOffset;
	public	bool	centered;
	public	xml_AEObj[]	animObj;

	public	void read( ByteStream s ) {
		name = s.readString();
		// Width and height are stored as shorts and widened to int.
		width = s.readShort();
		height = s.readShort();
		loopOffset = s.readFloat();
		// Any nonzero byte means centered.
		centered = ( s.readSByte() != 0 );
		// An object count is followed by the objects in sequence, and each object realigns the
		// stream to 4 bytes after its frames.
		int objCount = s.readInt();
		animObj = new xml_AEObj[ objCount ];
		for ( int i = 0; i < objCount; i++ ) {
			animObj[ i ] = new xml_AEObj();
			animObj[ i ].read( s );
		}
	}

	[Conditional("DEBUG")]
	public	void	dump( string prefix ) {
		Debug.LogFormat( "{0}name: \"{1}\"", prefix, name );
		Debug.LogFormat( "{0}width: {1}", prefix, width );
		Debug.LogFormat( "{0}height: {1}", prefix, height );
		Debug.LogFormat( "{0}loopOffset: {1}", prefix, loopOffset );
		Debug.LogFormat( "{0}centered: {1}", prefix, centered );
		for ( int i = 0; i < animObj.Length; ++i )
		{
			Debug.LogFormat( "{0}animObj[i]:", prefix );
		}
	}
}
