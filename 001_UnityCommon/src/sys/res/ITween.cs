/*
 * Contract to interpolate toward next from needed and passed times, and to clone.
 */
namespace sys.res
{
    public interface ITween<T>
    {
        T tween(T next, float needed, float passed);
        T clone();
    }
}
