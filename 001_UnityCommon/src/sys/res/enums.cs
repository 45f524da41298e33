/*
 * Key kinds, interpolation modes and blend modes, where NUM_TYPES comes last so that its value,
 * 11, equals the number of key kinds.
 */
namespace sys.res
{
    public enum KeyType
    {
        POSITION = 0,
        SCALE,
        ANCHOR,
        ROTATION,
        OPACITY,
        MASK,
        INDEX,
        CELL,
        AEFONT,
        DEPTH,
        INDEX_NEW,
        NUM_TYPES
    };

    public enum InterpType
    {
        INTERP_NONE = 0,
        INTERP_LINEAR
    };

    public enum BlendType
    {
        Normal = 0,
        Normal_Mult,
        Additive
    }
}
