namespace sys.res
{
    /// <summary>
    /// Marks the AEData holders so values of any arity can be handled through one type.
    /// </summary>
    public interface IAEData
    {
    }
}
