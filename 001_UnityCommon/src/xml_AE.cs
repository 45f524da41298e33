/*
 * Enums for layer type, font kind, blend mode and interpolation state.
 */
using sys.res;

public enum xml_AEType
{
	TYPE_NONE = 0,
	TYPE_IMAGE,
	TYPE_COMP,
	TYPE_TEXT,
	TYPE_SOUND,
};
public enum xml_AEFontType
{
	SPRITE = 0,
	TTF
};

public enum xml_AEBlend
{
	NORMAL = 0,
	ADDITIVE
};

public enum xml_Immediate
{
	UNSET = 0,
	NONE,
	LINEAR
};
