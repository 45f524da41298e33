/*
 * Contract for types that fill themselves by parsing a node of type V.
 */
namespace sys.res
{
    public interface IParseable<V>
    {
        void parse(V node);
    }
}
