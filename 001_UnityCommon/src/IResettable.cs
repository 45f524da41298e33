/// <summary>
/// Contract for objects that restore their state when OnReset is called.
/// </summary>
public interface IResettable
{
    void OnReset();
}
