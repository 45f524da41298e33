/// <summary>
/// Contract for a resource with a settable name and an Initialize call.
/// </summary>
public interface IResourceFile
{
    string Name { get; set; }
    void Initialize(string name);
}
